// Stand-in for AndroidX.ViewPager.Widget (ViewPager, PagerAdapter): every page is instantiated and kept as a child; the current item and page events are kept; no scrolling.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    public partial class ViewPager : ViewGroup
    {
        public partial interface IOnPageChangeListener : IJavaObject
        {
            void OnPageScrollStateChanged(int state);

            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);

            void OnPageSelected(int position);
        }

        public partial class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }

        PagerAdapter _Adapter;
        int _CurrentItem;
        readonly List<(Java.Lang.Object Item, int Position)> _Items = new List<(Java.Lang.Object, int)>();
        readonly List<IOnPageChangeListener> _Listeners = new List<IOnPageChangeListener>();
        bool _PopulatePosted;

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        public PagerAdapter Adapter
        {
            get => _Adapter;
            set
            {
                if (_Adapter != null)
                {
                    _Adapter.Pager = null;
                    _Adapter.StartUpdate(this);
                    foreach (var item in _Items)
                    {
                        _Adapter.DestroyItem(this, item.Position, item.Item);
                    }
                    _Adapter.FinishUpdate(this);
                    _Items.Clear();
                }
                _Adapter = value;
                _CurrentItem = 0;
                if (value != null)
                {
                    value.Pager = this;
                    RequestPopulate();
                }
            }
        }

        public int CurrentItem
        {
            get => _CurrentItem;
            set => SetCurrentItem(value, true);
        }

        /// <summary>
        /// The smoothScroll argument is ignored and OnPageScrollStateChanged is never called;
        /// AndroidX reports scroll states when it animates to the page.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_Adapter == null || _Adapter.Count <= 0)
            {
                return;
            }
            item = Math.Max(0, Math.Min(item, _Adapter.Count - 1));
            if (item == _CurrentItem)
            {
                return;
            }
            _CurrentItem = item;
            RequestPopulate();
            foreach (var listener in _Listeners.ToArray())
            {
                listener.OnPageSelected(item);
            }
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            foreach (var listener in _Listeners.ToArray())
            {
                listener.OnPageScrolled(item, 0, 0);
            }
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => _Listeners.Add(listener);

        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => _Listeners.Remove(listener);

        // The view of page N, for the host's "tap ID N".
        internal View GetPageView(int position)
        {
            var item = _Items.FirstOrDefault(i => i.Position == position).Item;
            if (item == null)
            {
                return null;
            }
            for (int i = 0; i < ChildCount; i++)
            {
                if (_Adapter.IsViewFromObject(GetChildAt(i), item))
                {
                    return GetChildAt(i);
                }
            }
            return null;
        }

        internal void DataSetChanged()
        {
            _Adapter.StartUpdate(this);
            for (int i = _Items.Count - 1; i >= 0; i--)
            {
                var entry = _Items[i];
                int position = _Adapter.GetItemPosition(entry.Item);
                if (position == PagerAdapter.PositionUnchanged)
                {
                    continue;
                }
                _Items.RemoveAt(i);
                if (position == PagerAdapter.PositionNone)
                {
                    _Adapter.DestroyItem(this, entry.Position, entry.Item);
                }
                else
                {
                    // The current item keeps its number when its page moves; AndroidX moves the
                    // current item along with that page.
                    _Items.Add((entry.Item, position));
                }
            }
            _Adapter.FinishUpdate(this);
            int count = _Adapter.Count;
            if (count > 0 && _CurrentItem >= count)
            {
                _CurrentItem = count - 1;
            }
            RequestPopulate();
        }

        // As on Android, pages are built on the next layout pass of the UI thread, not at once.
        void RequestPopulate()
        {
            if (_PopulatePosted)
            {
                return;
            }
            _PopulatePosted = true;
            Post(() =>
            {
                _PopulatePosted = false;
                if (_Adapter != null)
                {
                    Populate();
                }
            });
        }

        void Populate()
        {
            // A count that changed without NotifyDataSetChanged is accepted here; AndroidX throws
            // IllegalStateException when populating in that case.
            int count = _Adapter.Count;
            _Adapter.StartUpdate(this);
            foreach (var entry in _Items.Where(i => i.Position >= count).ToList())
            {
                _Items.Remove(entry);
                _Adapter.DestroyItem(this, entry.Position, entry.Item);
            }
            for (int position = 0; position < count; position++)
            {
                if (!_Items.Any(i => i.Position == position))
                {
                    _Items.Add((_Adapter.InstantiateItem(this, position), position));
                }
            }
            var current = _Items.FirstOrDefault(i => i.Position == _CurrentItem).Item;
            if (current != null)
            {
                _Adapter.SetPrimaryItem(this, _CurrentItem, current);
            }
            _Adapter.FinishUpdate(this);
        }
    }

    public abstract partial class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        protected PagerAdapter()
        {
        }

        protected PagerAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal ViewPager Pager { get; set; }

        public abstract int Count { get; }

        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);

        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            // This and DestroyItem throw NotSupportedException, where AndroidX throws Java's
            // UnsupportedOperationException with the same message.
            throw new NotSupportedException("Required method instantiateItem was not overridden");
        }

        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            throw new NotSupportedException("Required method destroyItem was not overridden");
        }

        public virtual void StartUpdate(ViewGroup container)
        {
        }

        public virtual void FinishUpdate(ViewGroup container)
        {
        }

        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
        }

        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

        public virtual void NotifyDataSetChanged() => Pager?.DataSetChanged();
    }
}
