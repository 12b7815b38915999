// Stand-in for Android.Graphics.Color: an ARGB colour value.
using System;

namespace Android.Graphics
{
    public partial struct Color : IEquatable<Color>
    {
        readonly int _Argb;

        public Color(int argb)
        {
            _Argb = argb;
        }

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            _Argb = (a & 0xff) << 24 | (r & 0xff) << 16 | (g & 0xff) << 8 | (b & 0xff);
        }

        public byte A => (byte)(_Argb >> 24);

        public byte R => (byte)(_Argb >> 16);

        public byte G => (byte)(_Argb >> 8);

        public byte B => (byte)_Argb;

        public int ToArgb() => _Argb;

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);

        public static Color ParseColor(string colorString)
        {
            var hex = colorString.TrimStart('#');
            // Only hex digits are read here, with any leading '#' stripped and none required;
            // Android also takes names such as red, and fails with IllegalArgumentException rather
            // than the FormatException or OverflowException Convert throws.
            var value = Convert.ToUInt32(hex, 16);
            if (hex.Length == 6)
            {
                value |= 0xff000000;
            }
            else if (hex.Length != 8)
            {
                throw new ArgumentException("Unknown color");
            }
            return new Color((int)value);
        }

        public float GetHue()
        {
            ToHsv(out var h, out _, out _);
            return h;
        }

        public float GetSaturation()
        {
            ToHsv(out _, out var s, out _);
            return s;
        }

        public float GetBrightness()
        {
            ToHsv(out _, out _, out var v);
            return v;
        }

        void ToHsv(out float h, out float s, out float v)
        {
            float r = R / 255f, g = G / 255f, b = B / 255f;
            float max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b)), d = max - min;
            h = d == 0 ? 0 : max == r ? 60 * (((g - b) / d) % 6) : max == g ? 60 * ((b - r) / d + 2) : 60 * ((r - g) / d + 4);
            if (h < 0)
            {
                h += 360;
            }
            s = max == 0 ? 0 : d / max;
            v = max;
        }

        public static Color HSVToColor(float[] hsv) => HSVToColor(255, hsv);

        public static Color HSVToColor(int alpha, float[] hsv)
        {
            float h = ((hsv[0] % 360) + 360) % 360, s = Math.Clamp(hsv[1], 0, 1), v = Math.Clamp(hsv[2], 0, 1);
            float c = v * s, x = c * (1 - Math.Abs((h / 60) % 2 - 1)), m = v - c;
            float r, g, b;
            switch ((int)(h / 60))
            {
                case 0: r = c; g = x; b = 0; break;
                case 1: r = x; g = c; b = 0; break;
                case 2: r = 0; g = c; b = x; break;
                case 3: r = 0; g = x; b = c; break;
                case 4: r = x; g = 0; b = c; break;
                default: r = c; g = 0; b = x; break;
            }
            return new Color((int)Math.Round((r + m) * 255), (int)Math.Round((g + m) * 255), (int)Math.Round((b + m) * 255), alpha);
        }

        public static Color Transparent => new Color(0);

        public static Color Black => new Color(unchecked((int)0xff000000));

        public static Color White => new Color(unchecked((int)0xffffffff));

        public static Color Gray => new Color(unchecked((int)0xff888888));

        public static implicit operator int(Color color) => color._Argb;

        public static bool operator ==(Color left, Color right) => left._Argb == right._Argb;

        public static bool operator !=(Color left, Color right) => left._Argb != right._Argb;

        public bool Equals(Color other) => _Argb == other._Argb;

        public override bool Equals(object obj) => obj is Color other && Equals(other);

        public override int GetHashCode() => _Argb;

        public override string ToString() => "#" + ((uint)_Argb).ToString("X8");
    }
}
