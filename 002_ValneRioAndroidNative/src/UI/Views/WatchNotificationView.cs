/*
 * Drives an Android screen that shows twelve notification slots laid out around a watch face, and
 * lets the user fill or clear each slot. Tapping a slot stores it as the current selection, opens
 * one of three option panels (notification type, app choice, or remove), and rotates the clock
 * hands toward that slot. Each panel's buttons change the selected item or clear a matching one in
 * the shared view-model data. They then close the panel, which saves through the view model and
 * restores the layout, and redraw every slot from the data. Event handlers are attached only after
 * the first data load completes while the view is still attached, and are detached when the view
 * leaves the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.ConstraintLayout.Widget;
using Google.Android.Material.Button;
using ValneRio.AndroidNative.UI.Activities;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.ViewModels;
using Google.Android.Material.Card;

namespace ValneRio.AndroidNative.UI.Views
{
    public class WatchNotificationView : LinearLayout
    {
        /// <summary>
        /// Request code passed to the contact selector activity so the picked contact's result can
        /// be told apart from other activity results.
        /// </summary>
        private readonly int SELECT_CONTACTS = 2002;
        /// <summary>
        /// Shared view model taken from the root singleton; its WatchNotificationData holds the
        /// twelve items that every handler reads and changes.
        /// </summary>
        private WatchNotificationViewModel _ViewModel;

        private TextView _TitleTextView;
        private TextView _DescriptionTextView;

        private MaterialCardView _MainCardView;

        private WatchNotificationItemView _WatchNotificationItem01View;
        private WatchNotificationItemView _WatchNotificationItem02View;
        private WatchNotificationItemView _WatchNotificationItem03View;
        private WatchNotificationItemView _WatchNotificationItem04View;
        private WatchNotificationItemView _WatchNotificationItem05View;
        private WatchNotificationItemView _WatchNotificationItem06View;
        private WatchNotificationItemView _WatchNotificationItem07View;
        private WatchNotificationItemView _WatchNotificationItem08View;
        private WatchNotificationItemView _WatchNotificationItem09View;
        private WatchNotificationItemView _WatchNotificationItem10View;
        private WatchNotificationItemView _WatchNotificationItem11View;
        private WatchNotificationItemView _WatchNotificationItem12View;

        private LinearLayout _RootLinearLayout;
        private LinearLayout _TitleLinearLayout;
        private LinearLayout _BottomLinearLayout;
        private LinearLayout _OptionsLinearLayout;

        private ConstraintLayout _MainConstraintLayout;
        private FrameLayout _MainFrameLayout;

        private FixedMaterialButton _AllMessagesButton;
        private FixedMaterialButton _AllCallsButton;
        private FixedMaterialButton _AddAContactButton;
        private FixedMaterialButton _AddAnAppButton;
        private FixedMaterialButton _CancelButton;

        private LinearLayout _AddAppOptionLinearLayout;
        private FixedMaterialButton _TwitterButton;
        private FixedMaterialButton _FacebookButton;
        private FixedMaterialButton _CancelAppOptionButton;

        private LinearLayout _RemoveOptionLinearLayout;
        private FixedMaterialButton _RemoveButton;
        private FixedMaterialButton _CancelRemoveOptionButton;

        /// <summary>
        /// Light grey applied to the border and text of all three cancel buttons once they have
        /// been laid out.
        /// </summary>
        private Android.Graphics.Color _CancelButtonColor;

        private ImageView _HoursHandImage;
        private ImageView _MinutesHandImage;

        /// <summary>
        /// Kept between calls so each new animation replaces the previous one; the angle fields
        /// below record where the last animation ended.
        /// </summary>
        private RotateAnimation _RotateHour;
        private RotateAnimation _RotateMinute;

        /// <summary>
        /// Target angle in degrees of the last hour-hand animation; the next animation starts from
        /// here so the hand moves on from its last pose instead of jumping back to zero.
        /// </summary>
        private float _RotateHourAngle = 0;
        private float _RotateMinuteAngle = 0;

        /// <summary>
        /// Holds the same twelve slot views as the numbered fields, so ItemSelected can be
        /// subscribed and unsubscribed in one loop.
        /// </summary>
        private List<WatchNotificationItemView> _WatchNotificationItemViewList = new List<WatchNotificationItemView>();

        /// <summary>
        /// Bumped on every attach; OnAttachedToWindow compares it after its await to tell whether a
        /// newer attach has started meanwhile.
        /// </summary>
        private int _AttachCount;

        /// <summary>
        /// Slot the user last tapped; the option buttons and SetContactAsync write into it. It
        /// stays null until the first ItemSelected event.
        /// </summary>
        private WatchNotificationItem _LastSelectedWatchNotificationItem;

        // ADD APP
        private List<WatchNotificationCardItemView> _PeopleViewList = new List<WatchNotificationCardItemView>();
        private List<WatchNotificationCardItemView> _AppsViewList = new List<WatchNotificationCardItemView>();

        /// <summary>
        /// Every constructor funnels into Initialize, so the view gets the same set-up whether it
        /// is created in code or inflated from XML.
        /// </summary>
        public WatchNotificationView(Context context) : base(context)
        {
            Initialize(null, 0);
        }

        public WatchNotificationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(attrs, 0);
        }

        public WatchNotificationView(Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(attrs, defStyle);
        }

        private void Initialize(IAttributeSet attributeSet, int defStyle)
        {
            // Inflates the layout with this view as parent, so the FindViewById calls below search
            // the inflated children.
            _RootLinearLayout = (LinearLayout)Inflate(Context, Resource.Layout.WatchNotificationView, this);

            _ViewModel = NativeRootViewModel.Instance.WatchNotificationViewModel;

            _TitleLinearLayout = FindViewById<LinearLayout>(Resource.Id.titleLinearLayout);
            _BottomLinearLayout = FindViewById<LinearLayout>(Resource.Id.bottomLinearLayout);
            _MainConstraintLayout = FindViewById<ConstraintLayout>(Resource.Id.mainConstraintLayout);
            _MainFrameLayout = FindViewById<FrameLayout>(Resource.Id.mainFrameLayout);

            _TitleTextView = FindViewById<TextView>(Resource.Id.titleTextView);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("watch_notification_view_title");

            _DescriptionTextView = FindViewById<TextView>(Resource.Id.descriptionTextView);
            Style.StyleLabel_PageSubTitle(_DescriptionTextView);
            _DescriptionTextView.Text = Loc.GetString("watch_notification_view_subtitle");

            _MainCardView = FindViewById<MaterialCardView>(Resource.Id.mainCardView);
            // Gives the watch card a fixed dark fill and a 1 dp lighter border instead of taking
            // them from the theme.
            _MainCardView.CardBackgroundColor = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Argb(255, 24, 34, 44));
            _MainCardView.StrokeColor = Android.Graphics.Color.Rgb(48, 68, 88); ;
            _MainCardView.StrokeWidth = Extensions.dpToPx(1);

            _WatchNotificationItem01View = FindViewById<WatchNotificationItemView>(Resource.Id.watchNotificationItem01);
            _WatchNotificationItem02View = FindViewById<WatchNotificationItemView>(Resource.Id.watchNotificationItem02);
            _WatchNotificationItem03View = FindViewById<WatchNotificationItemView>(Resource.Id.watchNotificationItem03);
            _WatchNotificationItem04View = FindViewById<WatchNotificationItemView>(Resource.Id.watchNotificationItem04);
            _WatchNotificationItem05View = FindViewById<WatchNotificationItemView>(Resource.Id.watchNotificationItem05);
            _WatchNotificationItem06View = FindViewById<WatchNotificationItemView>(Resource.Id.watchNotificationItem06);
            _WatchNotificationItem07View = FindViewById<WatchNotificationItemView>(Resource.Id.watchNotificationItem07);
            _WatchNotificationItem08View = FindViewById<WatchNotificationItemView>(Resource.Id.watchNotificationItem08);
            _WatchNotificationItem09View = FindViewById<WatchNotificationItemView>(Resource.Id.watchNotificationItem09);
            _WatchNotificationItem10View = FindViewById<WatchNotificationItemView>(Resource.Id.watchNotificationItem10);
            _WatchNotificationItem11View = FindViewById<WatchNotificationItemView>(Resource.Id.watchNotificationItem11);
            _WatchNotificationItem12View = FindViewById<WatchNotificationItemView>(Resource.Id.watchNotificationItem12);

            _MinutesHandImage = FindViewById<ImageView>(Resource.Id.minutesHandImage);
            _HoursHandImage = FindViewById<ImageView>(Resource.Id.hoursHandImage);

            // The order here matches slots 01 to 12, although only the subscribe and unsubscribe
            // loops use this list.
            _WatchNotificationItemViewList.Add(_WatchNotificationItem01View);
            _WatchNotificationItemViewList.Add(_WatchNotificationItem02View);
            _WatchNotificationItemViewList.Add(_WatchNotificationItem03View);
            _WatchNotificationItemViewList.Add(_WatchNotificationItem04View);
            _WatchNotificationItemViewList.Add(_WatchNotificationItem05View);
            _WatchNotificationItemViewList.Add(_WatchNotificationItem06View);
            _WatchNotificationItemViewList.Add(_WatchNotificationItem07View);
            _WatchNotificationItemViewList.Add(_WatchNotificationItem08View);
            _WatchNotificationItemViewList.Add(_WatchNotificationItem09View);
            _WatchNotificationItemViewList.Add(_WatchNotificationItem10View);
            _WatchNotificationItemViewList.Add(_WatchNotificationItem11View);
            _WatchNotificationItemViewList.Add(_WatchNotificationItem12View);

            _OptionsLinearLayout = FindViewById<LinearLayout>(Resource.Id.optionsLinearLayout);
            // The three option panels share the same background colour; their visibility is
            // switched later by the Show and Close methods.
            _OptionsLinearLayout.SetBackgroundColor(Style.COLOR_PAGE_BACKGROUND2);

            _CancelButton = FindViewById<FixedMaterialButton>(Resource.Id.cancelButton);
            _CancelButtonColor = Android.Graphics.Color.Rgb(216, 216, 216);
            _CancelButton.Text = Loc.GetString("misc_cancel_capital");

            _AllMessagesButton = FindViewById<FixedMaterialButton>(Resource.Id.allMessagesButton);
            Style.StyleButton_Invert(_AllMessagesButton, 0, 16);
            _AllMessagesButton.SetTextColor(Android.Graphics.Color.White);
            _AllMessagesButton.Text = Loc.GetString("watch_notification_view_all_messages");

            _AllCallsButton = FindViewById<FixedMaterialButton>(Resource.Id.allCallsButton);
            Style.StyleButton_Invert(_AllCallsButton, 0, 16);
            _AllCallsButton.SetTextColor(Android.Graphics.Color.White);
            _AllCallsButton.Text = Loc.GetString("watch_notification_view_all_calls");

            _AddAContactButton = FindViewById<FixedMaterialButton>(Resource.Id.addAContactButton);
            Style.StyleButton_Invert(_AddAContactButton, 0, 16);
            _AddAContactButton.SetTextColor(Android.Graphics.Color.White);
            _AddAContactButton.Text = Loc.GetString("watch_notification_view_add_a_contact");

            _AddAnAppButton = FindViewById<FixedMaterialButton>(Resource.Id.addAnAppButton);
            Style.StyleButton_Invert(_AddAnAppButton, 0, 16);
            _AddAnAppButton.SetTextColor(Android.Graphics.Color.White);
            _AddAnAppButton.Text = Loc.GetString("watch_notification_view_add_an_app");

            _AddAppOptionLinearLayout = FindViewById<LinearLayout>(Resource.Id.addAppOptionLinearLayout);
            _AddAppOptionLinearLayout.SetBackgroundColor(Style.COLOR_PAGE_BACKGROUND2);

            _CancelAppOptionButton = FindViewById<FixedMaterialButton>(Resource.Id.cancelAppOptionButton);
            _CancelAppOptionButton.Text = Loc.GetString("misc_cancel_capital");

            _TwitterButton = FindViewById<FixedMaterialButton>(Resource.Id.twitterButton);
            Style.StyleButton_Invert(_TwitterButton, 0, 16);
            _TwitterButton.SetTextColor(Android.Graphics.Color.White);

            _FacebookButton = FindViewById<FixedMaterialButton>(Resource.Id.facebookButton);
            Style.StyleButton_Invert(_FacebookButton, 0, 16);
            _FacebookButton.SetTextColor(Android.Graphics.Color.White);

            _RemoveOptionLinearLayout = FindViewById<LinearLayout>(Resource.Id.removeOptionLinearLayout);
            _RemoveOptionLinearLayout.SetBackgroundColor(Style.COLOR_PAGE_BACKGROUND2);

            _CancelRemoveOptionButton = FindViewById<FixedMaterialButton>(Resource.Id.cancelRemoveOptionButton);
            _CancelRemoveOptionButton.Text = Loc.GetString("misc_cancel_capital");

            _RemoveButton = FindViewById<FixedMaterialButton>(Resource.Id.removeButton);
            _RemoveButton.Text = Loc.GetString("misc_remove");
        }

        /// <summary>
        /// Async void override: the first statement after the await runs later on the UI thread,
        /// after the view may already have been detached or attached again.
        /// </summary>
        protected override async void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            // Captures this attach's sequence number before awaiting, so the check after the await
            // can see whether a later attach happened during the load.
            var attach = ++_AttachCount;

            await ReloadAsync();

            // If another attach started during the load, or the view has been detached, this call
            // stops here. The newer call then subscribes alone, and no handler is added after the
            // detach that was meant to remove it.
            if (attach != _AttachCount || !IsAttachedToWindow)
                return;

            foreach (var i in _WatchNotificationItemViewList)
                i.ItemSelected += _WatchNotificationItemView_ItemSelected;

            _AddAContactButton.Click += _AddAContactButton_Click;
            _AddAnAppButton.Click += _AddAnAppButton_Click;
            _AllCallsButton.Click += _AllCallsButton_Click;
            _AllMessagesButton.Click += _AllMessagesButton_Click;
            _CancelButton.Click += _CancelButton_Click;

            _CancelAppOptionButton.Click += _CancelAppOptionButton_Click;
            _FacebookButton.Click += _FacebookButton_Click;
            _TwitterButton.Click += _TwitterButton_Click;

            _RemoveButton.Click += _RemoveButton_Click;
            _CancelRemoveOptionButton.Click += _CancelRemoveOptionButton_Click;

            // Sets the hands to the resting pose each time the view is shown.
            AnimateHandsTo1010();
        }

        /// <summary>
        /// Unsubscribes every handler added on attach. If the attach returned early, these removals
        /// have nothing to remove, and removing a handler that was never added does nothing in C#.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            foreach (var i in _WatchNotificationItemViewList)
                i.ItemSelected -= _WatchNotificationItemView_ItemSelected;

            _AddAContactButton.Click -= _AddAContactButton_Click;
            _AddAnAppButton.Click -= _AddAnAppButton_Click;
            _AllCallsButton.Click -= _AllCallsButton_Click;
            _AllMessagesButton.Click -= _AllMessagesButton_Click;
            _CancelButton.Click -= _CancelButton_Click;

            _CancelAppOptionButton.Click -= _CancelAppOptionButton_Click;
            _FacebookButton.Click -= _FacebookButton_Click;
            _TwitterButton.Click -= _TwitterButton_Click;

            _RemoveButton.Click -= _RemoveButton_Click;
            _CancelRemoveOptionButton.Click -= _CancelRemoveOptionButton_Click;
        }

        // BUTTONS
        private async void _CancelRemoveOptionButton_Click(object sender, EventArgs e)
        {
            AnimateHandsTo1010();
            await CloseRemoveOptionAsync();
            await ReloadAsync();
        }

        private async void _RemoveButton_Click(object sender, EventArgs e)
        {
            AnimateHandsTo1010();

            // Finds the stored item at the same clock position as the selection and clears it, so
            // the change lands in the data that CloseRemoveOptionAsync saves next.
            foreach (var i in _ViewModel.WatchNotificationData.GetAllItems())
            {
                if (i.ItemPosition == _LastSelectedWatchNotificationItem.ItemPosition)
                {
                    i.Clear();
                    break;
                }
            }

            await CloseRemoveOptionAsync();

            // Also clears the selected item itself, after the close has already reset its Selected
            // flag.
            _LastSelectedWatchNotificationItem.Clear();

            await ReloadAsync();
        }

        private async void _TwitterButton_Click(object sender, EventArgs e)
        {
            AnimateHandsTo1010();

            // Clears any slot that already holds this app type, so the type ends up in at most one
            // slot. Doing this before setting the selection keeps the search from finding the slot
            // being set, in case that slot is one of the returned items.
            var facebookItem = _ViewModel.WatchNotificationData.GetAllItems().Where(i => i.ItemType == WatchNotificationItemType.Twitter).FirstOrDefault();
            facebookItem?.Clear();

            _LastSelectedWatchNotificationItem.ItemType = WatchNotificationItemType.Twitter;

            await CloseAddAppOptionAsync();
            await ReloadAsync();
        }

        private async void _FacebookButton_Click(object sender, EventArgs e)
        {
            AnimateHandsTo1010();

            var facebookItem = _ViewModel.WatchNotificationData.GetAllItems().Where(i => i.ItemType == WatchNotificationItemType.Facebook).FirstOrDefault();
            facebookItem?.Clear();

            // The type is written straight onto the selected item, and the close that follows
            // saves the data.
            _LastSelectedWatchNotificationItem.ItemType = WatchNotificationItemType.Facebook;

            await CloseAddAppOptionAsync();
            await ReloadAsync();
        }

        /// <summary>
        /// Closes the app panel with no change. The notification option panel was hidden when this
        /// panel opened and stays hidden.
        /// </summary>
        private async void _CancelAppOptionButton_Click(object sender, EventArgs e)
        {
            AnimateHandsTo1010();
            await CloseAddAppOptionAsync();
            await ReloadAsync();
        }

        /// <summary>
        /// Closes the notification option panel without changing the item, but the close still
        /// saves data and resets the hands and the selection flag.
        /// </summary>
        private async void _CancelButton_Click(object sender, EventArgs e)
        {
            await CloseNotificationOptionAsync();
            await ReloadAsync();
        }

        private async void _AllMessagesButton_Click(object sender, EventArgs e)
        {
            // Same rule as the app buttons: clear whichever slot already has this type, then give
            // the type to the selected slot, so each type appears once.
            var messagesItem = _ViewModel.WatchNotificationData.GetAllItems().Where(i => i.ItemType == WatchNotificationItemType.AllMessages).FirstOrDefault();
            messagesItem?.Clear();

            _LastSelectedWatchNotificationItem.ItemType = WatchNotificationItemType.AllMessages;

            await CloseNotificationOptionAsync();
            await ReloadAsync();
        }

        private async void _AllCallsButton_Click(object sender, EventArgs e)
        {
            var callsItem = _ViewModel.WatchNotificationData.GetAllItems().Where(i => i.ItemType == WatchNotificationItemType.AllCalls).FirstOrDefault();
            callsItem?.Clear();

            _LastSelectedWatchNotificationItem.ItemType = WatchNotificationItemType.AllCalls;

            await CloseNotificationOptionAsync();
            await ReloadAsync();
        }

        /// <summary>
        /// Swaps the notification option panel for the app choice panel; the selected slot stays in
        /// _LastSelectedWatchNotificationItem for the app buttons.
        /// </summary>
        private void _AddAnAppButton_Click(object sender, EventArgs e)
        {
            ShowAddAppOption();
        }

        /// <summary>
        /// Opens the contact picker and leaves the option panel open. Nothing here waits for the
        /// result; the public SetContactAsync applies a picked contact to the selected slot.
        /// </summary>
        private void _AddAContactButton_Click(object sender, EventArgs e)
        {
            DeviceContactSelectorActivity.StartActivityForResult(DeviceContactSelectorMode.ContactWithPhone, SELECT_CONTACTS, false);
        }

        /// <summary>
        /// A slot that already has a type opens the remove panel; an empty slot (type None) opens
        /// the notification option panel.
        /// </summary>
        private async void _WatchNotificationItemView_ItemSelected(object sender, WatchNotificationItem e)
        {
            _LastSelectedWatchNotificationItem = e;

            if (e.ItemType != WatchNotificationItemType.None)
                ShowRemoveOption();
            else
                ShowNotificationOption();

            // Points both hands at the slot. For a slot whose GetHour returns 3, the hour hand
            // turns to 30*3 = 90 degrees and the minute hand to 6*15 = 90 degrees, so both hands
            // line up on it.
            AnimateHandsTo(e.ItemPosition.GetHour(), e.ItemPosition.GetHour() * 5);

            // Marks the item as selected before the reload, so the slot's view is redrawn from
            // data that already carries the flag.
            _LastSelectedWatchNotificationItem.Selected = true;

            await ReloadAsync();
        }

        // ANIMATIONS
        private void AnimateHandsTo(float hours, float minutes)
        {
            float newRotationHour = 30 * hours;
            float newRotationMinute = 6 * minutes;

            // FillAfter keeps each hand at its end angle after the animation finishes. Without it,
            // the hand would snap back while the stored angle claimed the new pose.
            _RotateHour = new RotateAnimation(_RotateHourAngle, newRotationHour, Android.Views.Animations.Dimension.RelativeToSelf, 0.5f, Android.Views.Animations.Dimension.RelativeToSelf, 0.5f)
            {
                Duration = 1200,
                FillAfter = true,
                RepeatCount = 0
            };

            _RotateMinute = new RotateAnimation(_RotateMinuteAngle, newRotationMinute, Android.Views.Animations.Dimension.RelativeToSelf, 0.5f, Android.Views.Animations.Dimension.RelativeToSelf, 0.5f)
            {
                Duration = 1200,
                FillAfter = true,
                RepeatCount = 0
            };

            _MinutesHandImage.StartAnimation(_RotateMinute);
            _HoursHandImage.StartAnimation(_RotateHour);

            // Stores the targets right after starting, so a call made during a running animation
            // starts from this target rather than from the hand's actual position at that moment.
            _RotateHourAngle = newRotationHour;
            _RotateMinuteAngle = newRotationMinute;
        }

        /// <summary>
        /// Resting pose: -1.8 hours gives an hour-hand angle of 30*-1.8 = -54 degrees, and 9
        /// minutes gives a minute-hand angle of 6*9 = 54 degrees.
        /// </summary>
        private void AnimateHandsTo1010()
        {
            AnimateHandsTo(-1.8f, 9);
        }

        // Notification Option
        private void ShowNotificationOption()
        {
            _OptionsLinearLayout.Visibility = ViewStates.Visible;
            _OptionsLinearLayout.Post(() =>
            {
                StartOptionAnimations(_OptionsLinearLayout.Height);

                // A second Post waits until the cancel button has its laid-out height; half that
                // height becomes the corner radius.
                _CancelButton.Post(() =>
                {
                    Style.StyleButton_Invert_WithBorder(_CancelButton, _CancelButton.Height / 2);
                    _CancelButton.StrokeColor = Android.Content.Res.ColorStateList.ValueOf(_CancelButtonColor);
                    _CancelButton.SetTextColor(_CancelButtonColor);
                });
            });
        }

        /// <summary>
        /// Hides the title and sets both weights to 0, so the watch area takes an explicit height
        /// instead of sharing space. That height is the frame height minus the panel height and the
        /// tab bar height. For example, with a frame of 2000 px, a panel of 600 and a tab bar of
        /// 150, the watch area gets 1250 px.
        /// </summary>
        private void StartOptionAnimations(double height)
        {
            _TitleLinearLayout.Visibility = ViewStates.Gone;

            LinearLayout.LayoutParams bottomLinearLayoutLayoutParams = _BottomLinearLayout.LayoutParameters as LinearLayout.LayoutParams;
            bottomLinearLayoutLayoutParams.Weight = 0;

            LinearLayout.LayoutParams mainConstraintLayoutParams = _MainConstraintLayout.LayoutParameters as LinearLayout.LayoutParams;
            mainConstraintLayoutParams.Weight = 0;

            int frameLayoutHeight = _MainFrameLayout.Height;

            double cardViewHeight = frameLayoutHeight - height - Style.TABLAYOUT_HEIGHT;

            // Sets a floor of 350 dp, so a tall panel on a short screen cannot squeeze the watch
            // area below that size.
            if (cardViewHeight < Extensions.dpToPx(350))
                mainConstraintLayoutParams.Height = Extensions.dpToPx(350);
            else
                mainConstraintLayoutParams.Height = (int)cardViewHeight;

            _MainConstraintLayout.LayoutParameters = mainConstraintLayoutParams;
        }

        /// <summary>
        /// Saves the data before restoring the layout, so any change the calling button made to the
        /// items is stored whenever this panel closes, including on cancel.
        /// </summary>
        private async Task CloseNotificationOptionAsync()
        {
            AnimateHandsTo1010();
            await _ViewModel.SaveDataAsync();

            _TitleLinearLayout.Visibility = ViewStates.Visible;

            LinearLayout.LayoutParams bottomLinearLayoutLayoutParams = _BottomLinearLayout.LayoutParameters as LinearLayout.LayoutParams;
            // Restores the 2:1 weights and match-parent height that StartOptionAnimations
            // replaced. The weight of 0 and the fixed height set there would otherwise remain.
            bottomLinearLayoutLayoutParams.Weight = 2;

            LinearLayout.LayoutParams mainConstraintLayoutParams = _MainConstraintLayout.LayoutParameters as LinearLayout.LayoutParams;
            mainConstraintLayoutParams.Weight = 1;
            mainConstraintLayoutParams.Height = ViewGroup.LayoutParams.MatchParent;

            _OptionsLinearLayout.Visibility = ViewStates.Gone;

            // Dereferences the selection, so this close may only be reached after a slot has been
            // selected.
            _LastSelectedWatchNotificationItem.Selected = false;
        }

        // Add App Option
        private void ShowAddAppOption()
        {
            _OptionsLinearLayout.Visibility = ViewStates.Gone;
            _AddAppOptionLinearLayout.Visibility = ViewStates.Visible;

            _AddAppOptionLinearLayout.Post(() =>
            {
                StartOptionAnimations(_AddAppOptionLinearLayout.Height);

                _CancelAppOptionButton.Post(() =>
                {
                    Style.StyleButton_Invert_WithBorder(_CancelAppOptionButton, _CancelAppOptionButton.Height / 2);
                    _CancelAppOptionButton.StrokeColor = Android.Content.Res.ColorStateList.ValueOf(_CancelButtonColor);
                    _CancelAppOptionButton.SetTextColor(_CancelButtonColor);
                });
            });
        }

        /// <summary>
        /// Same steps as CloseNotificationOptionAsync, but it hides the app choice panel instead.
        /// </summary>
        private async Task CloseAddAppOptionAsync()
        {
            AnimateHandsTo1010();
            await _ViewModel.SaveDataAsync();

            _TitleLinearLayout.Visibility = ViewStates.Visible;

            LinearLayout.LayoutParams bottomLinearLayoutLayoutParams = _BottomLinearLayout.LayoutParameters as LinearLayout.LayoutParams;
            bottomLinearLayoutLayoutParams.Weight = 2;

            LinearLayout.LayoutParams mainConstraintLayoutParams = _MainConstraintLayout.LayoutParameters as LinearLayout.LayoutParams;
            mainConstraintLayoutParams.Weight = 1;
            mainConstraintLayoutParams.Height = ViewGroup.LayoutParams.MatchParent;

            _AddAppOptionLinearLayout.Visibility = ViewStates.Gone;

            _LastSelectedWatchNotificationItem.Selected = false;
        }

        // Remove Option
        private void ShowRemoveOption()
        {
            _RemoveOptionLinearLayout.Visibility = ViewStates.Visible;
            _RemoveOptionLinearLayout.Post(() =>
            {
                StartOptionAnimations(_RemoveOptionLinearLayout.Height);

                _CancelRemoveOptionButton.Post(() =>
                {
                    Style.StyleButton_Invert_WithBorder(_CancelRemoveOptionButton, _CancelRemoveOptionButton.Height / 2);
                    _CancelRemoveOptionButton.StrokeColor = Android.Content.Res.ColorStateList.ValueOf(_CancelButtonColor);
                    _CancelRemoveOptionButton.SetTextColor(_CancelButtonColor);
                });

                _RemoveButton.Post(() =>
                {
                    Style.StyleButton_Gradient(_RemoveButton, _RemoveButton.Height / 2);
                });
            });
        }

        /// <summary>
        /// Same steps as the other Close methods, but it hides the remove panel. The data is saved
        /// after _RemoveButton_Click has already cleared the stored item.
        /// </summary>
        private async Task CloseRemoveOptionAsync()
        {
            AnimateHandsTo1010();
            await _ViewModel.SaveDataAsync();

            _TitleLinearLayout.Visibility = ViewStates.Visible;

            LinearLayout.LayoutParams bottomLinearLayoutLayoutParams = _BottomLinearLayout.LayoutParameters as LinearLayout.LayoutParams;
            bottomLinearLayoutLayoutParams.Weight = 2;

            LinearLayout.LayoutParams mainConstraintLayoutParams = _MainConstraintLayout.LayoutParameters as LinearLayout.LayoutParams;
            mainConstraintLayoutParams.Weight = 1;
            mainConstraintLayoutParams.Height = ViewGroup.LayoutParams.MatchParent;

            _RemoveOptionLinearLayout.Visibility = ViewStates.Gone;

            _LastSelectedWatchNotificationItem.Selected = false;
        }

        // DATA
        private async Task ReloadAsync()
        {
            if (_ViewModel.WatchNotificationData == null)
                await _ViewModel.LoadDataAsync();

            _WatchNotificationItem01View.Reload(_ViewModel.WatchNotificationData.Item01);
            _WatchNotificationItem02View.Reload(_ViewModel.WatchNotificationData.Item02);
            _WatchNotificationItem03View.Reload(_ViewModel.WatchNotificationData.Item03);
            _WatchNotificationItem04View.Reload(_ViewModel.WatchNotificationData.Item04);
            _WatchNotificationItem05View.Reload(_ViewModel.WatchNotificationData.Item05);
            _WatchNotificationItem06View.Reload(_ViewModel.WatchNotificationData.Item06);
            _WatchNotificationItem07View.Reload(_ViewModel.WatchNotificationData.Item07);
            _WatchNotificationItem08View.Reload(_ViewModel.WatchNotificationData.Item08);
            _WatchNotificationItem09View.Reload(_ViewModel.WatchNotificationData.Item09);
            _WatchNotificationItem10View.Reload(_ViewModel.WatchNotificationData.Item10);
            _WatchNotificationItem11View.Reload(_ViewModel.WatchNotificationData.Item11);
            _WatchNotificationItem12View.Reload(_ViewModel.WatchNotificationData.Item12);
        }

        /// <summary>
        /// Public entry point for applying a picked contact to the slot the user last tapped. It
        /// returns without change if no slot has been tapped since the view was created.
        /// </summary>
        public async Task SetContactAsync(string firstName, string surname, string phone)
        {
            if (_LastSelectedWatchNotificationItem == null)
                return;

            // A contact is matched on first name, surname and phone together. Picking the same
            // person again moves them to the new slot, while a different phone number for the same
            // name is kept as a separate entry.
            var contactItem = _ViewModel.WatchNotificationData.GetAllItems().Where(i => i.ItemType == WatchNotificationItemType.Contact && i.FirstName == firstName && i.Surname == surname && i.Phone == phone).FirstOrDefault();
            contactItem?.Clear();

            _LastSelectedWatchNotificationItem.FirstName = firstName;
            _LastSelectedWatchNotificationItem.Surname = surname;
            _LastSelectedWatchNotificationItem.Phone = phone;
            _LastSelectedWatchNotificationItem.ItemType = WatchNotificationItemType.Contact;

            // Closes the notification option panel, which is the one open while the picker runs.
            // That close saves the new contact and clears the selection flag.
            await CloseNotificationOptionAsync();
            await ReloadAsync();
        }

        /// <summary>
        /// Turns a clock position into its hour label: None gives the localized not-set text, P01
        /// to P12 give "1" to "12", and any other value gives an empty string.
        /// </summary>
        private string GetHourDisplayText(WatchNotificationItemPosition position)
        {
            switch (position)
            {
                case WatchNotificationItemPosition.None:
                    return Loc.GetString("misc_not_set");
                case WatchNotificationItemPosition.P01:
                    return "1";
                case WatchNotificationItemPosition.P02:
                    return "2";
                case WatchNotificationItemPosition.P03:
                    return "3";
                case WatchNotificationItemPosition.P04:
                    return "4";
                case WatchNotificationItemPosition.P05:
                    return "5";
                case WatchNotificationItemPosition.P06:
                    return "6";
                case WatchNotificationItemPosition.P07:
                    return "7";
                case WatchNotificationItemPosition.P08:
                    return "8";
                case WatchNotificationItemPosition.P09:
                    return "9";
                case WatchNotificationItemPosition.P10:
                    return "10";
                case WatchNotificationItemPosition.P11:
                    return "11";
                case WatchNotificationItemPosition.P12:
                    return "12";
                default:
                    return "";
            }
        }
    }
}
