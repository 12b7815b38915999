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
            // A null source gives an empty bundle in this stub, unlike Android, which throws a
            // NullPointerException.
            if (other != null)
            {
                foreach (var pair in other._Values)
                {
                    _Values[pair.Key] = pair.Value;
                }
            }
        }

    }
}
