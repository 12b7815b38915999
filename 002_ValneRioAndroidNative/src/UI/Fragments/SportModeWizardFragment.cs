/*
 * Plays the instructions for one step of a sport mode wizard, chosen by Item.SportModeWizardType,
 * by showing and hiding layered crown images and animating watch hands. Play resets the views
 * through Stop and Reload, then starts the first sub-step for that type. Each sub-step builds a
 * new ValueAnimator in _Animator; its frames reach OnAnimationUpdate, and its end event moves the
 * sub-step enum forward and starts the next animator until End, where nothing more runs. Hand
 * movements use separate RotateAnimations whose end events meet through two flags before an
 * optional callback fires. Play and Reload do nothing until OnViewCreated has bound the views.
 */
using System;
using ValneRio.AndroidNative.Helpers;
using ValneRio.Core.NetStandard.Models;


using Android.Animation;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace ValneRio.AndroidNative.UI.Fragments
{
    /// <summary>
    /// The fragment implements IAnimatorUpdateListener so every animator can register it with
    /// AddUpdateListener(this) and deliver its frames to OnAnimationUpdate.
    /// </summary>
    public class SportModeWizardFragment : AndroidX.Fragment.App.Fragment, ValueAnimator.IAnimatorUpdateListener
    {
        /// <summary>
        /// Step1 sub-steps are advanced in declaration order by Step1Animation_Next; End has no
        /// animator, so the chain stops there.
        /// </summary>
        private enum Step1AnimationSteps
        {
            PushTheCrown, 
            BlinkBlue, 
            DoubleTap, 
            End
        }
        /// <summary>
        /// In Step2, BlinkBlue pulses the red crown image, RotateHour_360 turns the hour hand a
        /// full circle, and PlayStopwatch passes straight on to End.
        /// </summary>
        private enum Step2AnimationSteps
        {

            BlinkBlue,
            RotateHour_360,
            PlayStopwatch,
            End
        }
        /// <summary>
        /// Step4 has a single animated sub-step followed by End.
        /// </summary>
        private enum Step4AnimationSteps
        {

            TrippleTap,
            End
        }

        private System.Timers.Timer _Timer = new System.Timers.Timer();

        private Action<SportModeWizardItem> _ActionSelected;
        /// <summary>
        /// Supplies the texts, the tab bar flag and the wizard type; while it is null, Reload and
        /// Play return without doing anything.
        /// </summary>
        public SportModeWizardItem Item;

        private TextView _TitleTextView ;
        private TextView _DescriptionTextView;
        private ImageView _TabBarImageView;
        private ImageView _DoubleTapTheCrownImageView;
        private ImageView _DoubleTapTheCrownArrowImageView;
        private ImageView _DoubleTapTheCrownEmptyImageView;
        private ImageView _DoubleTapTheCrownBlueImageView;
        private ImageView _DoubleTapTheCrownRedImageView;
        private ImageView _CloseImageView;
        private ImageView _SportModePhoneImageView;

        /// <summary>
        /// Holds the animator of the current sub-step; each Start replaces it, so Stop and the end
        /// handler only act on the latest one.
        /// </summary>
        private ValueAnimator _Animator;

        private FrameLayout _AnimatedHandsFrameLayout;
        private ImageView _HoursHandImage;
        private ImageView _MinutesHandImage;
        private ImageView _ActivityImage;
        private RotateAnimation _RotateHour;
        private RotateAnimation _RotateMinute;
        /// <summary>
        /// The last target angle of each hand, in degrees; the next RotateAnimation starts from it,
        /// so consecutive calls continue from where the previous one left the hand.
        /// </summary>
        private float _RotateHourAngle;
        private float _RotateMinuteAngle;

        private Step1AnimationSteps _CurrentStep1AnimationStep;
        private Step2AnimationSteps _CurrentStep2AnimationStep;
        private int _MinuteHand;

        private Step4AnimationSteps _CurrentStep4AnimationStep;

        /// <summary>
        /// Each hand's end handler sets its own flag and fires _HandsAnimationFinished only if the
        /// other flag is already set, so the callback runs once both hands have stopped.
        /// </summary>
        private bool _MinuteAnimationFinished;
        private bool _HourAnimationFinished;
        private Action _HandsAnimationFinished;

        /// <summary>
        /// Leaves Item null, so Reload and Play do nothing until the public Item field is assigned.
        /// </summary>
        public SportModeWizardFragment()
        {

        }
        public SportModeWizardFragment(SportModeWizardItem item, Action<SportModeWizardItem> selected)
        {
            Item = item;
            _ActionSelected = selected;
        }
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            view.SetBackgroundColor(Style.COLOR_PAGE_BACKGROUND);

            _TitleTextView = view.FindViewById<TextView>(Resource.Id.View_Fragment_SportModeWizard_TitleTextView);
            Style.StyleLabel_PageTitle(_TitleTextView);
            // This fixed title stays until Reload replaces it with Item.TopTitle.
            _TitleTextView.Text = "To start a sport session";
            _DescriptionTextView = view.FindViewById<TextView>(Resource.Id.View_Fragment_SportModeWizard_DescriptionTextView);
            // The description uses the same page title style as the title.
            Style.StyleLabel_PageTitle(_DescriptionTextView);

            _TabBarImageView = view.FindViewById<ImageView>(Resource.Id.View_Fragment_SportModeWizard_TabBarImageView);
            _DoubleTapTheCrownImageView = view.FindViewById<ImageView>(Resource.Id.View_Fragment_SportModeWizard_DoubleTapTheCrownImageView);
            _DoubleTapTheCrownArrowImageView = view.FindViewById<ImageView>(Resource.Id.View_Fragment_SportModeWizard_DoubleTapTheCrownArrowImageView);
            _DoubleTapTheCrownEmptyImageView = view.FindViewById<ImageView>(Resource.Id.View_Fragment_SportModeWizard_DoubleTapTheCrownEmptyImageView);
            _DoubleTapTheCrownBlueImageView = view.FindViewById<ImageView>(Resource.Id.View_Fragment_SportModeWizard_DoubleTapTheCrownBlueImageView);
            _DoubleTapTheCrownRedImageView = view.FindViewById<ImageView>(Resource.Id.View_Fragment_SportModeWizard_DoubleTapTheCrownRedImageView);
            _SportModePhoneImageView = view.FindViewById<ImageView>(Resource.Id.View_Fragment_SportModeWizard_SportModePhoneImageView);

            _CloseImageView = view.FindViewById<ImageView>(Resource.Id.View_Fragment_SportModeWizard_Close_ImageView);

            _AnimatedHandsFrameLayout = view.FindViewById<FrameLayout>(Resource.Id.View_Fragment_SportModeWizard_AnimatedHandsFrameLayout);
            _MinutesHandImage = view.FindViewById<ImageView>(Resource.Id.View_Fragment_SportModeWizard_timeMinuteHand);
            _HoursHandImage = view.FindViewById<ImageView>(Resource.Id.View_Fragment_SportModeWizard_timeHourhand);
            _ActivityImage = view.FindViewById<ImageView>(Resource.Id.View_Fragment_SportModeWizard_Activity);

            // Puts the activity image and both hands into the starting pose with 1 ms animations,
            // before any step plays.
            AnimateBasePosition();
        }

        public override void OnPause()
        {
            base.OnPause();

            // The close handler is attached only while the fragment is resumed; removing it here
            // keeps a single subscription across pause and resume cycles.
            _CloseImageView.Click -= _CloseImageView_Click;
        }
        public override void OnResume()
        {
            base.OnResume();

            _CloseImageView.Click += _CloseImageView_Click;
        }

        private void CardView_Click(object sender, EventArgs e)
        {
            _ActionSelected?.Invoke(Item);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return inflater.Inflate(Resource.Layout.View_Fragment_SportModeWizard, container, attachToRoot: false);
        }

        /// <summary>
        /// Ends the wizard by finishing the activity held in
        /// MainApplication.Instance.CurrentActivity.
        /// </summary>
        private void _CloseImageView_Click(object sender, EventArgs e)
        {
            (MainApplication.Instance.CurrentActivity as Activity).Finish();
        }

        public void Reload()
        {
            // A null title means OnViewCreated has not run yet, so there are no views to update;
            // a null item means the fragment was recreated without one.
            if (_TitleTextView == null || Item == null)
            {
                return;
            }

            _TitleTextView.Text = Item.TopTitle;
            // A null or empty bottom title sets the description to Gone, so it takes no space in
            // the layout.
            if (!String.IsNullOrEmpty(Item.BottomTitle))
            {
                _DescriptionTextView.Text = Item.BottomTitle;
                _DescriptionTextView.Visibility = ViewStates.Visible;
            }
            else
            {
                _DescriptionTextView.Visibility = ViewStates.Gone;
            }

            // ShowTabBar sets the tab bar image to Visible, otherwise Gone.
            if (Item.ShowTabBar)
            {
                _TabBarImageView.Visibility = ViewStates.Visible;
            }
            else
            {
                _TabBarImageView.Visibility = ViewStates.Gone;
            }

            // Hides every step-specific layer so each step starts from a blank state; the empty
            // crown image is left alone because Play shows it.
            _DoubleTapTheCrownArrowImageView.Visibility = ViewStates.Gone;
            _DoubleTapTheCrownBlueImageView.Visibility = ViewStates.Gone;
            _DoubleTapTheCrownRedImageView.Visibility = ViewStates.Gone;
            _DoubleTapTheCrownImageView.Visibility = ViewStates.Gone;
            _AnimatedHandsFrameLayout.Visibility = ViewStates.Gone;
            _SportModePhoneImageView.Visibility = ViewStates.Gone;
            _CloseImageView.Visibility = ViewStates.Gone;

        }

        public void Play()
        {
            if (_TitleTextView == null || Item == null)
            {
                return;
            }

            // Stopping first keeps an animator from an earlier run from firing its end handler and
            // advancing the sub-step state of the new run.
            Stop();

            Reload();

            // The empty crown is the base layer for Step1 and Step4; Step2 hides it again below.
            _DoubleTapTheCrownEmptyImageView.Visibility = ViewStates.Visible;

            _AnimatedHandsFrameLayout.Visibility = ViewStates.Gone;


            _SportModePhoneImageView.Visibility = ViewStates.Gone;
            _CloseImageView.Visibility = ViewStates.Gone;
            switch (Item.SportModeWizardType)
            {
                // Any other wizard type shows only the texts, the tab bar and the empty crown,
                // with no animation.
                default:

                    break;

                case SportModeWizardType.Step1:
                    {
                        // The sub-step is reset before starting, because the field keeps its End
                        // value from a previous run.
                        _CurrentStep1AnimationStep = Step1AnimationSteps.PushTheCrown;
                        Step1Animation_Start();
                    }
                    break;

                case SportModeWizardType.Step2:
                    {
                        _DoubleTapTheCrownEmptyImageView.Visibility = ViewStates.Gone;
                        _AnimatedHandsFrameLayout.Visibility = ViewStates.Visible;

                        _CurrentStep2AnimationStep = Step2AnimationSteps.BlinkBlue;
                        var now = DateTime.Now;
                        // Snaps both hands to the current time with zero duration. For example,
                        // 15:40 gives an hour hand at 90° and a minute hand at 240°, so the later
                        // full turn starts from the real hour.
                        AnimateHandsTo(now.Hour, now.Minute, duration: 0);
                        Step2Animation_Start();
                    }
                    break;

                case SportModeWizardType.Step4:
                    {
                        _CurrentStep4AnimationStep = Step4AnimationSteps.TrippleTap;
                        Step4Animation_Start();
                    }
                    break;

                case SportModeWizardType.Step5:
                    {
                        // Step5 and Step6 have no animation; each only shows its own image.
                        _SportModePhoneImageView.Visibility = ViewStates.Visible;
                    }
                    break;
                case SportModeWizardType.Step6:
                    {
                        _CloseImageView.Visibility = ViewStates.Visible;
                    }
                    break;

            }
        }
        public void Stop()
        {
            // The end handler is removed before cancelling, so the step does not move on and no
            // next animator is started.
            if (_Animator != null)
            {
                _Animator.AnimationEnd -= _Animator_AnimationEnd;
                _Animator.Cancel();
            }

            _Timer?.Stop();
        }

        private void _Animator_AnimationEnd(object sender, EventArgs e)
        {
            // The handler is removed before Next is called, because Next puts a new animator in
            // _Animator. Removing it afterwards would detach the handler from the new animator and
            // stop the chain.
            _Animator.AnimationEnd -= _Animator_AnimationEnd;

            switch (Item.SportModeWizardType)
            {
                default:
                    break;

                case SportModeWizardType.Step1:
                    {
                        Step1Animation_Next();
                    }
                    break;
                case SportModeWizardType.Step2:
                    {
                        // The red pulse ends at full opacity after its three passes, so it is
                        // cleared here before the hand rotation begins.
                        _DoubleTapTheCrownRedImageView.Alpha = 0f;

                        Step2Animation_Next();
                    }
                    break;
                case SportModeWizardType.Step4:
                    {
                        Step4Animation_Next();
                    }
                    break;
            }
        }
        public void OnAnimationUpdate(ValueAnimator animation)
        {
            // Every animator is built with OfFloat, so the boxed value is a float between 0 and
            // 100 (running from 100 down to 0 for PushTheCrown).
            var value = (float)(animation.AnimatedValue);

            switch(Item.SportModeWizardType)
            {
                default:
                    break;

                case SportModeWizardType.Step1:
                    {
                        Step1Animation_Update(value);
                    }
                    break;
                case SportModeWizardType.Step2:
                    {
                        Step2Animation_Update(value);
                    }
                    break;
                case SportModeWizardType.Step4:
                    {
                        Step4Animation_Update(value);
                    }
                    break;
            }
        }

        private void Step1Animation_Start()
        {
            switch (_CurrentStep1AnimationStep)
            {
                default:
                    {

                    }
                    break;

                case Step1AnimationSteps.PushTheCrown:
                    {
                        // Runs once from 100 to 0 over 500 ms after a 1 s delay, so the arrow
                        // slides from 33.3 px back to its place (value / 3 in
                        // Step1Animation_Update).
                        _Animator = ValueAnimator.OfFloat(100, 0f);
                        _Animator.AddUpdateListener(this);
                        _Animator.RepeatCount = 0;
                        _Animator.AnimationEnd += _Animator_AnimationEnd;
                        _Animator.SetDuration(500);
                        _Animator.SetInterpolator(new DecelerateInterpolator());
                        _Animator.StartDelay = 1000;
                        _Animator.Start();
                    }
                    break;
                case Step1AnimationSteps.BlinkBlue:
                    {
                        // With Reverse and RepeatCount 1 there are two 500 ms passes, 0→100→0, so
                        // the blue image fades in and out and ends at alpha 0. The end event fires
                        // once, after both passes.
                        _Animator = ValueAnimator.OfFloat(0, 100f);
                        _Animator.AddUpdateListener(this);
                        _Animator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
                        _Animator.RepeatCount = 1;
                        _Animator.AnimationEnd += _Animator_AnimationEnd;
                        _Animator.SetDuration(500);
                        _Animator.SetInterpolator(new DecelerateInterpolator());
                        _Animator.StartDelay = 2000;
                        _Animator.Start();
                    }
                    break;
                case Step1AnimationSteps.DoubleTap:
                    {
                        _Animator = ValueAnimator.OfFloat(0, 100f);
                        _Animator.AddUpdateListener(this);
                        _Animator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
                        // RepeatCount 3 with Reverse gives four passes, 0→100→0→100→0, moving the
                        // arrow out and back twice over 2 s.
                        _Animator.RepeatCount = 3;
                        _Animator.AnimationEnd += _Animator_AnimationEnd;
                        _Animator.SetDuration(500);
                        _Animator.SetInterpolator(new DecelerateInterpolator());
                        _Animator.StartDelay = 1000;
                        _Animator.Start();
                    }
                    break;

            }
        }
        /// <summary>
        /// Advances one sub-step and starts it; from DoubleTap it reaches End, where Start builds
        /// no animator, so the sequence finishes.
        /// </summary>
        private void Step1Animation_Next()
        {
            switch (_CurrentStep1AnimationStep)
            {
                case Step1AnimationSteps.PushTheCrown:
                    _CurrentStep1AnimationStep = Step1AnimationSteps.BlinkBlue;
                    break;
                case Step1AnimationSteps.BlinkBlue:
                    _CurrentStep1AnimationStep = Step1AnimationSteps.DoubleTap;
                    break;
                case Step1AnimationSteps.DoubleTap:
                    _CurrentStep1AnimationStep = Step1AnimationSteps.End;
                    break;
            }

            Step1Animation_Start();
        }

        private void Step1Animation_Update( float value )
        {
            switch (_CurrentStep1AnimationStep)
            {
                default:
                    {

                    }
                    break;

                case Step1AnimationSteps.PushTheCrown:
                    {
                        // Arrow and crown are made visible on each frame because the BlinkBlue
                        // sub-step hides them.
                        _DoubleTapTheCrownArrowImageView.Visibility = ViewStates.Visible;
                        _DoubleTapTheCrownArrowImageView.TranslationX = value / 3f;

                        _DoubleTapTheCrownImageView.Visibility = ViewStates.Visible;
                    }
                    break;
                case Step1AnimationSteps.BlinkBlue:
                    {
                        _DoubleTapTheCrownArrowImageView.Visibility = ViewStates.Gone;
                        _DoubleTapTheCrownImageView.Visibility = ViewStates.Gone;
                        _DoubleTapTheCrownBlueImageView.Visibility = ViewStates.Visible;
                        // Maps the value 0–100 to an alpha of 0.0–1.0.
                        _DoubleTapTheCrownBlueImageView.Alpha = value / 100f;
                    }
                    break;
                case Step1AnimationSteps.DoubleTap:
                    {
                        // Shows the arrow and crown again after BlinkBlue hid them; the blue image
                        // stays visible at alpha 0.
                        _DoubleTapTheCrownArrowImageView.Visibility = ViewStates.Visible;
                        _DoubleTapTheCrownArrowImageView.TranslationX = value / 3f;

                        _DoubleTapTheCrownImageView.Visibility = ViewStates.Visible;
                    }
                    break;

            }

        }

        private void Step2Animation_Start()
        {
            switch (_CurrentStep2AnimationStep)
            {
                default:
                    {

                    }
                    break;

                case Step2AnimationSteps.BlinkBlue:
                    {
                        _Animator = ValueAnimator.OfFloat(0, 100f);
                        _Animator.AddUpdateListener(this);
                        _Animator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
                        // RepeatCount 2 with Reverse gives three 1 s passes, 0→100→0→100, after a
                        // 1 s delay, ending at full value.
                        _Animator.RepeatCount = 2;
                        _Animator.AnimationEnd += _Animator_AnimationEnd;
                        _Animator.SetDuration(1000);
                        _Animator.SetInterpolator(new DecelerateInterpolator());
                        _Animator.StartDelay = 1000;
                        _Animator.Start();
                    }
                    break;

                case Step2AnimationSteps.RotateHour_360:
                    {
                        // Passing int.MinValue for minutes leaves the minute hand alone and marks
                        // it finished, so only the hour hand's end triggers the callback that
                        // moves on to PlayStopwatch. With forceForward, an hour of 3 goes from 90°
                        // to 450°, one full clockwise turn over 7 s.
                        AnimateHandsTo( DateTime.Now.Hour, int.MinValue, () => { Step2Animation_Next(); }, duration: 7000, forceForward: true ) ;

                        _MinuteHand = 0;
                    }
                    break;

                case Step2AnimationSteps.PlayStopwatch:
                    {

                        // PlayStopwatch has no animation and moves straight on to End.
                        Step2Animation_Next();
                    }
                    break;
                case Step2AnimationSteps.End:
                    {

                    }
                    break;
            }
        }
        private void Step2Animation_Next()
        {
            switch (_CurrentStep2AnimationStep)
            {
                case Step2AnimationSteps.BlinkBlue:
                    _CurrentStep2AnimationStep = Step2AnimationSteps.RotateHour_360;
                    break;
                case Step2AnimationSteps.RotateHour_360:
                    _CurrentStep2AnimationStep = Step2AnimationSteps.PlayStopwatch;
                    break;
                case Step2AnimationSteps.PlayStopwatch:
                    _CurrentStep2AnimationStep = Step2AnimationSteps.End;
                    break;
                // End stays End, and Start then does nothing.
                case Step2AnimationSteps.End:
                    break;
            }

            Step2Animation_Start();
        }

        private void Step2Animation_Update(float value)
        {
            // Only BlinkBlue drives a ValueAnimator in Step2, so this handler fades just the red
            // image; the hour turn uses a RotateAnimation instead.
            _DoubleTapTheCrownRedImageView.Visibility = ViewStates.Visible;
            _DoubleTapTheCrownRedImageView.Alpha = value / 100f;
        }

        private void Step4Animation_Start()
        {
            switch (_CurrentStep4AnimationStep)
            {
                default:
                    {

                    }
                    break;

                case Step4AnimationSteps.TrippleTap:
                    {
                        _Animator = ValueAnimator.OfFloat(0, 100f);
                        _Animator.AddUpdateListener(this);
                        _Animator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
                        // RepeatCount 6 with Reverse gives seven 500 ms passes ending at 100, so
                        // after 3.5 s the arrow stops 33.3 px out.
                        _Animator.RepeatCount = 6;
                        _Animator.AnimationEnd += _Animator_AnimationEnd;
                        _Animator.SetDuration(500);
                        _Animator.SetInterpolator(new DecelerateInterpolator());
                        _Animator.StartDelay = 1000;
                        _Animator.Start();
                    }
                    break;
            }
        }
        /// <summary>
        /// After TrippleTap the step goes to End, and Start then builds nothing.
        /// </summary>
        private void Step4Animation_Next()
        {
            switch (_CurrentStep4AnimationStep)
            {
                case Step4AnimationSteps.TrippleTap:
                    _CurrentStep4AnimationStep = Step4AnimationSteps.End;
                    break;
            }

            Step4Animation_Start();
        }

        private void Step4Animation_Update(float value)
        {
            switch (_CurrentStep4AnimationStep)
            {
                default:
                    {

                    }
                    break;

                case Step4AnimationSteps.TrippleTap:
                    {
                        _DoubleTapTheCrownArrowImageView.Visibility = ViewStates.Visible;
                        _DoubleTapTheCrownArrowImageView.TranslationX = value / 3f;

                        _DoubleTapTheCrownImageView.Visibility = ViewStates.Visible;
                    }
                    break;
            }

        }

        /// <summary>
        /// Turns a clock time into angles: 30° per hour after folding 13–23 down to 1–11, and 6°
        /// per minute. Passing int.MinValue for either value leaves that hand alone and marks it
        /// finished. For example, hours 14 and minutes 30 give 60° and 180°.
        /// </summary>
        private void AnimateHandsTo(float hours, float minutes, Action finished = null, long duration = 1200, bool forceForward = false)
        {
            // Only values above 12 are folded, so 12 stays at 360° and 0 stays at 0°.
            if (hours > 12)
            {
                hours -= 12;
            }


            var hourtTarget = 30 * hours;
            var minuteTarget = 6 * minutes;

            // Adds a full circle, so a hand already at its target angle still turns once clockwise
            // instead of staying still.
            if (forceForward)
            {
                hourtTarget = hourtTarget + 360;
                minuteTarget = minuteTarget + 360;
            }



            // Set before the rotations start; this replaces any callback of an earlier call that
            // has not fired yet.
            _HandsAnimationFinished = finished;

            if (hours != int.MinValue)
            {
                _HourAnimationFinished = false;

                // The pivot is the view's centre (0.5, 0.5 relative to itself), and FillAfter
                // keeps the hand at the end angle once the animation finishes.
                _RotateHour = new RotateAnimation(_RotateHourAngle, hourtTarget, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f)
                {
                    Duration = duration,
                    FillAfter = true,
                    RepeatCount = 0,
                };
                _RotateHour.AnimationEnd += _RotateHour_AnimationEnd;
                _HoursHandImage.StartAnimation(_RotateHour);
                // The target is recorded right away rather than at the end, so the next call
                // starts from it.
                _RotateHourAngle = hourtTarget;
            }
            else
            {
                _HourAnimationFinished = true;
            }

            if (minutes != int.MinValue)
            {
                _MinuteAnimationFinished = false;

                _RotateMinute = new RotateAnimation(_RotateMinuteAngle, minuteTarget, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f)
                {
                    Duration = duration,
                    FillAfter = true,
                    RepeatCount = 0,


                };
                _RotateMinute.AnimationEnd += _RotateMinute_AnimationEnd;
                _MinutesHandImage.StartAnimation(_RotateMinute);
                _RotateMinuteAngle = minuteTarget;
            }
            else
            {
                _MinuteAnimationFinished = true;
            }
        }

        private void _RotateMinute_AnimationEnd(object sender, Animation.AnimationEndEventArgs e)
        {
            // Detaches from the latest minute animation, sets its flag, and fires the shared
            // callback only if the hour hand is already done.
            _RotateMinute.AnimationEnd -= _RotateMinute_AnimationEnd;

            _MinuteAnimationFinished = true;

            if ( _HourAnimationFinished)
            {
                _HandsAnimationFinished?.Invoke();
            }
        }

        private void _RotateHour_AnimationEnd(object sender, Animation.AnimationEndEventArgs e)
        {
            // Mirror of the minute handler: the callback runs only if the minute hand has already
            // finished.
            _RotateHour.AnimationEnd -= _RotateHour_AnimationEnd;

            _HourAnimationFinished = true;

            if (_MinuteAnimationFinished)
            {
                _HandsAnimationFinished?.Invoke();
            }
        }
        private void AnimateHandsTo1010()
        {
            // Uses the same pose as AnimateBasePosition but over the default 1200 ms: hour at -1.8
            // × 30 = -54°, minute at 9 × 6 = 54°.
            AnimateHandsTo(-1.8f, 9f);
        }
        private void AnimateBasePosition()
        {
            // Turns the activity image to -55° almost at once with a 1 ms property animation.
            _ActivityImage.Animate().Rotation(-55).SetDuration(1).Start();

            // Clears any leftover view animations before the new rotations start.
            _HoursHandImage.ClearAnimation();
            _MinutesHandImage.ClearAnimation();
            _ActivityImage.ClearAnimation();

            // Moves the hands within 1 ms to the starting pose: hour hand at -54° and minute hand
            // at 54°, symmetric about the 12 o'clock position.
            AnimateHandsTo(-1.8f, 9f, null, 1);
        }
    }
}
