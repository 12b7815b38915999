// Stand-in for Android.Content.Res.TypedArray: a view's styled attributes, read from its layout XML.
using System;
using System.Globalization;
using Android.Util;

namespace Android.Content.Res
{
    public partial class TypedArray : Java.Lang.Object
    {
        readonly Resources _Resources;
        readonly string[] _Values;

        internal TypedArray(Resources resources, IAttributeSet set, int[] attrs)
        {
            _Resources = resources;
            attrs ??= new int[0];
            _Values = new string[attrs.Length];
            if (set == null)
            {
                return;
            }
            for (int i = 0; i < attrs.Length; i++)
            {
                string name = resources?.Table?.GetName(attrs[i]);
                if (name == null)
                {
                    continue;
                }
                for (int a = 0; a < set.AttributeCount; a++)
                {
                    string attrName = set.GetAttributeName(a);
                    int colon = attrName.IndexOf(':');
                    // Names match without their prefix, so android:x and app:x both fill attribute
                    // x and the later one wins; Android tells namespaces apart by resource id.
                    if ((colon < 0 ? attrName : attrName.Substring(colon + 1)) == name)
                    {
                        _Values[i] = set.GetAttributeValue(a);
                    }
                }
            }
        }

        string Raw(int index) => index >= 0 && index < _Values.Length ? _Values[index] : null;

        public string GetString(int index)
        {
            var value = Raw(index);
            return value != null && value.StartsWith("@") ? _Resources.Table?.Resolve(value) : value;
        }

        /// <summary>A number, or the value of an enum name the app's attrs.xml declares.</summary>
        public int GetInteger(int index, int defValue)
        {
            var value = GetString(index);
            if (value == null)
            {
                return defValue;
            }
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v))
            {
                return v;
            }
            return _Resources.Table?.GetEnumValue(value) ?? defValue;
        }

        /// <summary>Hands the array back; the stand-in holds nothing to release.</summary>
        public void Recycle()
        {
        }
    }
}
