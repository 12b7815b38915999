// Stand-in for Android.Graphics' typefaces, bitmaps and paint values: plain holders, no rendering.
using System;
using Android.Content.Res;

namespace Android.Graphics
{
    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3
    }

    public partial class Typeface : Java.Lang.Object
    {
        Typeface(string name, TypefaceStyle style)
        {
            Name = name;
            Style = style;
        }

        public string Name { get; }

        public TypefaceStyle Style { get; }

        public bool IsBold => (Style & TypefaceStyle.Bold) != 0;

        public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);

        public static Typeface DefaultBold { get; } = new Typeface("sans-serif", TypefaceStyle.Bold);

        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(familyName, style);

        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface(family?.Name ?? "sans-serif", style);

        public static Typeface CreateFromAsset(AssetManager mgr, string path) => new Typeface(path, TypefaceStyle.Normal);
    }

    public partial class Bitmap : Java.Lang.Object
    {
        public int Width { get; protected set; }

        public int Height { get; protected set; }
    }
}
