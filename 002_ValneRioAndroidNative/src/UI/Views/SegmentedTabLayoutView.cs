/*
 * A fixed, full-width TabLayout styled as a segmented control. The selected tab sits on a rounded
 * indicator stretched to the tab's full height and shows a black title; the other tabs show white
 * titles. Tabs come either from captions given to SetupWithStrings or from a ViewPager's page
 * titles, and each is drawn by a SegmentedTabLayoutTabView. Setup and styling happen in
 * Initialize, which runs on every attach to a window, so captions must be set before the view is
 * attached. SetBadge shows or hides a badge on one tab's custom view.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Java.Lang;
using Android.Util;
using Android.Views.InputMethods;
using AndroidX.ViewPager.Widget;
using Android.Graphics.Drawables;
using static Android.Animation.ValueAnimator;
using Google.Android.Material.Tabs;
using ValneRio.AndroidNative.Utils;

namespace ValneRio.AndroidNative.UI.Views
{
    public class SegmentedTabLayoutView : TabLayout, TabLayout.IOnTabSelectedListener
    {
        /// <summary>
        /// Keeps listener registration and first-tab selection to a single run, even though the
        /// view may be attached many times.
        /// </summary>
        private bool _Initialized;

        /// <summary>
        /// Sized only by SetupWithViewPager and empty until then.
        /// </summary>
        private bool[] _Badges = new bool[] { };
        private string[] _Captions = new string[] { };

        public SegmentedTabLayoutView(Context context) : base(context)
        {
        }

        public SegmentedTabLayoutView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SegmentedTabLayoutView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        private void Initialize()
        {
            TabGravity = TabLayout.GravityFill;
            TabMode = TabLayout.ModeFixed;

            Style.StyleTabLayout(this);

            // Add captions

            if (_Captions.Length > 0 && TabCount == 0)
            {
                foreach (var caption in _Captions)
                {
                    var tab = NewTab();

                    var customView = new SegmentedTabLayoutTabView(Context);
                    customView.SetTitle(caption);
                    tab.SetCustomView(customView);

                    AddTab(tab);
                }
            }

            // Register events and select first one

            if (!_Initialized && GetTabAt(0) != null)
            {
                AddOnTabSelectedListener(this);

                // Tab 0 is selected after the listener is registered. Whether TabLayout reports
                // this as a selection or a reselection, the title turns black.
                var index = GetTabAt(0);
                if (index != null)
                {
                    index.Select();
                }

                _Initialized = true;
            }

            var shape = new GradientDrawable();
            shape.SetShape(ShapeType.Rectangle);
            shape.SetColor(Style.COLOR_TEXT_NORMAL);
            // A corner radius of 6 dp, converted to pixels for the drawable.
            shape.SetCornerRadius((float)Extensions.dpToPx(6));
            SetSelectedTabIndicator(shape);
            SetSelectedTabIndicatorGravity(TabLayout.IndicatorGravityStretch);
            SetSelectedTabIndicatorColor(Style.COLOR_TEXT_NORMAL);

            TabRippleColor = null;
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            Initialize();
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        public override void SetupWithViewPager(ViewPager viewPager)
        {
            base.SetupWithViewPager(viewPager);

            // One flag per page. Reallocating the array here discards any earlier badge flags.
            _Badges = new bool[viewPager.Adapter.Count];

            // Each tab created by the base call gets a custom view showing the adapter's page
            // title, so the tab callbacks below can find a SegmentedTabLayoutTabView.
            for (var i = 0; i < viewPager.Adapter.Count; i++)
            {
                var tab = GetTabAt(i);

                var customView = new SegmentedTabLayoutTabView(Context);
                customView.SetTitle(viewPager.Adapter.GetPageTitleFormatted(i).ToString());
                tab.SetCustomView(customView);
            }
        }

        public void SetupWithStrings(string[] captions)
        {
            _Captions = captions;
        }

        /// <summary>
        /// pageIndex must name an existing tab. If a pager is passed, it also jumps to that page
        /// without the scroll animation.
        /// </summary>
        public void SelectPage(int pageIndex, ViewPager viewPager = null)
        {
            var tab = GetTabAt(pageIndex);
            tab.Select();

            if (viewPager != null)
            {
                viewPager.SetCurrentItem(pageIndex, false);
            }
        }

        public void SetBadge(int index, bool showBadge)
        {
            // index must be less than the page count given to SetupWithViewPager, because _Badges
            // is sized only there.
            _Badges[index] = showBadge;

            var customView = GetTabAt(index).CustomView as SegmentedTabLayoutTabView;
            if (customView != null)
            {
                if (showBadge)
                {
                    customView.ShowBadge();
                }
                else
                {
                    customView.HideBadge();
                }
            }
        }

        /// <summary>
        /// Reselection repeats the selected styling, so the title stays black.
        /// </summary>
        public void OnTabReselected(TabLayout.Tab tab)
        {
            var customView = tab.CustomView as SegmentedTabLayoutTabView;
            if (customView != null)
            {
                customView.SetTitleColor(Style.COLOR_BLACK);
            }
        }

        public void OnTabSelected(TabLayout.Tab tab)
        {
            var customView = tab.CustomView as SegmentedTabLayoutTabView;
            if (customView != null)
            {
                customView.SetTitleColor(Style.COLOR_BLACK);
            }
        }

        /// <summary>
        /// A white title marks an unselected tab, in contrast with the black title on the selected
        /// tab's indicator.
        /// </summary>
        public void OnTabUnselected(TabLayout.Tab tab)
        {
            var customView = tab.CustomView as SegmentedTabLayoutTabView;
            if (customView != null)
            {
                customView.SetTitleColor(Color.White);
            }
        }
    }
}
