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
                    if ((colon < 0 ? attrName : attrName.Substring(colon + 1)) == name)
                    {
                        _Values[i] = set.GetAttributeValue(a);
                    }
                }
            }
        }

        public int Length => _Values.Length;

        public Resources Resources => _Resources;

        string Raw(int index) => index >= 0 && index < _Values.Length ? _Values[index] : null;

        public bool HasValue(int index) => Raw(index) != null;

        public string GetString(int index)
        {
            var value = Raw(index);
            return value != null && value.StartsWith("@") ? _Resources.Table?.Resolve(value) : value;
        }

        public Java.Lang.ICharSequence GetText(int index) => GetString(index) is string s ? new Java.Lang.String(s) : null;

        public bool GetBoolean(int index, bool defValue) => bool.TryParse(GetString(index), out var v) ? v : defValue;

        public int GetInt(int index, int defValue)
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

        public int GetInteger(int index, int defValue) => GetInt(index, defValue);

        public float GetFloat(int index, float defValue) => float.TryParse(GetString(index), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defValue;

        public float GetDimension(int index, float defValue) => Host.ResourceTable.ParseDimension(GetString(index), _Resources.DisplayMetrics) ?? defValue;

        public int GetDimensionPixelSize(int index, int defValue) => (int)Math.Round(GetDimension(index, defValue));

        public int GetDimensionPixelOffset(int index, int defValue) => (int)GetDimension(index, defValue);

        public int GetColor(int index, int defValue) => Host.ResourceTable.ParseColor(GetString(index)) ?? defValue;

        public int GetResourceId(int index, int defValue)
        {
            var value = Raw(index);
            return value != null && value.StartsWith("@") ? (_Resources.Table?.GetIdentifier(value, null) ?? defValue) : defValue;
        }

        public void Recycle()
        {
        }
    }
}
