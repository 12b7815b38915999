/*
 * Shows three small round dots that bob up and down until stopped. Start sizes and spaces the
 * dots, gives them one shared rounded background and starts a ValueAnimator that runs from 0 to
 * 100 and back without end. On every frame, OnAnimationUpdate turns that value into vertical
 * offsets: the outer dots move together and the middle dot moves the other way. End stops the
 * animator.
 */
using Android.Animation;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using ValneRio.AndroidNative.Utils;
using System;

namespace ValneRio.AndroidNative.UI.Views
{
    public class ThreeDotsProgressView : FrameLayout, ValueAnimator.IAnimatorUpdateListener
    {
        private View _Dot1View;
        private View _Dot2View;
        private View _Dot3View;

        private ValueAnimator _Animator;
        /// <summary>
        /// Peak offset saved by Start for OnAnimationUpdate; it is applied directly as a
        /// TranslationY value, without the dp conversion the sizes get.
        /// </summary>
        private int _AnimationHeight;

        public ThreeDotsProgressView(Context context) : base(context) { Initialize(null, 0); }

        public ThreeDotsProgressView(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(attrs, 0); }

        public ThreeDotsProgressView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(attrs, defStyle); }

        private void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            Inflate(Context, Resource.Layout.view_three_dots_progress, this);

            _Dot1View = FindViewById<View>(Resource.Id.view_dot_1);
            _Dot2View = FindViewById<View>(Resource.Id.view_dot_2);
            _Dot3View = FindViewById<View>(Resource.Id.view_dot_3);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        /// <summary>
        /// Call only after construction; OnAnimationUpdate runs only while the animator started
        /// here is running.
        /// </summary>
        public void Start(int dotSize = 10, int dotSpacing = 10, int animationHeight = 20, long animationDuration = 500)
        {
            _AnimationHeight = animationHeight;

            // Dot size config
            LinearLayout.LayoutParams dotLayoutParams = new LinearLayout.LayoutParams(dotSize.dpToPx(), dotSize.dpToPx());
            _Dot1View.LayoutParameters = dotLayoutParams;

            dotLayoutParams = new LinearLayout.LayoutParams(dotSize.dpToPx(), dotSize.dpToPx());
            // Only the middle dot gets margins, so each gap between neighbouring dots is
            // dotSpacing.
            dotLayoutParams.LeftMargin = dotSpacing.dpToPx();
            dotLayoutParams.RightMargin = dotSpacing.dpToPx();
            _Dot2View.LayoutParameters = dotLayoutParams;

            dotLayoutParams = new LinearLayout.LayoutParams(dotSize.dpToPx(), dotSize.dpToPx());
            _Dot3View.LayoutParameters = dotLayoutParams;

            // Dot color config
            Android.Graphics.Drawables.GradientDrawable background = new Android.Graphics.Drawables.GradientDrawable();
            background.SetColor((int)"#91a1b0ff".ToColorFromHEX());
            // A radius of half the side length turns each square dot into a circle, e.g. a 10 dp
            // dot gets a radius of half its pixel size.
            background.SetCornerRadius(dotSize.dpToPx() / 2);
            _Dot1View.Background = background;

            _Dot2View.Background = background;

            _Dot3View.Background = background;

            // Animate
            StartAnimation(animationDuration);
        }

        public void End()
        {
            if (_Animator != null)
                _Animator.End();
        }

        private void StartAnimation(long animationDuration)
        {
            End();
            _Animator = ValueAnimator.OfFloat(new float[] { 0, 100 });
            _Animator.AddUpdateListener(this);
            // Reverse repeat makes each leg, 0 to 100 or 100 to 0, last animationDuration, so a
            // full up-and-down cycle takes twice that.
            _Animator.RepeatMode = ValueAnimatorRepeatMode.Reverse;
            _Animator.RepeatCount = ValueAnimator.Infinite;

            // Removing before adding keeps at most one copy of the handler on this animator.
            _Animator.AnimationEnd -= _Animator_AnimationEnd;
            _Animator.AnimationEnd += _Animator_AnimationEnd;

            _Animator.SetDuration(animationDuration);
            _Animator.SetInterpolator(new AccelerateDecelerateInterpolator());
            _Animator.Start();
        }

        private void _Animator_AnimationEnd(object sender, EventArgs e)
        {
            _Animator.AnimationEnd -= _Animator_AnimationEnd;
        }

        /// <summary>
        /// The value runs from 0 to 100 and is scaled to the height; at 25 with a height of 20, the
        /// outer dots sit at 5 and the middle dot sits at 15, so their offsets always add up to the
        /// height.
        /// </summary>
        public void OnAnimationUpdate(ValueAnimator animation)
        {
            float animationValue = (float)animation.AnimatedValue;

            _Dot1View.TranslationY = _AnimationHeight * (animationValue / 100);
            _Dot2View.TranslationY = _AnimationHeight - _AnimationHeight * (animationValue / 100);
            _Dot3View.TranslationY = _AnimationHeight * (animationValue / 100);
        }
    }
}
