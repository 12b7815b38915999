// Stand-in for Android.OS.Bundle: a string-keyed bag of values.
using System.Collections.Generic;

namespace Android.OS
{
    public partial class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> _Values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle other)
        {
            if (other != null)
            {
                foreach (var pair in other._Values)
                {
                    _Values[pair.Key] = pair.Value;
                }
            }
        }

        public bool ContainsKey(string key) => _Values.ContainsKey(key);

        public void PutString(string key, string value) => _Values[key] = value;

        public void PutInt(string key, int value) => _Values[key] = value;

        public void PutBoolean(string key, bool value) => _Values[key] = value;

        public void PutLong(string key, long value) => _Values[key] = value;

        public string GetString(string key) => _Values.TryGetValue(key, out var v) ? v as string : null;

        public int GetInt(string key, int defaultValue = 0) => _Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;

        public bool GetBoolean(string key, bool defaultValue = false) => _Values.TryGetValue(key, out var v) && v is bool b ? b : defaultValue;

        public long GetLong(string key, long defaultValue = 0) => _Values.TryGetValue(key, out var v) && v is long l ? l : defaultValue;
    }
}
