/*
 * Lets the user pick a gender during new-device registration, then moves on to weight selection.
 * The flow's NewDeviceViewModel arrives as a JSON string in the intent extra "ViewModel", which
 * StartActivity writes and OnCreate reads back. The choice is stored in its
 * Registration.GenderType and handed to the next step. Click handlers exist only between OnResume
 * and OnPause. While GenderType is still Off, both gender icons pulse once from white to the
 * primary chart colour and back, and Reload then repaints them to match the stored choice.
 */
using System;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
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
    public class NewDeviceGenderSelectionActivity : BaseActivity, ValueAnimator.IAnimatorUpdateListener
    {
        #region Members
        /// <summary>
        /// Deserialized copy of the flow state; changes made here reach later steps only because
        /// this object is passed on to NavigationService.
        /// </summary>
        NewDeviceViewModel _ViewModel;

        TextView _TitleTextView;
        FixedMaterialButton _WomanButton;
        FixedMaterialButton _ManButton;
        ImageView _WomanImageView;
        ImageView _ManImageView;
        FixedMaterialButton _NextButton;
        FixedMaterialButton _QuestionButton;

        /// <summary>
        /// Colour pulse; StartAnimation builds a new instance on each call.
        /// </summary>
        ValueAnimator _Animator;
        #endregion //Members

        /// <summary>
        /// Serializes the view model so it can cross the activity boundary.
        /// NullValueHandling.Ignore leaves null properties out of the JSON, while
        /// DefaultValueHandling.Include still writes properties that hold their default value. The
        /// new screen is started from whatever activity is current.
        /// </summary>
        public static void StartActivity(NewDeviceViewModel viewModel)
        {
            var wIntent = new Intent(Application.Context, typeof(NewDeviceGenderSelectionActivity));
            wIntent.PutExtra("ViewModel", JsonConvert.SerializeObject(viewModel, Formatting.None, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Include }));
            CrossCurrentActivity.Current.Activity.StartActivity(wIntent);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme,
                ContentViewId = Resource.Layout.activity_newdevice_gender,
                ActivityTitle = "",
                HideActionBar = true,
                HideBackButton = false
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Reads back the JSON written by StartActivity, so the activity must be started with
            // that extra present.
            _ViewModel = JsonConvert.DeserializeObject<NewDeviceViewModel>(Intent.GetStringExtra("ViewModel"));

            _TitleTextView = FindViewById<TextView>(Resource.Id.textview_activity_title);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("registration_gender_title");

            _WomanButton = FindViewById<FixedMaterialButton>(Resource.Id.woman_button);
            Style.StyleButton_Invert(_WomanButton, 0, 16);
            _ManButton = FindViewById<FixedMaterialButton>(Resource.Id.man_button);
            Style.StyleButton_Invert(_ManButton, 0, 16);

            _ManImageView = FindViewById<ImageView>(Resource.Id.man_button_image);
            _WomanImageView = FindViewById<ImageView>(Resource.Id.woman_button_image);

            _NextButton = FindViewById<FixedMaterialButton>(Resource.Id.next_button);
            // The height is not known until the button has been laid out, so styling is posted to
            // run afterwards; a 48 px tall button gets a 24 px corner radius, giving fully rounded
            // ends.
            _NextButton.Post(() =>
            {
                Style.StyleButton_Gradient(_NextButton, _NextButton.Height / 2);
            });
            _NextButton.Text = Loc.GetString("misc_next");

            _QuestionButton = FindViewById<FixedMaterialButton>(Resource.Id.question_button);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Handlers are attached here and removed in OnPause, so each resume adds exactly one
            // subscription per button.
            _WomanButton.Click += _WomanButton_Click;
            _ManButton.Click += _ManButton_Click;
            _NextButton.Click += _NextButton_Click;
            _QuestionButton.Click += _QuestionButton_Click;

            // With no choice yet the icons pulse to draw attention; otherwise they are painted for
            // the saved choice at once.
            if(_ViewModel.Registration.GenderType == GenderType.Off)
            {
                StartAnimation();
            }
            else
            {
                Reload();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            _WomanButton.Click -= _WomanButton_Click;
            _ManButton.Click -= _ManButton_Click;
            _NextButton.Click -= _NextButton_Click;
            _QuestionButton.Click -= _QuestionButton_Click;
        }

        private void _NextButton_Click(object sender, EventArgs e)
        {
            // Without a choice the icons pulse and a negative info message appears; its button
            // still continues to weight selection, so the step can be passed without picking a
            // gender.
            if(_ViewModel.Registration.GenderType == GenderType.Off)
            {
                StartAnimation();

                base.ShowInfoMessageView(Loc.GetString("registration_gender_info_message1_title"),
                    Loc.GetString("registration_gender_info_message1_text"),
                     InfoMessageType.Negative,
                     Loc.GetString("registration_gender_info_message1_button"), () =>
                     {
                         NavigationService.Instance.ShowNewDeviceWeightSelection(_ViewModel);
                     }, null);
            }
            else
            {
                NavigationService.Instance.ShowNewDeviceWeightSelection(_ViewModel);
            }
        }

        private void _ManButton_Click(object sender, EventArgs e)
        {
            // The model is set first because Reload derives the icon colours only from GenderType.
            _ViewModel.Registration.GenderType = GenderType.Male;

            Reload();
        }

        private void _WomanButton_Click(object sender, EventArgs e)
        {
            _ViewModel.Registration.GenderType = GenderType.Female;

            Reload();
        }

        /// <summary>
        /// Shows an info message with an empty button label and no actions.
        /// </summary>
        private void _QuestionButton_Click(object sender, EventArgs e)
        {
            base.ShowInfoMessageView(Loc.GetString("registration_gender_info_message2_title"),
                Loc.GetString("registration_gender_info_message2_text"),
                InfoMessageType.Positive, "", null, null);
        }

        public void Reload()
        {
            // A chosen gender tints exactly one icon with the primary colour, and Off leaves both
            // white; any other GenderType value leaves the current tints unchanged.
            switch(_ViewModel.Registration.GenderType)
            {
                case GenderType.Off:
                    _ManImageView.SetColorFilter(Color.White);
                    _WomanImageView.SetColorFilter(Color.White);
                    break;
                case GenderType.Male:
                    _ManImageView.SetColorFilter(Style.COLOR_CHART_PRIMARY);
                    _WomanImageView.SetColorFilter(Color.White);
                    break;
                case GenderType.Female:
                    _ManImageView.SetColorFilter(Color.White);
                    _WomanImageView.SetColorFilter(Style.COLOR_CHART_PRIMARY);
                    break;
            }
        }

        #region Animation
        private void StartAnimation()
        {
            // OfArgb blends the packed ARGB ints channel by channel. With Reverse and one repeat,
            // it runs white to primary in 500 ms and back in another 500 ms, about one second in
            // all.
            _Animator = ValueAnimator.OfArgb(Color.White, Style.COLOR_CHART_PRIMARY);
            _Animator.AddUpdateListener(this);
            _Animator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
            _Animator.RepeatCount = 1;
            _Animator.AnimationEnd += _Animator_AnimationEnd;
            _Animator.SetDuration(500);
            _Animator.SetInterpolator(new DecelerateInterpolator());
            _Animator.Start();
        }

        /// <summary>
        /// Unsubscribes itself so this instance fires only once, then restores the tints from the
        /// model, which matters if a gender button was tapped during the pulse.
        /// </summary>
        private void _Animator_AnimationEnd(object sender, EventArgs e)
        {
            _Animator.AnimationEnd -= _Animator_AnimationEnd;

            Reload();
        }

        public void OnAnimationUpdate(ValueAnimator animation)
        {
            // OfArgb yields a boxed int, so the cast is to int and it is wrapped back into a
            // Color; both icons get the same tint on each frame.
            int animatedValue = (int)animation.AnimatedValue;

            _WomanImageView.SetColorFilter(new Color(animatedValue));
            _ManImageView.SetColorFilter(new Color(animatedValue));
        }
        #endregion
    }
}
