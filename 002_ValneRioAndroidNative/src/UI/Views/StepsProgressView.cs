/*
 * Combines a ProgressView with primary and secondary labels, a three-dot indicator and a sync
 * icon. Reload shows the labels and animates the arc to a value within the given range. ShowSync
 * hides the labels and starts an endlessly reversing ValueAnimator whose frames slide
 * ProgressView's fill start around the arc while a short fill grows and shrinks. HideSync and
 * ShowSyncHelp stop that animator; HideSync restores the secondary text, while ShowSyncHelp
 * replaces it with a help message.
 */
using System;

using Android.Content;
using Android.Views;
using Android.Graphics;

using Android.Animation;
using Android.Util;
using Android.Views.Animations;
using Android.Widget;

using Loc = ValneRio.AndroidNative.Utils.Loc;

namespace ValneRio.AndroidNative.UI.Views
{
    public enum StepsProgressViewStyle
    {
        Large,
        Small
    }

    public class StepsProgressView : LinearLayout, ValueAnimator.IAnimatorUpdateListener
    {
        private ProgressView _ProgressView;

        private TextView _PrimaryTextView;
        private TextView _SecondaryTextView;
        private ThreeDotsProgressView _ThreeDotsProgressView;

        private ValueAnimator _Animator;

        private ImageView _SyncImageView;

        /// <summary>
        /// Set from the layout attribute in Initialize and later through ViewStyle. Only Large
        /// changes the text sizes.
        /// </summary>
        private StepsProgressViewStyle _Style = StepsProgressViewStyle.Large;

        /// <summary>
        /// Secondary text from the last Reload, put back by ShowSync and HideSync after
        /// ShowSyncHelp overwrote the label. It is null before the first Reload.
        /// </summary>
        private string _OriginalTextValue;

        public StepsProgressView(Context context) : base(context)
        {
            Initialize(null, 0);
        }

