// Stand-in for the phone's contacts provider: the contacts of the vCard file named by VALNERIO_CONTACTS, served as ContactsContract tables.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Database;
using Android.Provider;

namespace Host
{
    public static class ContactsProvider
    {
        static readonly string[] DataColumns = { "_id", "lookup", "mimetype", "data1", "data2", "data3", "display_name", "photo_thumb_uri" };

        static List<object[]> _Rows;

        /// <summary>One row per name, phone and e-mail of each contact (the Data table).</summary>
        static List<object[]> Rows
        {
            get
            {
                if (_Rows != null)
                {
                    return _Rows;
                }
                var rows = new List<object[]>();
                var path = Environment.GetEnvironmentVariable("VALNERIO_CONTACTS");
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    int id = 0;
                    foreach (Match card in Regex.Matches(File.ReadAllText(path), @"BEGIN:VCARD(.*?)END:VCARD", RegexOptions.Singleline | RegexOptions.IgnoreCase))
                    {
                        string key = (++id).ToString();
                        string given = "", family = "", display = null;
                        var phones = new List<string>();
                        var emails = new List<string>();
                        foreach (var raw in card.Groups[1].Value.Split('\n'))
                        {
                            string line = raw.Trim();
                            int colon = line.IndexOf(':');
                            if (colon < 0)
                            {
                                continue;
                            }
                            string name = line.Substring(0, colon).Split(';')[0].ToUpperInvariant();
                            string value = line.Substring(colon + 1).Trim();
                            switch (name)
                            {
                                case "N":
                                    var parts = value.Split(';');
                                    family = parts[0];
                                    given = parts.Length > 1 ? parts[1] : "";
                                    break;
                                case "FN":
                                    display = value;
                                    break;
                                case "TEL":
                                    phones.Add(value);
                                    break;
                                case "EMAIL":
                                    emails.Add(value);
                                    break;
                            }
                        }
                        display ??= (given + " " + family).Trim();
                        // Every row of a contact shares one _id and lookup, the contact's number
                        // in file order, whereas Android's Data table gives each row its own _id.
                        rows.Add(new object[] { key, key, ContactsContract.CommonDataKinds.StructuredName.ContentItemType, display, given, family, display, null });
                        rows.AddRange(phones.Select(p => new object[] { key, key, ContactsContract.CommonDataKinds.Phone.ContentItemType, p, null, null, display, null }));
                        rows.AddRange(emails.Select(e => new object[] { key, key, ContactsContract.CommonDataKinds.Email.ContentItemType, e, null, null, display, null }));
                    }
                }
                return _Rows = rows;
            }
        }

        /// <summary>Answers data/phones, data/emails, data and contacts; a selection of the form "col = ? AND col = ?" filters the rows.</summary>
        public static ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs)
        {
            string text = uri?.ToString() ?? "";
            string prefix = "content://" + ContactsContract.Authority + "/";
            if (!text.StartsWith(prefix))
            {
                return null;
            }
            IEnumerable<object[]> rows = Rows;
            switch (text.Substring(prefix.Length))
            {
                case "data/phones":
                    rows = rows.Where(r => (string)r[2] == ContactsContract.CommonDataKinds.Phone.ContentItemType);
                    break;
                case "data/emails":
                    rows = rows.Where(r => (string)r[2] == ContactsContract.CommonDataKinds.Email.ContentItemType);
                    break;
                case "contacts":
                    rows = rows.Where(r => (string)r[2] == ContactsContract.CommonDataKinds.StructuredName.ContentItemType);
                    break;
                case "data":
                    break;
                default:
                    return null;
            }
            if (!string.IsNullOrEmpty(selection))
            {
                // Only "col = ?" terms are read, and they are all joined with AND whatever text
                // stands between them, whereas Android's provider runs the selection as SQL, so
                // OR, literals and other operators work there.
                var columns = Regex.Matches(selection, @"(\w+)\s*=\s*\?").Select(m => Array.IndexOf(DataColumns, m.Groups[1].Value)).ToArray();
                rows = rows.Where(r => columns.Select((c, i) => c >= 0 && i < selectionArgs.Length && Equals(r[c]?.ToString(), selectionArgs[i])).All(ok => ok));
            }
            var names = projection ?? DataColumns;
            var cursor = new MatrixCursor(names);
            foreach (var row in rows)
            {
                cursor.AddRow(names.Select(n => Array.IndexOf(DataColumns, n) is int i && i >= 0 ? row[i] : null).ToArray());
            }
            return cursor;
        }
    }
}
