// Stand-in for Android.Widget.ImageView: keeps the image it was given.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public partial class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public sealed partial class ScaleType : Java.Lang.Object
        {
            public static ScaleType Center { get; } = new ScaleType();

            public static ScaleType CenterCrop { get; } = new ScaleType();

            public static ScaleType CenterInside { get; } = new ScaleType();

            public static ScaleType FitCenter { get; } = new ScaleType();

            public static ScaleType FitXy { get; } = new ScaleType();
        }

        public ScaleType GetScaleType() => _ScaleType;

        ScaleType _ScaleType = ScaleType.FitCenter;

        public void SetScaleType(ScaleType scaleType) => _ScaleType = scaleType;

        public Android.Content.Res.ColorStateList ImageTintList { get; set; }

        public Color? ColorFilter { get; private set; }

        /// <summary>
        /// The colour is only stored here; Android's version also tints the drawable in SrcAtop
        /// mode.
        /// </summary>
        public void SetColorFilter(Color color) => ColorFilter = color;

        public void ClearColorFilter() => ColorFilter = null;

        public int ImageResource { get; private set; }

        public Drawable Drawable { get; private set; }

        public virtual void SetImageResource(int resId)
        {
            ImageResource = resId;
            Drawable = null;
        }

        public virtual void SetImageDrawable(Drawable drawable)
        {
            Drawable = drawable;
            ImageResource = 0;
        }

        public virtual void SetImageBitmap(Bitmap bm) => SetImageDrawable(bm != null ? new BitmapDrawable(Resources, bm) : null);
    }
}
