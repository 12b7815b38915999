/*
 * Builds one row of a settings-style menu: a title, a separator line hidden at first, a right
 * arrow and a switch, all inflated from a layout and styled once in Initialize. Callers fill the
 * row through Reload and listen to SwitchCheckedChanged for the switch state. The switch's own
 * event is forwarded only while the view is attached to a window: it is hooked in
 * OnAttachedToWindow and unhooked in OnDetachedFromWindow, so a detached row holds no handler on
 * its switch.
 */
using System;
using Android.Views;
using Android.Content;
using Android.Util;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using ValneRio.Core.NetStandard;
using static Android.Widget.CompoundButton;

namespace ValneRio.AndroidNative.UI.Views
{
    public class MenuItemView : LinearLayout
    {
        #region Properties

        private TextView _TitleTextView;
        private View _SeparatorView;
        private ImageView _RightArrowImageView;
        private SwitchCompat _SwitchView;
        /// <summary>
        /// Carries the new checked state of the switch. It fires for user toggles, and also when
        /// Reload sets a different value while the view is attached.
        /// </summary>
        public event EventHandler<bool> SwitchCheckedChanged;

        #endregion

        #region Constructors

        public MenuItemView(Context context) : base(context)
        {
            Initialize(null, 0);
        }

        public MenuItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs, 0);
        }

        public MenuItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs, defStyle);
        }

        /// <summary>
        /// Used when the runtime wraps an existing Java object. This constructor does not call
        /// Initialize, so the view fields are not looked up here.
        /// </summary>
        public MenuItemView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        #endregion

        #region NonPublicMethods

        private void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            // Passing this as the root attaches the inflated layout as children of this
            // LinearLayout, so FindViewById below searches them.
            var rootView = View.Inflate(Context, Resource.Layout.view_menu_item, this);

            _TitleTextView = FindViewById<TextView>(Resource.Id.viewMenuItem_titleTextView);
            Style.StyleLabel(_TitleTextView);

            _SeparatorView = FindViewById<View>(Resource.Id.viewMenuItem_separatorView);
            _SeparatorView.Visibility = ViewStates.Gone;
            _SeparatorView.SetBackgroundColor(Style.COLOR_PAGE_BACKGROUND);

            _RightArrowImageView = FindViewById<ImageView>(Resource.Id.viewMenuItem_rightArrow);
            _RightArrowImageView.ImageTintList = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_TEXT_NORMAL);


            _SwitchView = FindViewById<SwitchCompat>(Resource.Id.viewMenuItem_switch);
            Style.StyleSwitch(_SwitchView);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Subscribing here, and removing the handler in OnDetachedFromWindow, keeps the pair
            // balanced across repeated attach and detach cycles.
            _SwitchView.CheckedChange += _SwitchView_CheckedChange;
        }

        private void _SwitchView_CheckedChange(object sender, CheckedChangeEventArgs e)
        {
            SwitchCheckedChanged?.Invoke(this, e.IsChecked);
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            _SwitchView.CheckedChange -= _SwitchView_CheckedChange;
        }

        #endregion


        #region PublicMethods

        #endregion

        /// <summary>
        /// Only the allowSwitch path changes the visibility of the switch and the arrow. A call
        /// with allowSwitch false leaves whatever the layout or an earlier call set.
        /// </summary>
        public void Reload(string title, bool showSeparator = false, bool disabled = false, bool allowSwitch = false, bool switchValue = false)
        {
            if (allowSwitch)
            {
                _SwitchView.Checked = switchValue;
                _SwitchView.Visibility = ViewStates.Visible;
                _RightArrowImageView.Visibility = ViewStates.Gone;
            }

            _SeparatorView.Visibility = showSeparator ? ViewStates.Visible : ViewStates.Gone;


            _TitleTextView.Text = title;

            // A disabled row only changes its title colour. The switch stays enabled.
            if (disabled)
            {
                _TitleTextView.SetTextColor(Style.COLOR_GRAY_DARK);
            }
            else
            {
                _TitleTextView.SetTextColor(Style.COLOR_TEXT_NORMAL);
            }
        }

        public void Reload(bool switchValue)
        {
            // Setting a value that differs from the current one raises CheckedChange, and with it
            // SwitchCheckedChanged, if the view is attached.
            _SwitchView.Checked = switchValue;
        }
    }
}
