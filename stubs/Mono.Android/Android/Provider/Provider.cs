// Stand-in for Android.Provider: the contacts contract's names, the device's ANDROID_ID, and MediaStore (the stand-in phone stores no media).
using System;
using System.Security.Cryptography;
using System.Text;
using Android.Content;

namespace Android.Provider
{
    public static partial class Settings
    {
        public static partial class Secure
        {
            public const string AndroidId = "android_id";

            public static string GetString(ContentResolver resolver, string name)
            {
                // Only android_id yields a value, and any other setting name gives null, where
                // Android reads the setting store.
                if (name != AndroidId)
                {
                    return null;
                }
                // The 16 lowercase hex digits come from the host machine and user names, so they
                // repeat on one host, where Android's id is random per device (and per signing key
                // from Android 8).
                var hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
            }
        }
    }

    public static partial class MediaStore
    {
        public static partial class Images
        {
            public static partial class Media
            {
                /// <summary>
                /// Always throws, where Android loads the image from the content provider.
                /// </summary>
                public static Android.Graphics.Bitmap GetBitmap(ContentResolver cr, Android.Net.Uri url) => throw new Java.IO.FileNotFoundException("No content provider: " + url);
            }
        }
    }

    public static partial class ContactsContract
    {
        public const string Authority = "com.android.contacts";

        static Android.Net.Uri Uri(string path) => Android.Net.Uri.Parse("content://" + Authority + "/" + path);

        public static partial class Contacts
        {
            public static Android.Net.Uri ContentUri { get; } = Uri("contacts");

            public static partial class InterfaceConsts
            {
                public const string Id = "_id";
                public const string LookupKey = "lookup";
                public const string PhotoThumbnailUri = "photo_thumb_uri";
            }

            public static partial class Photo
            {
                public const string ContentDirectory = "photo";
            }
        }

        public static partial class Data
        {
            public static Android.Net.Uri ContentUri { get; } = Uri("data");

            public static partial class InterfaceConsts
            {
                public const string LookupKey = "lookup";
                public const string Mimetype = "mimetype";
                public const string Data1 = "data1";
            }
        }

        public static partial class CommonDataKinds
        {
            public static partial class Email
            {
                public const string ContentItemType = "vnd.android.cursor.item/email_v2";

                public static Android.Net.Uri ContentUri { get; } = Uri("data/emails");

                public static partial class InterfaceConsts
                {
                    public const string Data1 = "data1";
                }
            }

            public static partial class Phone
            {
                public const string ContentItemType = "vnd.android.cursor.item/phone_v2";

                public static Android.Net.Uri ContentUri { get; } = Uri("data/phones");

                public static partial class InterfaceConsts
                {
                    public const string Data1 = "data1";
                }
            }

            public static partial class Photo
            {
                public const string ContentItemType = "vnd.android.cursor.item/photo";
            }

            public static partial class StructuredName
            {
                public const string ContentItemType = "vnd.android.cursor.item/name";

                public static partial class InterfaceConsts
                {
                    public const string GivenName = "data2";
                    public const string FamilyName = "data3";
                }
            }
        }
    }
}
