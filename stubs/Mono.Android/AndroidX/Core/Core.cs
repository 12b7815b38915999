// Stand-in for AndroidX.Core's helpers (Util.Pair, Graphics.ColorUtils, Graphics.Drawable.DrawableCompat and RoundedBitmapDrawable): plain values; nothing is drawn.
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;

namespace AndroidX.Core.Util
{
    public partial class Pair : Java.Lang.Object
    {
        public Pair(Java.Lang.Object first, Java.Lang.Object second)
        {
            First = first;
            Second = second;
        }

        protected Pair(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Java.Lang.Object First { get; }

        public Java.Lang.Object Second { get; }
    }
}

namespace AndroidX.Core.Graphics
{
    public static partial class ColorUtils
    {
        public static int SetAlphaComponent(int color, int alpha)
        {
            if (alpha < 0 || alpha > 255)
            {
                throw new Java.Lang.IllegalArgumentException("alpha must be between 0 and 255.");
            }
            return (color & 0x00ffffff) | (alpha << 24);
        }
    }
}

namespace AndroidX.Core.Graphics.Drawable
{
    using Drawable = Android.Graphics.Drawables.Drawable;

    public static partial class DrawableCompat
    {
        public static Drawable Wrap(Drawable drawable) => drawable;

        public static void SetTintList(Drawable drawable, ColorStateList tint) => drawable.SetTintList(tint);
    }

    public partial class RoundedBitmapDrawable : Drawable
    {
        /// <summary>
        /// The resources are ignored; AndroidX takes the display density from them to size the
        /// bitmap.
        /// </summary>
        internal RoundedBitmapDrawable(Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }

        public float CornerRadius { get; set; }

        public bool AntiAlias { get; private set; }

        public void SetAntiAlias(bool aa) => AntiAlias = aa;
    }

    public static partial class RoundedBitmapDrawableFactory
    {
        public static RoundedBitmapDrawable Create(Resources res, Bitmap bitmap) => new RoundedBitmapDrawable(res, bitmap);
    }
}

namespace AndroidX.Annotations
{
    static partial class NamespaceAnchor
    {
    }
}
