/*
 * Opening screen of new-device registration: it tells the user to double-tap the watch crown and
 * shows a sliding arrow hint. The flow's NewDeviceViewModel arrives as the JSON extra "ViewModel"
 * and is passed unchanged to pairing when the connect button is tapped. The arrow animation and
 * the button handler are set up in each OnResume and torn down in OnPause.
 */
using System;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;
using ValneRio.Services;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class NewDeviceRegistrationStartActivity : BaseActivity, ValueAnimator.IAnimatorUpdateListener
    {
        #region Members
        /// <summary>
        /// Filled from the intent extra in OnCreate and passed on to pairing.
        /// </summary>
        NewDeviceViewModel _ViewModel = null;

        FixedMaterialButton _ConnectNewDevice2Button;
        TextView _TitleTextView;
        ImageView _DoubleTapTheCrownImageView;
        ImageView _DoubleTapTheCrownArrowImageView;
        ImageView _DoubleTapTheCrownEmptyImageView;

        ValueAnimator _Animator;
        #endregion //Members

        public static void StartActivity(NewDeviceViewModel viewModel)
        {
            var wIntent = new Intent(Application.Context, typeof(NewDeviceRegistrationStartActivity));
            // Null properties are left out of the JSON; properties at their default value are
            // still written.
            wIntent.PutExtra("ViewModel", JsonConvert.SerializeObject(viewModel, Formatting.None, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Include }));
            CrossCurrentActivity.Current.Activity.StartActivity(wIntent);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme,
                ContentViewId = Resource.Layout.activity_newdevice_start,
                ActivityTitle = "",
                HideActionBar = true,
                HideBackButton = true
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _ViewModel = JsonConvert.DeserializeObject<NewDeviceViewModel>(Intent.GetStringExtra("ViewModel"));

            _TitleTextView = FindViewById<TextView>(Resource.Id.textview_activity_title);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("registration_pairing_double_tap_crown");

            _DoubleTapTheCrownImageView = FindViewById<ImageView>(Resource.Id.doubletap_the_crown);
            _DoubleTapTheCrownArrowImageView = FindViewById<ImageView>(Resource.Id.doubletap_the_crown_arrow_white);
            _DoubleTapTheCrownEmptyImageView = FindViewById<ImageView>(Resource.Id.doubletap_the_crown_arrow_empty);

            // All three crown images are shown from the start, and nothing on this screen hides
            // them.
            _DoubleTapTheCrownImageView.Visibility = ViewStates.Visible;
            _DoubleTapTheCrownArrowImageView.Visibility = ViewStates.Visible;
            _DoubleTapTheCrownEmptyImageView.Visibility = ViewStates.Visible;

            _ConnectNewDevice2Button = FindViewById<FixedMaterialButton>(Resource.Id.connectnewdevice2_button);
            // Styled at once with a radius of 0, so unlike buttons rounded to half their height,
            // it needs no post-layout step.
            Style.StyleButton_Invert_WithBorder(_ConnectNewDevice2Button, 0);
            _ConnectNewDevice2Button.Text = Loc.GetString("registration_start_title");
        }

        protected override void OnResume()
        {
            base.OnResume();

            _ConnectNewDevice2Button.Click += _ConnectNewDeviceButton_Click;

            // A new animator is built on every resume; the one from the last pause has already
            // been ended.
            StartArrowAnimation();
        }

        protected override void OnPause()
        {
            base.OnPause();

            _ConnectNewDevice2Button.Click -= _ConnectNewDeviceButton_Click;

            // Ending the infinite animation stops it from moving the arrow while the screen is
            // paused.
            if (_Animator != null)
            {
                _Animator.End();
            }
        }

        private void _ConnectNewDeviceButton_Click(object sender, EventArgs e)
        {
            NavigationService.Instance.ShowNewDevicePairing(_ViewModel);
        }

        #region Animation
        /// <summary>
        /// Runs values from 0 to 100, reversing forever every 270 ms; divided by 3, this slides the
        /// arrow between 0 and about 33.3 px, faster than the 500 ms cycle on the pairing screen.
        /// </summary>
        private void StartArrowAnimation()
        {
            _Animator = ValueAnimator.OfFloat(0, 100);
            _Animator.AddUpdateListener(this);
            _Animator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
            _Animator.RepeatCount = ValueAnimator.Infinite;
            _Animator.AnimationEnd += _Animator_AnimationEnd;
            _Animator.SetDuration(270);
            _Animator.SetInterpolator(new DecelerateInterpolator());
            _Animator.Start();
        }

        /// <summary>
        /// Runs only when the animator is ended, since it never finishes on its own; it
        /// unsubscribes from that instance.
        /// </summary>
        private void _Animator_AnimationEnd(object sender, EventArgs e)
        {
            _Animator.AnimationEnd -= _Animator_AnimationEnd;
        }

        public void OnAnimationUpdate(ValueAnimator animation)
        {
            // For example, a value of 45 gives a 15 px offset.
            float animatedX = (float)animation.AnimatedValue;

            _DoubleTapTheCrownArrowImageView.TranslationX = animatedX / 3.0f;
        }
        #endregion
    }
}
