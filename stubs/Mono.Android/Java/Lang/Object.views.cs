// Stand-in for the app-facing side of Java.Lang.Object: Xamarin's conversions between plain values and Java objects.
using System;

namespace Java.Lang
{
    public partial class Object
    {
        /// <summary>
        /// Unlike Xamarin's Object, only int and string convert implicitly here, not bool or long.
        /// </summary>
        public static implicit operator Object(int value) => new Integer(value);

        public static implicit operator Object(string value) => value == null ? null : new String(value);

        public static explicit operator int(Object value) => value is Number number ? number.IntValue() : throw new InvalidCastException();

        public static explicit operator float(Object value) => value is Number number ? number.FloatValue() : throw new InvalidCastException();

        public static explicit operator double(Object value) => value is Number number ? number.DoubleValue() : throw new InvalidCastException();

        public static explicit operator string(Object value) => value?.ToString();
    }
}
