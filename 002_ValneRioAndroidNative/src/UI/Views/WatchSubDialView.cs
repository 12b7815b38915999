/*
 * Draws an empty watch sub-dial frame: a card with a transparent background and a 2 dp outline in
 * the normal text colour, inflated from its own layout. On creation it also takes the shared
 * WatchSubDialViewModel from the root view model singleton. It hooks no events and has no public
 * methods, so its look is fixed once Initialize has run.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.CardView.Widget;
using Google.Android.Material.Card;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;
using ValneRio.Services;
using static Google.Android.Material.Tabs.TabLayout;

namespace ValneRio.AndroidNative.UI.Views
{
    public class WatchSubDialView : LinearLayout
    {
        private MaterialCardView _MainCardView;
        private WatchSubDialViewModel _ViewModel;

        #region Constructors

        public WatchSubDialView(Context context) : base(context)
        {
            Initialize(null, 0);
        }

        public WatchSubDialView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs, 0);
        }

        public WatchSubDialView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs, defStyle);
        }


        #endregion

        #region NonPublicMethods

        private void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            var rootView = View.Inflate(Context, Resource.Layout.view_watch_sub_dial, this);
            _ViewModel = NativeRootViewModel.Instance.WatchSubDialViewModel;
            _MainCardView = FindViewById<MaterialCardView>(Resource.Id.viewWatchTime_mainCardView);
            _MainCardView.CardBackgroundColor = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Transparent);
            // The stroke colour takes a packed int colour value, so the Android Color is cast to
            // int here.
            _MainCardView.StrokeColor = (int)Style.COLOR_TEXT_NORMAL;
            // The 2 dp width is converted to pixels for the current screen density, because
            // StrokeWidth is measured in pixels.
            _MainCardView.StrokeWidth = Extensions.dpToPx(2);
        }

        protected override void OnAttachedToWindow()
        {


            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        #endregion



        #region PublicMethods

        #endregion
    }
}
