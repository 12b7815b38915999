/*
 * Turns a horizontal strip of three visible menu icons into a swipe selector that, while touched,
 * grows taller and lifts the icons onto a circular arc. The touch listener consumes every event on
 * the scroll view. A press starts the grow animation, finger travel changes SelectedIndex in
 * 100-pixel steps, and release shrinks the strip back. Selection changes go through
 * SetSelectedItem, which smooth-scrolls to the item and raises ItemSelected; the resulting scroll
 * events feed SetCirclePosition, which recomputes each icon's arc offset. The animator callback
 * blends strip height, icon offsets and background alpha by one shared fraction.
 */
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Java.Lang;
using ValneRio.AndroidNative.Utils;
using System;

namespace ValneRio.AndroidNative.UI.Views
{
    public class HorizontalCircleMenuView : LinearLayout, View.IOnTouchListener, ValueAnimator.IAnimatorUpdateListener
    {
        HorizontalScrollView _HorizontalScrollView;
        View _FirstView;
        View _LastView;

        /// <summary>
        /// Width of one menu item in pixels; scroll offsets are turned into item positions by
        /// dividing by it, and item i is centred at scroll offset i times this width.
        /// </summary>
        private int _ButtonItemWidth = Extensions.dpToPx(64);
        /// <summary>
        /// Highest selectable index; with menu_4 hidden, indices 0 to 2 cover the three visible
        /// icons.
        /// </summary>
        private int _MaxItemIndex = 2;

        /// <summary>
        /// Strip heights for the pressed and resting states; OnAnimationUpdate interpolates between
        /// them and SetCirclePosition compares the current height with the larger one.
        /// </summary>
        private float _MenuIncreasedHeight = Extensions.dpToPx(150);
        private float _MenuDecreasedHeight = Extensions.dpToPx(64);

        /// <summary>
        /// Finger offset, relative to the press point, at which the index last changed; another
        /// step needs 100 more pixels of travel from here.
        /// </summary>
        private int _LastItemChangedX = 0;
        /// <summary>
        /// Index last reported through ItemSelected; starting at -1 makes the first SetSelectedItem
        /// call always fire.
        /// </summary>
        private int _LastSelectedIndex = -1;

        GradientDrawable _MenuBackgroundDrawable;

        ImageView _Menu1ImageView;
        ImageView _Menu2ImageView;
        ImageView _Menu3ImageView;
        ImageView _Menu4ImageView;

        /// <summary>
        /// Full-size arc offsets per icon, computed by SetCirclePosition and scaled by the
        /// animation fraction in OnAnimationUpdate.
        /// </summary>
        float _Menu1TransitionY;
        float _Menu2TransitionY;
        float _Menu3TransitionY;
        float _Menu4TransitionY;

        /// <summary>
        /// Raw screen X of the finger at the last press; Move events measure travel from it.
        /// </summary>
        int _ScrollStartPositionX = 0;

        // View state
        ValueAnimator _IncreaseScrollAnimator;

        // Public Properties
        public int SelectedIndex { get; private set; }

        public bool AllowSwipe { get; set; }

        // Events
        public event EventHandler<int> ItemSelected;

        #region Initializer

        public HorizontalCircleMenuView(Context context) : base(context)
        {
            Initialize(null, 0);
        }

