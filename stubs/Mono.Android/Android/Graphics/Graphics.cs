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

        /// <summary>
        /// The asset is never opened here, so any path gives a typeface named after it; Android
        /// throws when the asset is not a readable font.
        /// </summary>
        public static Typeface CreateFromAsset(AssetManager mgr, string path) => new Typeface(path, TypefaceStyle.Normal);
    }

    public partial class Bitmap : Java.Lang.Object
    {
        public sealed partial class Config : Java.Lang.Object
        {
            public static Config Argb8888 { get; } = new Config();

            public static Config Rgb565 { get; } = new Config();
        }

        public sealed partial class CompressFormat : Java.Lang.Object
        {
            public static CompressFormat Png { get; } = new CompressFormat();

            public static CompressFormat Jpeg { get; } = new CompressFormat();
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        // The stand-in keeps no pixels, so there is nothing to encode: nothing is written and the call reports failure.
        public bool Compress(CompressFormat format, int quality, System.IO.Stream stream) => false;

        /// <summary>
        /// Any width and height are taken here, zero or negative too; Android throws
        /// IllegalArgumentException unless both are above zero.
        /// </summary>
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap { Width = width, Height = height };
    }

    public partial class Paint : Java.Lang.Object
    {
        public sealed partial class Style : Java.Lang.Object
        {
            public static Style Fill { get; } = new Style();

            public static Style Stroke { get; } = new Style();

            public static Style FillAndStroke { get; } = new Style();
        }

        Style _Style = Style.Fill;

        public Color Color { get; set; } = Color.Black;

        public bool AntiAlias { get; set; }

        public float StrokeWidth { get; set; }

        public float TextSize { get; set; } = 12f;

        public void SetStyle(Style style) => _Style = style;

        public Style GetStyle() => _Style;

        public void SetARGB(int a, int r, int g, int b) => Color = new Color(r, g, b, a);
    }

    public partial class Canvas : Java.Lang.Object
    {
        public Canvas()
        {
        }

        public Canvas(Bitmap bitmap)
        {
            Width = bitmap.Width;
            Height = bitmap.Height;
        }

        public int Width { get; }

        public int Height { get; }

        public void DrawColor(Color color)
        {
        }

        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint)
        {
        }

        public void DrawCircle(float cx, float cy, float radius, Paint paint)
        {
        }

        public void DrawArc(RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint)
        {
        }
    }

    public partial class Point : Java.Lang.Object
    {
        public Point()
        {
        }

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }

        public int Y { get; set; }
    }

    public partial class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;
    }

    public partial class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public float Left { get; set; }

        public float Top { get; set; }

        public float Right { get; set; }

        public float Bottom { get; set; }
    }
}
