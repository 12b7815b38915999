// Stand-in for the Taldalin SDK's data channel to the watch: messages framed as text lines over the DOGP GATT characteristics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Java.Util;

namespace Taldalin.Wearable
{
    /// <summary>
    /// The DOGP data channel: service 0x18A0, the phone writes to 0x2AA1 and the watch notifies on 0x2AA0.
    /// A message is "tag|command|field…" ending in a newline, sent in pieces of at most MTU - 3 bytes.
    /// </summary>
    public static class Dogp
    {
        public static readonly UUID Service = Uuid16(0x18A0);
        public static readonly UUID Read = Uuid16(0x2AA0);
        public static readonly UUID Write = Uuid16(0x2AA1);
        public static readonly UUID ClientConfig = Uuid16(0x2902);

        public static UUID Uuid16(int id) => UUID.FromString($"0000{id:x4}-0000-1000-8000-00805f9b34fb");

        static string Escape(string s) => s == null ? "\\0" : s.Replace("\\", "\\\\").Replace("|", "\\p").Replace(";", "\\s").Replace("\n", "\\n");

        static string Unescape(string s)
        {
            if (s == "\\0")
                return null;
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length)
                {
                    b.Append(s[i]);
                    continue;
                }
                char c = s[++i];
                b.Append(c == 'p' ? '|' : c == 's' ? ';' : c == 'n' ? '\n' : c);
            }
            return b.ToString();
        }

        /// <summary>Several values in one field, e.g. the text lines of a notification.</summary>
        public static string List(IEnumerable<string> items) => items == null ? null : string.Join(";", items.Select(Escape));

        public static string[] ParseList(string field) => field == null ? null : field.Length == 0 ? new string[0] : field.Split(';').Select(Unescape).ToArray();

        public static byte[] Encode(params string[] fields) => Encoding.UTF8.GetBytes(string.Join("|", fields.Select(Escape)) + "\n");

        public static string[] Decode(string line) => line.Split('|').Select(Unescape).ToArray();

        public static IEnumerable<byte[]> Pieces(byte[] message, int mtu)
        {
            int size = Math.Max(1, mtu - 3);
            for (int i = 0; i < message.Length; i += size)
                yield return message.Skip(i).Take(size).ToArray();
        }

        /// <summary>Gathers pieces into whole messages.</summary>
        public sealed class Reader
        {
            readonly List<byte> _Buffer = new List<byte>();

            public IEnumerable<string[]> Add(byte[] piece)
            {
                var messages = new List<string[]>();
                lock (_Buffer)
                {
                    _Buffer.AddRange(piece ?? new byte[0]);
                    int end;
                    while ((end = _Buffer.IndexOf((byte)'\n')) >= 0)
                    {
                        messages.Add(Decode(Encoding.UTF8.GetString(_Buffer.Take(end).ToArray())));
                        _Buffer.RemoveRange(0, end + 1);
                    }
                }
                return messages;
            }

            public void Clear()
            {
                lock (_Buffer)
                    _Buffer.Clear();
            }
        }
    }
}
