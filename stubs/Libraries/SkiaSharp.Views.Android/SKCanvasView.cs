// Stand-in for SkiaSharp.Views.Android (SKCanvasView, SKPaintSurfaceEventArgs): an invalidated, attached view raises PaintSurface on the UI thread with a real SkiaSharp surface of its size; the pixels are not shown.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace SkiaSharp.Views.Android
{
    public partial class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface, SKImageInfo info)
        {
            Surface = surface;
            Info = info;
        }

        public SKSurface Surface { get; }

        public SKImageInfo Info { get; }
    }

    public partial class SKCanvasView : View
    {
        bool _DrawPosted;

        public SKCanvasView(Context context) : base(context)
        {
        }

        public SKCanvasView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SKCanvasView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected SKCanvasView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;

        public override void Invalidate()
        {
            base.Invalidate();
            if (_DrawPosted)
            {
                return;
            }
            _DrawPosted = true;
            Post(() =>
            {
                _DrawPosted = false;
                Draw();
            });
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            Invalidate();
        }

        // Android draws only attached, shown views that have a size.
        void Draw()
        {
            if (!IsAttachedToWindow || Visibility != ViewStates.Visible || Width <= 0 || Height <= 0)
            {
                return;
            }
            var info = new SKImageInfo(Width, Height, SKColorType.Rgba8888, SKAlphaType.Premul);
            using (var surface = SKSurface.Create(info))
            {
                OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
            }
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            PaintSurface?.Invoke(this, e);
        }
    }
}
