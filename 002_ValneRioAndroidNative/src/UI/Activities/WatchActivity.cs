/*
 * Shows three watch panels (time, sub-dial and notification) stacked in one frame layout, and
 * switches between them when the horizontal circle menu reports a selection. Reload restyles the
 * label, makes the chosen panel visible and starts a 200 ms animator. Each animator frame fades
 * and slides the incoming panel in and the previous one out, and the end handler hides the
 * previous panel and turns swiping back on. The in panel, the out panel and the last index are the
 * state these steps share. A contact-selector result is passed to the notification panel.
 */
using System;
using System.Linq;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views.Animations;
using Newtonsoft.Json;
using ValneRio.AndroidNative.UI.Views;
using Android.App;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Transitions;
using Android.Animation;
using static Android.Content.ActivityFlags;

using AndroidX.Core.Content;

using static ValneRio.AndroidNative.Utils.Extensions;
using ValneRio.AndroidNative.Utils;
using Plugin.CurrentActivity;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class WatchActivity : BaseActivity, ValueAnimator.IAnimatorUpdateListener
    {
        private HorizontalCircleMenuView _HorizontalCircleMenuView;
        private FrameLayout _WatchContentFrameLayout;
        private TextView _MenuTextView;
        private WatchTimeView _WatchTimeView;
        private WatchSubDialView _WatchSubDialView;
        private WatchNotificationView _WatchNotificationView;

        /// <summary>
        /// Request code that OnActivityResult compares against before reading a contact-selector
        /// result.
        /// </summary>
        private const int SELECT_CONTACTS = 2002;

        /// <summary>
        /// Panel that the current or last animation brings in; the next Reload turns it into the
        /// out panel.
        /// </summary>
        private View _AnimationViewIn;
        /// <summary>
        /// Panel being faded out, or null when there is none; OnAnimationUpdate and the animation
        /// end handler both check for null.
        /// </summary>
        private View _AnimationViewOut;
        private ValueAnimator _Animator;
        /// <summary>
        /// Menu index of the panel last animated in, compared with the next index to choose the
        /// slide direction; it starts at 0, so the first Reload(2) slides in from the right.
        /// </summary>
        private int _LastAnimatedInViewIndex;


        /// <summary>
        /// ClearTop removes the activities above an existing instance, and the launching activity's
        /// transition becomes a slide in from the right and out to the left.
        /// </summary>
        public static void StartActivity()
        {
            var intent = new Android.Content.Intent(Android.App.Application.Context, typeof(WatchActivity));
            intent.SetFlags(Android.Content.ActivityFlags.ClearTop | Android.Content.ActivityFlags.NewTask);
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
            CrossCurrentActivity.Current.Activity.OverridePendingTransition(Resource.Animation.slide_in_right, Resource.Animation.slide_out_left);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme,
                ContentViewId = Resource.Layout.Watch,
                ActivityTitle = "",
                HideBackButton = true,
                ShowTabBar = true,
                HideActionBar = true
            };
        }

        protected override void SetContent(int activityLayout)
        {
            base.SetContent(activityLayout);
        }

        /// <summary>
        /// Builds a left-edge exit slide and a right-edge enter slide for this window, each lasting
        /// 2000 ms with an overshoot interpolator and end-side propagation. The toolbar and two
        /// fixed view ids are excluded, so they do not slide. The version test limits this to API
        /// levels above KitkatWatch.
        /// </summary>
        public void setAnimation()
        {
            if (Android.OS.Build.VERSION.SdkInt > BuildVersionCodes.KitkatWatch)
            {
                Slide slideTransitionExit = new Slide();
                slideTransitionExit.SlideEdge = GravityFlags.Left;
                slideTransitionExit.SetDuration(2000);
                slideTransitionExit.SetInterpolator(new OvershootInterpolator(1f));
                var sidePropagation = new SidePropagation();
                sidePropagation.SetPropagationSpeed(2f);
                sidePropagation.SetSide(GravityFlags.End);
                slideTransitionExit.Propagation = sidePropagation;
                slideTransitionExit.ExcludeTarget(CrossCurrentActivity.Current.Activity.Window.DecorView.FindViewById(Resource.Id.my_toolbar), true);
                slideTransitionExit.ExcludeTarget(16908335, true);
                slideTransitionExit.ExcludeTarget(16908336, true);
                Window.ExitTransition = slideTransitionExit;

                Slide slideTransition = new Slide();
                slideTransition.SlideEdge = GravityFlags.Right;
                slideTransition.SetDuration(2000);
                slideTransition.SetInterpolator(new OvershootInterpolator(1f));
                var sidePropagationEnter = new SidePropagation();
                sidePropagationEnter.SetPropagationSpeed(2f);
                sidePropagationEnter.SetSide(GravityFlags.End);
                slideTransition.Propagation = sidePropagationEnter;
                slideTransition.ExcludeTarget(CrossCurrentActivity.Current.Activity.Window.DecorView.FindViewById(Resource.Id.my_toolbar), true);
                slideTransition.ExcludeTarget(16908335, true);
                slideTransition.ExcludeTarget(16908336, true);
                Window.EnterTransition = slideTransition;
            }

        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Window.AllowEnterTransitionOverlap = true;
            Window.AllowReturnTransitionOverlap = true;

            base.OnCreate(savedInstanceState);
            _WatchContentFrameLayout = FindViewById<FrameLayout>(Resource.Id.watch_frame_layout);
            _HorizontalCircleMenuView = FindViewById<HorizontalCircleMenuView>(Resource.Id.watch_circle_menu_widget);
            _MenuTextView = FindViewById<TextView>(Resource.Id.watch_menu_textview);
            _MenuTextView.Visibility = ViewStates.Gone;

            Style.StyleLabel(_MenuTextView);

            // The panels are built in code and added in this order, so in the frame layout the
            // notification panel is drawn on top.
            _WatchTimeView = new WatchTimeView(this);
            _WatchNotificationView = new WatchNotificationView(this);
            _WatchSubDialView = new WatchSubDialView(this);

            _WatchContentFrameLayout.AddView(_WatchTimeView);
            _WatchContentFrameLayout.AddView(_WatchSubDialView);
            _WatchContentFrameLayout.AddView(_WatchNotificationView);

            // The time and sub-dial panels start hidden, and all three start fully transparent, so
            // the first Reload fades the notification panel in.
            _WatchTimeView.Visibility = ViewStates.Gone;
            _WatchSubDialView.Visibility = ViewStates.Gone;

            _WatchTimeView.Alpha = 0;
            _WatchSubDialView.Alpha = 0;
            _WatchNotificationView.Alpha = 0;

            // The menu starts hidden and on index 2. ItemSelected is only subscribed in OnResume,
            // so the first panel is opened by the direct Reload(2) call, not by a menu event.
            _HorizontalCircleMenuView.Visibility = ViewStates.Gone;
            _HorizontalCircleMenuView.SetSelectedIndex(2, false);
            Reload(2);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// The menu handler is added after base.OnResume and removed in OnPause, so each resume
        /// holds one subscription.
        /// </summary>
        protected override void OnResume()
        {
            _BottomNavigationView.SelectedItemId = 1;
            base.OnResume();
            _HorizontalCircleMenuView.ItemSelected += _HorizontalCircleMenuView_ItemSelected;
        }

        protected override void OnPause()
        {
            base.OnPause();
            _HorizontalCircleMenuView.ItemSelected -= _HorizontalCircleMenuView_ItemSelected;
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }

        private void _HorizontalCircleMenuView_ItemSelected(object sender, int selectedIndex)
        {
            Reload(selectedIndex);
        }

        /// <summary>
        /// Index 0 selects the time panel, 1 the sub-dial and 2 the notification panel. The
        /// previous in panel becomes the out panel, and AllowSwipe stays false until
        /// _Animator_AnimationEnd sets it back to true.
        /// </summary>
        private void Reload(int selectedIndex)
        {
            _HorizontalCircleMenuView.AllowSwipe = false;

            _AnimationViewOut = _AnimationViewIn;

            switch (selectedIndex)
            {
                case 0:
                    {
                        _MenuTextView.Text = Loc.GetString("watch_time_title");

                        var accentColor = new Android.Graphics.Color(47, 166, 238);

                        // Each case gives the label a filled background in its accent colour, with
                        // a matching 2 px stroke and a corner radius of half of 30.dpToPx().
                        var shape = new GradientDrawable();
                        shape.SetColor(accentColor);
                        shape.SetCornerRadius(30.dpToPx() / 2);
                        shape.SetStroke(2, accentColor);

                        _MenuTextView.Background = shape;
                        _MenuTextView.SetTextColor(Android.Graphics.Color.White);
                        _WatchTimeView.Visibility = ViewStates.Visible;

                        _AnimationViewIn = _WatchTimeView;

                        break;
                    }
                case 1:
                    {
                        _MenuTextView.Text = Loc.GetString("watch_time_subdial");

                        var accentColor = new Android.Graphics.Color(227, 137, 0);

                        var shape = new GradientDrawable();
                        shape.SetColor(accentColor);
                        shape.SetCornerRadius(30.dpToPx() / 2);
                        shape.SetStroke(2, accentColor);

                        _MenuTextView.Background = shape;
                        _MenuTextView.SetTextColor(Android.Graphics.Color.White);
                        _WatchSubDialView.Visibility = ViewStates.Visible;

                        _AnimationViewIn = _WatchSubDialView;
                        break;
                    }
                case 2:
                    {
                        _MenuTextView.Text = Loc.GetString("watch_time_notification");

                        var accentColor = Style.COLOR_GREEN;

                        var shape = new GradientDrawable();
                        shape.SetColor(accentColor);
                        shape.SetCornerRadius(30.dpToPx() / 2);
                        shape.SetStroke(2, accentColor);

                        _MenuTextView.Background = shape;
                        _MenuTextView.SetTextColor(Android.Graphics.Color.White);
                        _WatchNotificationView.Visibility = ViewStates.Visible;

                        _AnimationViewIn = _WatchNotificationView;

                        // Opening the notification panel also runs GetSMSPermission.
                        GetSMSPermission();
                        break;
                    }
                // Index 3, or any index without a case, leaves _AnimationViewIn on the current
                // panel; the check below then clears the out panel, and that panel replays its
                // entrance.
                case 3:
                    {
                        break;
                    }
            }

            // When the same panel is selected again it only animates in, and is not hidden at the end.
            if (_AnimationViewOut == _AnimationViewIn)
                _AnimationViewOut = null;

            var displayMetrics = Resources.DisplayMetrics;
            // A higher index than the last one starts the incoming panel half a screen to the
            // right; any other index, including the same one, starts it half a screen to the left.
            // With a width of 1080, going from 1 to 2 starts at 540, and going from 2 to 0 starts
            // at -540.
            if (selectedIndex > _LastAnimatedInViewIndex)
            {
                _AnimationViewIn.TranslationX = (displayMetrics.WidthPixels / 2);
            }
            else
            {
                _AnimationViewIn.TranslationX = (-displayMetrics.WidthPixels / 2);
            }

            _LastAnimatedInViewIndex = selectedIndex;

            // Alpha 0 keeps the panel invisible until the first animator frame.
            _AnimationViewIn.Alpha = 0;

            // Each Reload creates a new animator that runs from 0 to 100 over 200 ms with
            // deceleration; this activity is its update listener, and OnAnimationUpdate divides
            // the value by 100 to get the progress.
            _Animator = ValueAnimator.OfFloat(0, 100);
            _Animator.AddUpdateListener(this);
            _Animator.SetDuration(200);
            _Animator.SetInterpolator(new DecelerateInterpolator());

            _Animator.AnimationEnd -= _Animator_AnimationEnd;
            _Animator.AnimationEnd += _Animator_AnimationEnd;
            _Animator.Start();
        }
        

        /// <summary>
        /// Detaches itself, then hides the out panel if it is still attached to a parent, by which
        /// point its alpha has reached 0. Clearing the out panel and turning swiping back on
        /// readies the next Reload.
        /// </summary>
        private void _Animator_AnimationEnd(object sender, EventArgs e)
        {
            _Animator.AnimationEnd -= _Animator_AnimationEnd;

            if (_AnimationViewOut != null && _AnimationViewOut.Parent != null)
            {
                _AnimationViewOut.Visibility = ViewStates.Gone;
            }

            _AnimationViewOut = null;

            _HorizontalCircleMenuView.AllowSwipe = true;
        }

        /// <summary>
        /// On each frame the progress p = value / 100 sets the in panel's alpha to p and the out
        /// panel's alpha to 1 - p. The sign of the in panel's TranslationX, set by Reload, picks
        /// the slide direction.
        /// </summary>
        public void OnAnimationUpdate(ValueAnimator animation)
        {
            if (_AnimationViewIn == null)
                return;
            var displayMetrics = Resources.DisplayMetrics;

            _AnimationViewIn.Alpha = (float)animation.AnimatedValue / 100;

            if (_AnimationViewOut != null)
            {
                _AnimationViewOut.Alpha = 1 - (float)animation.AnimatedValue / 100;
            }

            var maxWidth = displayMetrics.WidthPixels / 2;

            // For a width of 1080 (maxWidth 540), a panel entering from the right sits at 270 at p
            // = 0.5 while the out panel sits at -270; at p = 1 they reach 0 and -540. The in
            // offset only reaches 0 on the last frame, so the sign test stays in the same branch
            // until then.
            if (_AnimationViewIn.TranslationX > 0)
            {
                _AnimationViewIn.TranslationX = maxWidth - (maxWidth * ((float)animation.AnimatedValue / 100));
                if (_AnimationViewOut != null)
                {
                    _AnimationViewOut.TranslationX = -(maxWidth * ((float)animation.AnimatedValue / 100));
                }
            }
            else
            {
                // From the left, the in panel moves from -maxWidth to 0 while the out panel slides
                // right to +maxWidth.
                _AnimationViewIn.TranslationX = -(maxWidth) + (maxWidth * ((float)animation.AnimatedValue / 100));
                if (_AnimationViewOut != null)
                {
                    _AnimationViewOut.TranslationX = (maxWidth * ((float)animation.AnimatedValue / 100));
                }
            }
        }

        /// <summary>
        /// The "DeviceContactList" extra is the JSON array that DeviceContactSelectorActivity
        /// returns. Only the first contact's given name, family name and phone reach the
        /// notification panel.
        /// </summary>
        protected async override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (requestCode == SELECT_CONTACTS && resultCode == Result.Ok)
            {
                var deviceContacts = JsonConvert.DeserializeObject<DeviceContact[]>(data.GetStringExtra("DeviceContactList"));

                // An empty array sets no contact.
                if (deviceContacts.Any())
                {
                    await _WatchNotificationView.SetContactAsync(deviceContacts[0].GivenName, deviceContacts[0].FamilyName, deviceContacts[0].Phone);
                }
            }
        }
    }
}
