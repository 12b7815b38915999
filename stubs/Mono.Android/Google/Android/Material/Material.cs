// Stand-in for the Material components (Google.Android.Material.*): buttons, cards, text fields, chips, bottom sheets, snackbars, bottom navigation; they keep their state and raise their events on the host's input; nothing is drawn.
using System;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.View.Menu;

namespace Google.Android.Material.Button
{
    public partial class MaterialButton : AndroidX.AppCompat.Widget.AppCompatButton
    {
        public MaterialButton(Context context) : base(context)
        {
        }

        public MaterialButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MaterialButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected MaterialButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ColorStateList StrokeColor { get; set; }

        public int StrokeWidth { get; set; }

        public int CornerRadius { get; set; }

        public ColorStateList RippleColor { get; set; }
    }
}

namespace Google.Android.Material.Card
{
    public partial class MaterialCardView : AndroidX.CardView.Widget.CardView
    {
        public MaterialCardView(Context context) : base(context)
        {
        }

        public MaterialCardView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public MaterialCardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected MaterialCardView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int StrokeColor { get; set; }

        public int StrokeWidth { get; set; }
    }
}

namespace Google.Android.Material.TextField
{
    public partial class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context)
        {
        }

        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextInputLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected TextInputLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string Hint { get; set; }

        public global::Android.Graphics.Typeface Typeface { get; set; }

        public ColorStateList DefaultHintTextColor { get; set; }
    }

    public partial class TextInputEditText : AndroidX.AppCompat.Widget.AppCompatEditText
    {
        public TextInputEditText(Context context) : base(context)
        {
        }

        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TextInputEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected TextInputEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace Google.Android.Material.Chip
{
    public partial class Chip : CheckBox
    {
        public Chip(Context context) : base(context)
        {
        }

        public Chip(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected Chip(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace Google.Android.Material.Slider
{
    public partial class Slider : View
    {
        public Slider(Context context) : base(context)
        {
        }

        public Slider(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Google.Android.Material.FloatingActionButton
{
    public partial class FloatingActionButton : ImageView
    {
        public FloatingActionButton(Context context) : base(context)
        {
        }

        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Google.Android.Material.NavigationView
{
    public partial class NavigationView : FrameLayout
    {
        public NavigationView(Context context) : base(context)
        {
        }

        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Google.Android.Material.BottomSheet
{
    public partial class BottomSheetDialog : global::Android.App.Dialog
    {
        public BottomSheetDialog(Context context) : base(context)
        {
        }

        public BottomSheetDialog(Context context, int theme) : base(context, theme)
        {
        }

        protected BottomSheetDialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}

namespace Google.Android.Material.Snackbar
{
    // Shown as Android shows it: its view (message and action button) joins the nearest frame above the given view until its time is up.
    public partial class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        readonly ViewGroup _Parent;
        readonly LinearLayout _View;
        readonly TextView _Text;
        global::Android.Widget.Button _Action;

        Snackbar(ViewGroup parent, string text, int duration)
        {
            _Parent = parent;
            Duration = duration;
            _View = new LinearLayout(parent.Context);
            _Text = new TextView(parent.Context) { Text = text };
            Host.ViewNames.Set(_Text, "snackbar_text");
            _View.AddView(_Text);
        }

        public int Duration { get; set; }

        public static Snackbar Make(View view, string text, int duration)
        {
            ViewGroup parent = null;
            for (var v = view; v != null; v = v.Parent as View)
            {
                if (v is AndroidX.CoordinatorLayout.Widget.CoordinatorLayout coordinator)
                {
                    parent = coordinator;
                    break;
                }
                // Each frame found replaces the last, so the outermost wins; Material instead
                // stops at a frame whose ID is android.R.id.content.
                if (v is FrameLayout frame)
                {
                    parent = frame;
                }
            }
            // With no coordinator or frame above, the view itself or its parent is used here;
            // Material throws this IllegalArgumentException in that case.
            parent ??= view as ViewGroup ?? view.Parent as ViewGroup ?? throw new Java.Lang.IllegalArgumentException("No suitable parent found from the given view. Please provide a valid view.");
            return new Snackbar(parent, text, duration);
        }

        public Snackbar SetAction(string text, Action<View> clickHandler)
        {
            if (_Action == null)
            {
                _Action = new global::Android.Widget.Button(_View.Context);
                Host.ViewNames.Set(_Action, "snackbar_action");
                _View.AddView(_Action);
            }
            _Action.Text = text;
            // Each call adds one more handler, so earlier handlers run too; Material replaces the
            // listener and hides the button when the text is empty or the handler null.
            _Action.Click += (sender, e) =>
            {
                clickHandler((View)sender);
                Dismiss();
            };
            return this;
        }

        public void Show()
        {
            // Several snackbars can be shown at once here; Material queues them so that showing
            // one dismisses the one already shown.
            if (_View.Parent == null)
            {
                _Parent.AddView(_View);
            }
            if (Duration != LengthIndefinite)
            {
                _View.PostDelayed(Dismiss, Duration == LengthShort ? 1500 : Duration == LengthLong ? 2750 : Duration);
            }
        }

        public void Dismiss()
        {
            if (_View.Parent is ViewGroup parent)
            {
                parent.RemoveView(_View);
            }
        }
    }
}

namespace Google.Android.Material.BottomNavigation
{
    // One child view per menu item (its title), so the host can show and tap the items.
    public partial class BottomNavigationView : FrameLayout
    {
        public partial class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }

            public IMenuItem Item { get; }
        }

        readonly MenuBuilder _Menu = new MenuBuilder();

        public BottomNavigationView(Context context) : this(context, null)
        {
        }

        public BottomNavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _Menu.Changed += RebuildItems;
        }

        protected BottomNavigationView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public IMenu Menu => _Menu;

        public int SelectedItemId
        {
            get => _Menu.Items.FirstOrDefault(i => i.IsChecked)?.ItemId ?? 0;
            set
            {
                var item = _Menu.FindItem(value);
                if (item == null)
                {
                    return;
                }
                var args = new NavigationItemSelectedEventArgs(true, item);
                NavigationItemSelected?.Invoke(this, args);
                if (NavigationItemSelected == null || args.Handled)
                {
                    _Rebuilding = true;
                    foreach (var other in _Menu.Items)
                    {
                        other.SetChecked(other == item);
                    }
                    _Rebuilding = false;
                    RebuildItems();
                }
            }
        }

        bool _Rebuilding;

        void RebuildItems()
        {
            if (_Rebuilding)
            {
                return;
            }
            _Rebuilding = true;
            if (_Menu.Size() > 0 && !_Menu.Items.Any(i => i.IsChecked))
            {
                _Menu.Items[0].SetChecked(true);
            }
            RemoveAllViews();
            foreach (var item in _Menu.Items)
            {
                var itemView = new TextView(Context) { Text = item.Title, Selected = item.IsChecked, Clickable = true };
                int id = item.ItemId;
                itemView.Click += (sender, e) => SelectedItemId = id;
                AddView(itemView);
            }
            _Rebuilding = false;
        }
    }
}
