// Stand-in for Android.Graphics.Drawables: drawables keep their colours, shapes and bounds; nothing is drawn.
using System;
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
    public partial class Drawable : Java.Lang.Object
    {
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
