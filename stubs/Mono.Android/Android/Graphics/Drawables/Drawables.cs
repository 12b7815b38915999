// Stand-in for Android.Graphics.Drawables: drawables keep their colours, shapes and bounds; nothing is drawn.
using System;
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
    public abstract partial class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; set; } = new Rect();

        public virtual int Alpha { get; set; } = 255;

        public void SetBounds(int left, int top, int right, int bottom) => Bounds = new Rect(left, top, right, bottom);

        public virtual void Draw(Canvas canvas)
        {
        }
    }

    public partial class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
    }
}

namespace Android.Graphics.Drawables
{
    public partial class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public enum ShapeType
    {
        Rectangle = 0,
        Oval = 1,
        Line = 2,
        Ring = 3
    }

    public partial class GradientDrawable : Drawable
    {
        public sealed partial class Orientation : Java.Lang.Object
        {
            public static Orientation TopBottom { get; } = new Orientation();

            public static Orientation TrBl { get; } = new Orientation();

            public static Orientation LeftRight { get; } = new Orientation();
        }

        public Color Color { get; private set; }

        public int[] Colors { get; private set; }

        public Orientation GradientOrientation { get; private set; }

        public ShapeType Shape { get; private set; }

        public void SetShape(ShapeType shape) => Shape = shape;

        public void SetOrientation(Orientation orientation) => GradientOrientation = orientation;

        public void SetColors(int[] colors) => Colors = colors;

        /// <summary>
        /// The dash width and gap are dropped here, unlike Android, where a positive dash width
        /// draws a dashed stroke.
        /// </summary>
        public void SetStroke(int width, Color color, float dashWidth, float dashGap) => SetStroke(width, color);

        public float CornerRadius { get; private set; }

        public int StrokeWidth { get; private set; }

        public Color StrokeColor { get; private set; }

        /// <summary>
        /// Colors keeps its value here, unlike Android, where SetColor and SetColors each clear
        /// what the other set.
        /// </summary>
        public void SetColor(int argb) => Color = new Color(argb);

        public void SetCornerRadius(float radius) => CornerRadius = radius;

        public float[] CornerRadii { get; private set; }

        public void SetCornerRadii(float[] radii) => CornerRadii = radii;

        public void SetStroke(int width, Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }
    }
}
