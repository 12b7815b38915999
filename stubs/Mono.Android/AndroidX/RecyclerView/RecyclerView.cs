// Stand-in for AndroidX.RecyclerView.Widget (RecyclerView, Adapter, ViewHolder, layout managers): every item is bound and kept as a child; no scrolling or recycling.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;

        Adapter _Adapter;
        /// <summary>
        /// Only whether a layout manager is set matters here; its kind and settings such as
        /// SpanCount place nothing, whereas AndroidX arranges the items by them.
        /// </summary>
        LayoutManager _LayoutManager;
        readonly List<ViewHolder> _Holders = new List<ViewHolder>();
        bool _UpdatePosted;

        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected RecyclerView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual void SetAdapter(Adapter adapter)
        {
            if (_Adapter != null)
            {
                _Adapter.Detach(this);
                _Adapter.OnDetachedFromRecyclerView(this);
            }
            RemoveHolders();
            _Adapter = adapter;
            if (adapter != null)
            {
                adapter.Attach(this);
                adapter.OnAttachedToRecyclerView(this);
            }
            RequestUpdate();
        }

        public virtual void SetLayoutManager(LayoutManager layout)
        {
            _LayoutManager = layout;
            RequestUpdate();
        }

        public ViewHolder FindViewHolderForAdapterPosition(int position) => position >= 0 && position < _Holders.Count ? _Holders[position] : null;

        // As on Android, a change of data is laid out on the next pass of the UI thread, not at once.
        internal void RequestUpdate()
        {
            if (_UpdatePosted)
            {
                return;
            }
            _UpdatePosted = true;
            Post(() =>
            {
                _UpdatePosted = false;
                BindAll();
            });
        }

        void RemoveHolders()
        {
            foreach (var holder in _Holders)
            {
                holder.Position = NoPosition;
                if (holder.ItemView?.Parent == this)
                {
                    RemoveView(holder.ItemView);
                }
            }
            _Holders.Clear();
        }

        void BindAll()
        {
            // Every update drops all holders and calls OnCreateViewHolder again for each item,
            // where AndroidX reuses holders from its recycled pool.
            RemoveHolders();
            if (_Adapter == null || _LayoutManager == null)
            {
                return;
            }
            int count = _Adapter.ItemCount;
            for (int position = 0; position < count; position++)
            {
                int viewType = _Adapter.GetItemViewType(position);
                var holder = _Adapter.OnCreateViewHolder(this, viewType);
                holder.ItemViewType = viewType;
                holder.Position = position;
                _Holders.Add(holder);
                // A view that already has a parent is moved here, while AndroidX throws
                // IllegalStateException for a newly created holder whose view is attached.
                if (holder.ItemView.Parent is ViewGroup old)
                {
                    old.RemoveView(holder.ItemView);
                }
                AddView(holder.ItemView);
                _Adapter.OnBindViewHolder(holder, position);
            }
        }

        internal void BindItem(int position)
        {
            if (_UpdatePosted || _Adapter == null || position < 0 || position >= _Holders.Count)
            {
                return;
            }
            if (_Adapter.GetItemViewType(position) != _Holders[position].ItemViewType)
            {
                RequestUpdate();
                return;
            }
            // The item is rebound at once, inside NotifyItemChanged, while AndroidX rebinds it on
            // its next layout pass.
            _Adapter.OnBindViewHolder(_Holders[position], position);
        }

        public abstract partial class Adapter : Java.Lang.Object
        {
            readonly List<RecyclerView> _Views = new List<RecyclerView>();

            protected Adapter()
            {
            }

            protected Adapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual int GetItemViewType(int position) => 0;

            public virtual void OnAttachedToRecyclerView(RecyclerView recyclerView)
            {
            }

            public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView)
            {
            }

            internal void Attach(RecyclerView view) => _Views.Add(view);

            internal void Detach(RecyclerView view) => _Views.Remove(view);

            public void NotifyDataSetChanged()
            {
                foreach (var view in _Views.ToArray())
                {
                    view.RequestUpdate();
                }
            }

            public void NotifyItemChanged(int position)
            {
                foreach (var view in _Views.ToArray())
                {
                    view.BindItem(position);
                }
            }
        }

        public abstract partial class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException("itemView may not be null");
            }

            protected ViewHolder(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public View ItemView { get; set; }

            internal int Position { get; set; } = NoPosition;

            /// <summary>
            /// Until a posted update runs, the old position is returned; AndroidX gives NoPosition
            /// for holders invalidated by NotifyDataSetChanged.
            /// </summary>
            public int AdapterPosition => Position;

            public int ItemViewType { get; internal set; }
        }

        public abstract partial class LayoutManager : Java.Lang.Object
        {
            protected LayoutManager()
            {
            }

            protected LayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }
        }
    }

    public partial class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context)
        {
        }

        protected LinearLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context)
        {
            SpanCount = spanCount;
        }

        protected GridLayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int SpanCount { get; set; }

        public abstract partial class SpanSizeLookup : Java.Lang.Object
        {
            protected SpanSizeLookup()
            {
            }

            protected SpanSizeLookup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public abstract int GetSpanSize(int position);
        }
    }
}
