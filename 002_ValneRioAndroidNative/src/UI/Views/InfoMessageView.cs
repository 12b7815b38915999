/*
 * A full-width message banner with a white title and description, a cancel button, an optional
 * action button and a slot for one extra view. Callers fill it through Reload, which also sets a
 * green or red background according to the message type. Button clicks are handled only while the
 * view is attached to a window. Either button ends by calling Hide, which removes the view from
 * its parent. The action button first runs the callback passed to the latest Reload.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using Google.Android.Material.Button;
using Android.Graphics;
using Android.Content.Res;
using View = Android.Views.View;

namespace ValneRio.AndroidNative.UI.Views
{
    public class InfoMessageView : LinearLayout
    {
        private TextView _TitleTextView;
        private TextView _DescriptionTextView;
        private FixedMaterialButton _CancelButton;
        private FixedMaterialButton _ActionButton;
        private View _BottomShadowView;

        private Action _ButtonAction;
        private View _BottomCustomView;
        private LinearLayout _CustomViewsLinearLayout;

        public InfoMessageView(Context context) : base(context)
        {
            Initialize(null, 0);
        }

        public InfoMessageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs, 0);
        }

        public InfoMessageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs, defStyle);
        }

        private void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            Inflate(Context, Resource.Layout.InfoMessageView, this);

            var typedArray = Context.ObtainStyledAttributes(attributeSet, Resource.Styleable.HeaderView, defStyle, 0);
            typedArray.Recycle();

            _TitleTextView = FindViewById<TextView>(Resource.Id.InfoMessageView_TitleTextView);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.SetTextColor(ColorStateList.ValueOf(Color.White));

            _DescriptionTextView = FindViewById<TextView>(Resource.Id.InfoMessageView_DescriptionTextView);
            Style.StyleLabel(_DescriptionTextView);
            _DescriptionTextView.SetTextColor(ColorStateList.ValueOf(Color.White));
            // These run after StyleLabel, so this size, colour and bold typeface apply regardless
            // of what StyleLabel set.
            _DescriptionTextView.SetTextSize(ComplexUnitType.Sp, 14f);
            _DescriptionTextView.Typeface = Style.BoldFont;

            _CancelButton = FindViewById<FixedMaterialButton>(Resource.Id.InfoMessageView_CancelButton);
            _ActionButton = FindViewById<FixedMaterialButton>(Resource.Id.InfoMessageView_ActionButton);
            // The styling is posted so that it runs after layout, when Height is known. The corner
            // radius is half the height, which gives the button rounded ends: a button 96 px tall
            // gets a 48 px radius. If this ran right away, Height would still be 0.
            _ActionButton.Post(() =>
            {
                Style.StyleButton_Invert_WithBorder(_ActionButton, _ActionButton.Height / 2);
                _ActionButton.SetTextColor(Color.White);
                _ActionButton.BackgroundTintList = ColorStateList.ValueOf(Color.Transparent);
                _ActionButton.StrokeColor = ColorStateList.ValueOf(Color.White);
            });
            // Stays hidden until a Reload call passes a non-null action.
            _ActionButton.Visibility = ViewStates.Gone;

            _CustomViewsLinearLayout = FindViewById<LinearLayout>(Resource.Id.InfoMessageView_CustomViewsLinearLayout);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // Handlers are added on attach and removed on detach in matching pairs. A view that is
            // detached and attached again never holds two subscriptions to the same handler.
            _CancelButton.Click += _CancelButton_Click;
            _ActionButton.Click += _ActionButton_Click;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            _CancelButton.Click -= _CancelButton_Click;
            _ActionButton.Click -= _ActionButton_Click;
        }

        private void _ActionButton_Click(object sender, EventArgs e)
        {
            // The callback runs before the banner is removed, while it is still in the view tree.
            _ButtonAction?.Invoke();
            Hide();
        }

        private void _CancelButton_Click(object sender, EventArgs e)
        {
            Hide();
        }

        public void Show()
        {

        }

        public void Hide()
        {
            // Does nothing when the view has no parent, so a second Hide call has no effect.
            if (Parent != null)
            {
                ((ViewGroup)Parent).RemoveView(this);
            }
        }

        /// <summary>
        /// Can be called again to reuse the same banner, and text and callback are overwritten each
        /// time. A null buttonAction leaves the action button's visibility as it was, so the button
        /// only becomes visible through a call that supplies an action.
        /// </summary>
        public void Reload(string title, string message, InfoMessageType infoMessageType, string buttonName, Action buttonAction, View bottomCustomView)
        {
            _TitleTextView.Text = title;
            _DescriptionTextView.Text = message;
            _ButtonAction = buttonAction;
            // The old view is removed while its reference is still held, before the field is
            // overwritten.
            if (_BottomCustomView != null)
            {
                _CustomViewsLinearLayout.RemoveView(_BottomCustomView);
            }
            _BottomCustomView = bottomCustomView;
            if (_BottomCustomView != null)
            {
                // Each call replaces the previously added custom view. A view that already has
                // another parent cannot be added here.
                _CustomViewsLinearLayout.AddView(_BottomCustomView);
            }

            if (buttonAction != null)
            {
                _ActionButton.Text = buttonName;
                _ActionButton.Visibility = ViewStates.Visible;
            }

            // Positive gives a teal green (0, 188, 152) and Negative a red (211, 77, 89). Any
            // other type keeps the background set by an earlier call or by the layout.
            switch (infoMessageType)
            {
                case InfoMessageType.Positive:
                    {
                        this.SetBackgroundColor(Color.Rgb(0, 188, 152));
                        break;
                    }

                case InfoMessageType.Negative:
                    {
                        this.SetBackgroundColor(Color.Rgb(211, 77, 89));
                        break;
                    }
            }
        }
    }
}
