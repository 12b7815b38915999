// Stand-in for the app-facing side of Java.Lang.Object: boxing of plain values, as Xamarin's conversions do.
using System;

namespace Java.Lang
{
    public partial class Object
    {
        internal object _Value;

        public static implicit operator Object(int value) => new Object { _Value = value };

        public static implicit operator Object(string value) => value == null ? null : new Object { _Value = value };

        public static explicit operator int(Object value) => Convert.ToInt32(value._Value);

        public static explicit operator float(Object value) => Convert.ToSingle(value._Value);

        public static explicit operator double(Object value) => Convert.ToDouble(value._Value);

        public static explicit operator string(Object value) => value?.ToString();

        public override string ToString() => _Value != null ? Convert.ToString(_Value, System.Globalization.CultureInfo.InvariantCulture) : GetType().FullName + "@" + Handle.ToString("x");
    }
}
