/*
 * Draws one dot per adapter page and fills the dot for the current page. It registers itself as
 * the pager's page-change listener and records the page and scroll offset from the callbacks. It
 * also forwards each callback to an optional second listener. With snap on, scrolling only records
 * the offset and the redraw waits for a page selection, so the dot jumps. With snap off, every
 * scroll redraws and the dot slides by the offset.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;
using ValneRio.AndroidNative.Utils;

namespace ValneRio.AndroidNative.UI.Views
{
    /// <summary>
    /// A row of dots under a ViewPager, one per page, the current page's dot filled. With snap the
    /// filled dot jumps from page to page; without it, it slides along while the pager scrolls.
    /// </summary>
    public class CirclePageIndicator : View, PageIndicator
    {
        /// <summary>
        /// Sizes are converted from dp once per instance, so the dots keep their physical size
        /// across screen densities.
        /// </summary>
        private readonly int _Radius = Extensions.dpToPx(4);
        private readonly int _Spacing = Extensions.dpToPx(8);

        private ViewPager _ViewPager;
        private ViewPager.IOnPageChangeListener _Listener;
        private Paint _PagePaint;
        private Paint _FillPaint;
        private int _CurrentPage;
        private float _PageOffset;
        private bool _Snap;

        public CirclePageIndicator(Context context) : base(context)
        {
            Initialize();
        }

        public CirclePageIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public CirclePageIndicator(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        private void Initialize()
        {
            _PagePaint = new Paint();
            // Unfilled dots are half-transparent white; the current one is drawn over them in
            // opaque white.
            _PagePaint.Color = Color.Argb(128, 255, 255, 255);
            _PagePaint.AntiAlias = true;

            _FillPaint = new Paint();
            _FillPaint.Color = Color.White;
            _FillPaint.AntiAlias = true;
        }

        public void SetSnap(bool snap)
        {
            _Snap = snap;
            Invalidate();
        }

        public void SetViewPager(ViewPager view)
        {
            // Passing the same pager again is ignored, so the indicator is not added as its
            // listener twice.
            if (_ViewPager == view)
            {
                return;
            }

            // Detaches from any previous pager first, so its scrolling no longer moves these dots.
            _ViewPager?.RemoveOnPageChangeListener(this);
            _ViewPager = view;
            _ViewPager.AddOnPageChangeListener(this);
            Invalidate();
        }

        public void SetViewPager(ViewPager view, int initialPosition)
        {
            SetViewPager(view);
            SetCurrentItem(initialPosition);
        }

        public void SetCurrentItem(int item)
        {
            _ViewPager.CurrentItem = item;
            _CurrentPage = item;
            Invalidate();
        }

        /// <summary>
        /// Optional receiver for the pager events the indicator forwards from its own callbacks.
        /// </summary>
        public void SetOnPageChangeListener(ViewPager.IOnPageChangeListener listener)
        {
            _Listener = listener;
        }

        public void NotifyDataSetChanged()
        {
            Invalidate();
        }

        public void OnPageScrollStateChanged(int state)
        {
            _Listener?.OnPageScrollStateChanged(state);
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
            _CurrentPage = position;
            _PageOffset = positionOffset;

            // With snap the offset is stored but not drawn; the next OnPageSelected resets it and
            // redraws.
            if (!_Snap)
            {
                Invalidate();
            }

            _Listener?.OnPageScrolled(position, positionOffset, positionOffsetPixels);
        }

        public void OnPageSelected(int position)
        {
            _CurrentPage = position;
            _PageOffset = 0;
            Invalidate();

            _Listener?.OnPageSelected(position);
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            // A missing pager or adapter counts as zero pages and draws nothing.
            var count = _ViewPager?.Adapter?.Count ?? 0;
            if (count == 0)
            {
                return;
            }

            // The dots are centred in the view, each step one diameter plus the spacing.
            var step = 2 * _Radius + _Spacing;
            // With 4 dots, radius 4 and spacing 8 (in dp), step is 16 and the row is 4*16-8 = 56
            // wide, so the first centre is (Width-56)/2 + 4.
            var left = (Width - (count * step - _Spacing)) / 2f + _Radius;
            var centerY = Height / 2f;

            for (var i = 0; i < count; i++)
            {
                canvas.DrawCircle(left + i * step, centerY, _Radius, _PagePaint);
            }

            // On page 1 scrolled half-way (offset 0.5), the filled dot sits at 1.5 steps, between
            // dots 1 and 2; with snap it stays on dot 1.
            var filled = _Snap ? _CurrentPage : _CurrentPage + _PageOffset;
            canvas.DrawCircle(left + filled * step, centerY, _Radius, _FillPaint);
        }
    }
}