        public StepsProgressView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs, 0);
        }

        public StepsProgressView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs, defStyle);
        }

        public StepsProgressViewStyle ViewStyle
        {
            get
            {
                return _Style;
            }
            set
            {
                _Style = value;
                SetStyle();
            }
        }

        private void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            Inflate(Context, Resource.Layout.StepsProgressView, this);

            var ta = Context.ObtainStyledAttributes(attributeSet, Resource.Styleable.StepsProgressView, defStyle, 0);
            // Attribute index 0 is read as an integer and cast to the enum, so 0 means Large and 1
            // means Small. A missing attribute gives Large.
            StepsProgressViewStyle progressStyle = (StepsProgressViewStyle)ta.GetInteger(0, 0);
            ta.Recycle();

            _Style = progressStyle;

            _ProgressView = FindViewById<ProgressView>(Resource.Id.ProgressView);

            _PrimaryTextView = FindViewById<TextView>(Resource.Id.PrimaryTextView);
            _SecondaryTextView = FindViewById<TextView>(Resource.Id.SecondaryTextView);
            _ThreeDotsProgressView = FindViewById<ThreeDotsProgressView>(Resource.Id.ThreeDotsProgressView);

            _SyncImageView = FindViewById<ImageView>(Resource.Id.SyncImageView);
            _SyncImageView.Visibility = ViewStates.Gone;

            SetStyle();
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        public void ShowSyncHelp()
        {
            // The sync animator is stopped first so its frames cannot overwrite the empty arc set
            // below.
            EndAnimation();
            _ThreeDotsProgressView.End();
            _SecondaryTextView.Text = Loc.GetString("dashboard_sync_help");
            _SyncImageView.Visibility = ViewStates.Visible;
            _SecondaryTextView.Visibility = ViewStates.Visible;
            _PrimaryTextView.Visibility = ViewStates.Gone;
            _ThreeDotsProgressView.Visibility = ViewStates.Gone;
            _ProgressView.MinValue = 0;
            _ProgressView.MaxValue = 100;
            // Jumps without animation to 0 on a 0–100 range, leaving the arc empty.
            _ProgressView.SetCircularValue(0, false);
        }

        public void ShowSync()
        {
            _SecondaryTextView.Text = _OriginalTextValue;
            _SyncImageView.Visibility = ViewStates.Gone;
            _PrimaryTextView.Visibility = ViewStates.Gone;
            _SecondaryTextView.Visibility = ViewStates.Gone;
            _ThreeDotsProgressView.Visibility = ViewStates.Visible;
            _ThreeDotsProgressView.Start(10, 10, 20, 500);
            _ProgressView.MinValue = 0;
            _ProgressView.MaxValue = 100;
            // This starts ProgressView's own animation toward 10. The non-animated
            // SetCircularValue in each sync frame ends that animator, so the sync frames take over
            // once they arrive.
            _ProgressView.SetCircularValue(10, true);
            StartAnimation(1500);
        }

        public void HideSync()
        {
            _SecondaryTextView.Text = _OriginalTextValue;
            _SyncImageView.Visibility = ViewStates.Gone;
            _PrimaryTextView.Visibility = ViewStates.Visible;
            _SecondaryTextView.Visibility = ViewStates.Visible;
            _ThreeDotsProgressView.Visibility = ViewStates.Gone;
            _ThreeDotsProgressView.End();
            _ProgressView.MinValue = 0;
            _ProgressView.MaxValue = 100;

            // The arc keeps the last value a sync frame set until the next Reload.
            EndAnimation();
        }

        /// <summary>
        /// Stores the secondary text for the sync states, stops any sync animation (which also
        /// resets the fill start angle) and animates the arc from 0 to value within
        /// minValue..maxValue.
        /// </summary>
        public void Reload(string primaryText, string secondaryText, double minValue, double maxValue, double value)
        {
            _OriginalTextValue = secondaryText;

            EndAnimation();

            _PrimaryTextView.Visibility = ViewStates.Visible;
            _SecondaryTextView.Visibility = ViewStates.Visible;
            _ThreeDotsProgressView.Visibility = ViewStates.Gone;
            _ThreeDotsProgressView.End();
            _PrimaryTextView.Text = primaryText;
            _SecondaryTextView.Text = secondaryText;
            var color = Style.COLOR_TEXT_BLUE;
            _SecondaryTextView.SetTextColor(color);

            _ProgressView.MinValue = minValue;
            _ProgressView.MaxValue = maxValue;

            _ProgressView.SetCircularValue(value, true);
        }

        private void SetStyle()
        {
            Style.StyleLabel_ChartTextPrimary(_PrimaryTextView);
            Style.StyleLabel_ChartTextSecondary(_SecondaryTextView);

            switch (_Style)
            {
                case StepsProgressViewStyle.Large:
                    {
                        var scaledDensity = (double)Resources.DisplayMetrics.HeightPixels / Resources.DisplayMetrics.Density;
                        int dpSize = 14;
                        int dpSize2 = 12;

                        // Above 800 dp of screen height the text sizes scale with the height. For
                        // example, 960 dp gives (int)(1.2 × 22) = 26 sp and (int)(1.2 × 16) = 19
                        // sp; otherwise the sizes are 14 and 12 sp.
                        if (scaledDensity > 800)
                        {
                            dpSize = (int)(scaledDensity / 800 * 22);
                            dpSize2 = (int)(scaledDensity / 800 * 16);
                        }

                        _PrimaryTextView.SetTextSize(ComplexUnitType.Sp, dpSize);
                        _SecondaryTextView.SetTextSize(ComplexUnitType.Sp, dpSize2);
                    }
                    break;
            }
        }

        /// <summary>
        /// Resets the fill start to -10, the initial _StartAngle1. All listeners are removed before
        /// End, so neither OnAnimationUpdate nor _Animator_AnimationEnd runs for the final frame.
        /// With no animator, only the angle is reset.
        /// </summary>
        public void EndAnimation()
        {
            _ProgressView._ProgressStartAngle1 = -10;

            if (_Animator != null)
            {
                _Animator.RemoveAllListeners();
                _Animator.RemoveAllUpdateListeners();
                _Animator.End();
            }
        }

        private void StartAnimation(long animationDuration)
        {
            EndAnimation();
            _Animator = ValueAnimator.OfFloat(new float[] { 0, 100 });
            _Animator.AddUpdateListener(this);
            _Animator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
            _Animator.RepeatCount = ValueAnimator.Infinite;
            // Removing the handler before adding it keeps it attached exactly once.
            _Animator.AnimationEnd -= _Animator_AnimationEnd;
            _Animator.AnimationEnd += _Animator_AnimationEnd;
            _Animator.SetDuration(animationDuration);
            _Animator.SetInterpolator(new AccelerateDecelerateInterpolator());
            _Animator.Start();
        }

        private void _Animator_AnimationEnd(object sender, EventArgs e)
        {
            _Animator.AnimationEnd -= _Animator_AnimationEnd;

            // Puts the fill start back at _StartAngle1 and repaints both canvases.
            _ProgressView._ProgressStartAngle1 = _ProgressView._StartAngle1;
            _ProgressView.InvalidateProgressCanvasViews();
        }

        public void OnAnimationUpdate(ValueAnimator animation)
        {
            var value = (float)animation.AnimatedValue;

            // The value runs 0→100→0 over and over. The fill start moves linearly from
            // _StartAngle1 by up to _SweepAngle1 - 30 degrees: at 100 it is -10 + (-275) = -285.
            _ProgressView._ProgressStartAngle1 = _ProgressView._StartAngle1 + (_ProgressView._SweepAngle1 - 30f) * (value / 100f);

            double newValue = 0;
            double cycleValue = 30;

            // The fill length follows a triangle that peaks at 15 when the value is 50. For
            // example, 25 gives 7.5, 60 gives 12, and 100 gives 0, which the floor below lifts to
            // 1.
            if (value < 50)
            {
                newValue = cycleValue * (value / 100f);
            }
            else
            {
                newValue = cycleValue * ((100 - value) / 100f);
            }

            if (newValue < 1)
            {
                newValue = 1;
            }

            // Applied without animation. On ShowSync's 0–100 range, 7.5 becomes a fill of 0.075 ×
            // -265 ≈ -19.9 degrees.
            _ProgressView.SetCircularValue(newValue, false);
        }
    }
}