        public HorizontalCircleMenuView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs, 0);
        }

        public HorizontalCircleMenuView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs, defStyle);
        }

        private void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            Inflate(Context, Resource.Layout.layout_view_circle_menu, this);

            AllowSwipe = true;
            _HorizontalScrollView = FindViewById<HorizontalScrollView>(Resource.Id.lv_circle_numbers);

            DisplayMetrics displayMetrics = Resources.DisplayMetrics;

            _MenuBackgroundDrawable = new GradientDrawable();
            _MenuBackgroundDrawable.SetShape(ShapeType.Rectangle);
            // Eight radii as x,y pairs for the top-left, top-right, bottom-right and bottom-left
            // corners: the top corners are elliptical, half the screen wide and a third high, and
            // the bottom ones are square, giving a dome shape.
            _MenuBackgroundDrawable.SetCornerRadii(new float[] {
                displayMetrics.WidthPixels / 2,
                displayMetrics.WidthPixels / 3,
                displayMetrics.WidthPixels / 2,
                displayMetrics.WidthPixels / 3,
                0,
                0,
                0,
                0,
            });
            _MenuBackgroundDrawable.SetColor(Color.Argb(100, 100, 100, 100));
            // Hidden at rest; OnAnimationUpdate raises alpha to at most 100 of 255 while pressed.
            _MenuBackgroundDrawable.Alpha = 0;
            _HorizontalScrollView.Background = _MenuBackgroundDrawable;

            _FirstView = FindViewById<View>(Resource.Id.padding_left_view);
            _LastView = FindViewById<View>(Resource.Id.padding_right_view);

            // Posted so the scroll view has been measured first. Each spacer is half the scroll
            // view width minus half an item, so offset 0 centres the first item and the last item
            // can also reach the centre; e.g. width 1000 and item width 160 give spacers of 420.
            _HorizontalScrollView.Post(() =>
            {
                _FirstView.LayoutParameters = new LinearLayout.LayoutParams(
                        (int)((_HorizontalScrollView.Width / 2) - (_ButtonItemWidth / 2)), ViewGroup.LayoutParams.WrapContent);

                _LastView.LayoutParameters = new LinearLayout.LayoutParams(
                        (int)((_HorizontalScrollView.Width / 2) - (_ButtonItemWidth / 2)), ViewGroup.LayoutParams.WrapContent);
            }
            );

            _HorizontalScrollView.SetOnTouchListener(this);

            _Menu1ImageView = FindViewById<ImageView>(Resource.Id.menu_1);
            _Menu2ImageView = FindViewById<ImageView>(Resource.Id.menu_2);
            _Menu3ImageView = FindViewById<ImageView>(Resource.Id.menu_3);
            _Menu4ImageView = FindViewById<ImageView>(Resource.Id.menu_4);
            // The fourth icon is hidden, matching _MaxItemIndex of 2, though its arc offset is
            // still computed and applied.
            _Menu4ImageView.Visibility = ViewStates.Gone;
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Adding the handler on attach and removing it on detach keeps it registered once
            // across re-attachment.
            _HorizontalScrollView.ScrollChange += _HorizontalScrollView_ScrollChange;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            _HorizontalScrollView.ScrollChange -= _HorizontalScrollView_ScrollChange;
        }

        private void _HorizontalScrollView_ScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            SetCirclePosition(e.ScrollX);
        }

        #endregion

        #region Private Methods

        private void ScrollChanged(int scrollX)
        {
            // While swiping is disabled the reference point still follows the finger, so
            // re-enabling it mid-gesture does not jump several items at once.
            if (AllowSwipe == false)
            {
                _LastItemChangedX = scrollX;
                return;
            }

            // Moving the finger left by more than 100 pixels since the last step advances the
            // index; moving right steps back. E.g. an offset reaching -101 selects the next index
            // and moves the reference to -101, so the following step needs an offset below -201.
            // Clamping keeps the index in 0.._MaxItemIndex, and SetSelectedItem ignores repeats at
            // the ends.
            if (_LastItemChangedX - scrollX > 100)
            {
                SelectedIndex++;
                if (SelectedIndex > _MaxItemIndex)
                {
                    SelectedIndex = _MaxItemIndex;
                }
                _LastItemChangedX = scrollX;
                SetSelectedItem(true);
            }
            else if (_LastItemChangedX - scrollX < -100)
            {
                SelectedIndex--;
                if (SelectedIndex < 0)
                {
                    SelectedIndex = 0;
                }
                _LastItemChangedX = scrollX;
                SetSelectedItem(true);
            }
        }

        private int GetAngle(float index, float scrollPosition)
        {
            // (w/2 + w*index)/w reduces to index + 0.5, the same units as scrollPosition. The
            // difference is how many item widths the icon sits from the centre, and each width
            // turns it 13 degrees away from 270, the top of the circle.
            float relationScroll = scrollPosition - ((_ButtonItemWidth / 2f + _ButtonItemWidth * index) / _ButtonItemWidth);
            return 270 + (int)(relationScroll * 13);
        }

        private void SetCirclePosition(int scrollX)
        {
            var displayMetrics = Resources.DisplayMetrics;
            // Scroll offset in item widths plus 0.5, so at scrollX = i * width icon i gets exactly
            // 270 degrees.
            float index = (scrollX + _ButtonItemWidth / 2f) / _ButtonItemWidth;

            if (_ScrollViewState == ScrollViewState.Increased)
            {
                _Menu1TransitionY = GetMenuItemPositionY(GetAngle(0, index));
                _Menu2TransitionY = GetMenuItemPositionY(GetAngle(1, index));
                _Menu3TransitionY = GetMenuItemPositionY(GetAngle(2, index));
                _Menu4TransitionY = GetMenuItemPositionY(GetAngle(3, index));

                // During the grow animation OnAnimationUpdate applies scaled offsets; only once
                // the height has reached the full value are they set directly, so the animation's
                // fraction is not overridden.
                if (_HorizontalScrollView.LayoutParameters.Height == _MenuIncreasedHeight)
                {
                    _Menu1ImageView.TranslationY = _Menu1TransitionY;
                    _Menu2ImageView.TranslationY = _Menu2TransitionY;
                    _Menu3ImageView.TranslationY = _Menu3TransitionY;
                    _Menu4ImageView.TranslationY = _Menu4TransitionY;
                }
            }
        }

        #endregion

        #region OnTouchListener

        /// <summary>
        /// Returning true consumes every event, so the scroll view never scrolls from a drag
        /// itself; its position only changes through SmoothScrollTo in SetSelectedItem.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    IncreaseScroll();
                    _ScrollStartPositionX = (int)e.RawX;
                    SetCirclePosition(_HorizontalScrollView.ScrollX);
                    break;

                case MotionEventActions.Move:
                    // Passes finger travel since the press, in raw screen pixels, rather than a
                    // scroll offset.
                    ScrollChanged((int)e.RawX - _ScrollStartPositionX);
                    break;

                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    // Release commits whatever index the drag reached; SetSelectedItem does
                    // nothing if it is unchanged.
                    DecreaseScroll();
                    SetSelectedItem(true);
                    break;
            }

            return true;
        }

        #endregion

        #region Scroll Animation

        private enum ScrollViewState
        {
            Normal = 0,
            Increased = 1
        }

        private ScrollViewState _ScrollViewState;

        private void IncreaseScroll()
        {
            // Keeps a second press from restarting the grow animation.
            if (this._ScrollViewState == ScrollViewState.Increased)
            {
                return;
            }

            this._ScrollViewState = ScrollViewState.Increased;
            // Animates 0 to 100 over 200 ms; OnAnimationUpdate reads the value as a percentage of
            // the pressed state.
            _IncreaseScrollAnimator = ValueAnimator.OfFloat(new float[] { 0.0f, 100.0f });
            _IncreaseScrollAnimator.AddUpdateListener(this);
            _IncreaseScrollAnimator.SetDuration(200);
            _IncreaseScrollAnimator.SetInterpolator(new DecelerateInterpolator());
            _IncreaseScrollAnimator.Start();
        }

        private void DecreaseScroll()
        {
            if (this._ScrollViewState == ScrollViewState.Normal)
            {
                return;
            }

            // Reset because the next gesture measures travel from zero again.
            _LastItemChangedX = 0;
            this._ScrollViewState = ScrollViewState.Normal;
            // The same interpolation run backwards shrinks height, offsets and background alpha to
            // rest.
            _IncreaseScrollAnimator = ValueAnimator.OfFloat(new float[] { 100.0f, 0.0f });
            _IncreaseScrollAnimator.AddUpdateListener(this);
            _IncreaseScrollAnimator.SetDuration(200);
            _IncreaseScrollAnimator.SetInterpolator(new DecelerateInterpolator());
            _IncreaseScrollAnimator.Start();
        }

        public int GetMenuItemPositionY(float angle)
        {
            var displayMetrics = Resources.DisplayMetrics;
            // The circle radius is half the screen width, centred half a screen width down, then
            // lifted by 150dp minus 60dp. At 270 degrees sine is -1, so the centred icon sits at
            // -90dp. An icon d degrees away sits radius*(1 - cos d) lower, e.g. about 2.6% of the
            // radius at 13 degrees.
            float circleSize = (displayMetrics.WidthPixels / 2);
            return (int)(displayMetrics.WidthPixels / 2 + circleSize * Java.Lang.Math.Sin(Java.Lang.Math.ToRadians(angle)) - (_MenuIncreasedHeight - Extensions.dpToPx(60)));
        }

        public void OnAnimationUpdate(ValueAnimator animation)
        {
            float finalListHeight = 0;

            // Fraction is value/100; e.g. at 50 the height is 64dp + 86dp*0.5 = 107dp.
            finalListHeight = (_MenuIncreasedHeight - _MenuDecreasedHeight) * (((float)(float)animation.AnimatedValue) / 100f);
            finalListHeight = _MenuDecreasedHeight + finalListHeight;

            // New LayoutParams each frame replace the scroll view's params; SetCirclePosition
            // reads this height back.
            _HorizontalScrollView.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)finalListHeight);

            float transitionValue = 0;
            {
                transitionValue = _Menu1TransitionY * (((float)(float)animation.AnimatedValue) / 100f);
                _Menu1ImageView.TranslationY = transitionValue;

                transitionValue = 0;
                transitionValue = _Menu2TransitionY * (((float)(float)animation.AnimatedValue) / 100f);
                _Menu2ImageView.TranslationY = transitionValue;

                transitionValue = 0;
                transitionValue = _Menu3TransitionY * (((float)(float)animation.AnimatedValue) / 100f);
                _Menu3ImageView.TranslationY = transitionValue;

                transitionValue = 0;
                transitionValue = _Menu4TransitionY * (((float)(float)animation.AnimatedValue) / 100f);
                _Menu4ImageView.TranslationY = transitionValue;
            }
            // Alpha follows the raw value, so it spans 0 to 100 on the 0 to 255 scale.
            _MenuBackgroundDrawable.Alpha = (int)animation.AnimatedValue;
        }

        #endregion

        /// <summary>
        /// With scrollToPosition false, SelectedIndex and the event change but the strip stays
        /// where it is.
        /// </summary>
        public void SetSelectedIndex(int selectedIndex, bool scrollToPosition)
        {
            SelectedIndex = selectedIndex;
            SetSelectedItem(scrollToPosition);
        }

        private void SetSelectedItem(bool scrollToPosition)
        {
            // Repeating the same index neither scrolls nor raises the event.
            if (_LastSelectedIndex == SelectedIndex)
            {
                return;
            }
            _LastSelectedIndex = SelectedIndex;

            if (scrollToPosition == true)
            {
                // Offset i * item width centres item i because of the spacer views.
                _HorizontalScrollView.SmoothScrollTo(SelectedIndex * _ButtonItemWidth, 0);
            }

            ItemSelected?.Invoke(this, SelectedIndex);
        }
    }
}
