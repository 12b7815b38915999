// Stand-in for Google.Android.Material.Tabs (TabLayout, TabItem): the tabs, one child view each, selection with its listeners and events, the link to a ViewPager; nothing is drawn.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;

namespace Google.Android.Material.Tabs
{
    public partial class TabItem : View
    {
        public TabItem(Context context) : base(context)
        {
        }

        public TabItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Only the text attribute is read; Material's TabItem also takes an icon and a custom
            // layout from the layout.
            Text = attrs != null ? ReadAttribute(attrs, "text") : null;
        }

        public string Text { get; }
    }

    public partial class TabLayout : HorizontalScrollView
    {
        public const int GravityFill = 0;
        public const int ModeFixed = 1;
        public const int IndicatorGravityStretch = 3;

        public partial interface IOnTabSelectedListener : IJavaObject
        {
            void OnTabReselected(Tab tab);

            void OnTabSelected(Tab tab);

            void OnTabUnselected(Tab tab);
        }

        public partial class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab)
            {
                Tab = tab;
            }

            public Tab Tab { get; }
        }

        // A tab's view holds its custom view, or else a text view with its text.
        public partial class Tab : Java.Lang.Object
        {
            internal LinearLayout _View;
            readonly TextView _TextView;

            internal Tab(TabLayout parent)
            {
                Parent = parent;
                _View = new LinearLayout(parent.Context) { Clickable = true };
                _TextView = new TextView(parent.Context);
                _View.AddView(_TextView);
                _View.Click += (sender, e) => Select();
            }

            public TabLayout Parent { get; internal set; }

            public int Position { get; internal set; } = -1;

            public string Text => _TextView.Text;

            public View CustomView { get; private set; }

            public Tab SetText(string text)
            {
                _TextView.Text = text;
                return this;
            }

            public Tab SetCustomView(View view)
            {
                if (CustomView != null)
                {
                    _View.RemoveView(CustomView);
                }
                CustomView = view;
                _TextView.Visibility = view == null ? ViewStates.Visible : ViewStates.Gone;
                if (view != null)
                {
                    if (view.Parent is ViewGroup old)
                    {
                        old.RemoveView(view);
                    }
                    _View.AddView(view);
                }
                return this;
            }

            /// <summary>
            /// A tab with no parent is ignored here; Material throws IllegalArgumentException for a
            /// tab not attached to a TabLayout.
            /// </summary>
            public void Select() => Parent?.SelectTab(this);
        }

        readonly List<Tab> _Tabs = new List<Tab>();
        readonly List<IOnTabSelectedListener> _Listeners = new List<IOnTabSelectedListener>();
        Tab _Selected;
        ViewPager _ViewPager;

        public TabLayout(Context context) : base(context)
        {
        }

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TabLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected TabLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<TabSelectedEventArgs> TabSelected;

        public int TabGravity { get; set; }

        public int TabMode { get; set; }

        public int TabCount => _Tabs.Count;

        public int SelectedTabPosition => _Selected?.Position ?? -1;

        public ColorStateList TabRippleColor { get; set; }

        public int TabTextColor { get; private set; }

        public int TabSelectedTextColor { get; private set; }

        public int SelectedTabIndicatorColor { get; private set; }

        public int SelectedTabIndicatorGravity { get; private set; }

        public Drawable TabSelectedIndicator { get; private set; }

        public void SetTabTextColors(int normalColor, int selectedColor)
        {
            TabTextColor = normalColor;
            TabSelectedTextColor = selectedColor;
        }

        public void SetSelectedTabIndicatorColor(int color) => SelectedTabIndicatorColor = color;

        public void SetSelectedTabIndicatorGravity(int indicatorGravity) => SelectedTabIndicatorGravity = indicatorGravity;

        public void SetSelectedTabIndicator(Drawable tabSelectedIndicator) => TabSelectedIndicator = tabSelectedIndicator;

        public Tab NewTab() => new Tab(this);

        public void AddTab(Tab tab) => AddTab(tab, _Tabs.Count == 0);

        public void AddTab(Tab tab, bool setSelected)
        {
            // A tab made by another layout is taken over here; Material throws
            // IllegalArgumentException for it.
            tab.Parent = this;
            tab.Position = _Tabs.Count;
            _Tabs.Add(tab);
            base.AddView(tab._View, -1, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent));
            if (setSelected)
            {
                tab.Select();
            }
        }

        public Tab GetTabAt(int index) => index >= 0 && index < _Tabs.Count ? _Tabs[index] : null;

        public void RemoveAllTabs()
        {
            foreach (var tab in _Tabs)
            {
                RemoveView(tab._View);
                tab.Parent = null;
                tab.Position = -1;
            }
            _Tabs.Clear();
            _Selected = null;
        }

        // Tab items written in the layout become tabs, as on Android.
        public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
        {
            if (child is TabItem item)
            {
                AddTab(NewTab().SetText(item.Text));
                return;
            }
            base.AddView(child, index, @params);
        }

        public void AddOnTabSelectedListener(IOnTabSelectedListener listener)
        {
            if (!_Listeners.Contains(listener))
            {
                _Listeners.Add(listener);
            }
        }

        public void SelectTab(Tab tab)
        {
            var current = _Selected;
            if (current == tab)
            {
                if (current != null)
                {
                    foreach (var listener in _Listeners.ToArray())
                    {
                        listener.OnTabReselected(tab);
                    }
                }
                return;
            }
            _Selected = tab;
            if (current != null)
            {
                current._View.Selected = false;
                foreach (var listener in _Listeners.ToArray())
                {
                    listener.OnTabUnselected(current);
                }
            }
            if (tab != null)
            {
                tab._View.Selected = true;
                foreach (var listener in _Listeners.ToArray())
                {
                    listener.OnTabSelected(tab);
                }
                TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
                if (_ViewPager != null && _ViewPager.CurrentItem != tab.Position)
                {
                    _ViewPager.CurrentItem = tab.Position;
                }
            }
        }

        // One tab per page of the pager, titled by the adapter; the pager and the tabs follow each other.
        public virtual void SetupWithViewPager(ViewPager viewPager)
        {
            if (_ViewPager != null)
            {
                _ViewPager.PageSelected -= ViewPager_PageSelected;
            }
            _ViewPager = viewPager;
            RemoveAllTabs();
            if (viewPager == null)
            {
                return;
            }
            viewPager.PageSelected += ViewPager_PageSelected;
            // Tabs are built only once here; Material rebuilds them when the adapter reports a
            // data change or the pager gets a new adapter.
            var adapter = viewPager.Adapter;
            if (adapter != null)
            {
                for (int i = 0; i < adapter.Count; i++)
                {
                    AddTab(NewTab().SetText(adapter.GetPageTitleFormatted(i)?.ToString()), false);
                }
                if (adapter.Count > 0)
                {
                    SelectTab(GetTabAt(viewPager.CurrentItem));
                }
            }
        }

        void ViewPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            var tab = GetTabAt(e.Position);
            if (tab != null && tab != _Selected)
            {
                SelectTab(tab);
            }
        }
    }
}
