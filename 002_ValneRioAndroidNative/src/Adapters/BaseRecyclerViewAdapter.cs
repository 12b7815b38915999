/*
 * Drives a RecyclerView from a list of items, adding an optional header view at the first
 * position, an optional footer view at the last, and one placeholder cell when there is no data.
 * Setting Items builds a flat data list, and the positions, view types and bindings all read that
 * list. Data rows and SectionHeader rows are inflated and bound here, and subclasses fill in each
 * data row. A global layout listener resizes the placeholder cell so it fills the space left
 * between header and footer. Clicks on swipe rows are filtered against touch tracking before they
 * select a row and raise ItemSelected.
 */
using AndroidSwipeLayout.Adapters;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Content;
using System.Collections.Generic;
using System;
using System.Linq;
using AndroidX.CardView.Widget;
using ValneRio.AndroidNative.Holders;
using Android.Views.InputMethods;
using System.Timers;
using Android.OS;
using ValneRio.AndroidNative.Utils;
using ValneRio.AndroidNative.UI.Views;
using Android.Text;
using AndroidSwipeLayout;

namespace ValneRio.AndroidNative.Adapters
{
    public abstract class BaseRecyclerViewAdapter<T> : RecyclerSwipeAdapter,
        ViewTreeObserver.IOnGlobalLayoutListener,
        View.IOnClickListener,
        IBaseRecyclerViewAdapter
    {
        /// <summary>
        /// Height seen at the last layout pass, so the placeholder cells are resized only when the
        /// RecyclerView height changes.
        /// </summary>
        private int _LastRecyclerViewHeight;
        private RecyclerView _RecyclerView;
        /// <summary>
        /// The most recently created empty or blank placeholder holders; creating either one
        /// disposes both previous ones, so at most one placeholder of each kind is tracked for
        /// resizing.
        /// </summary>
        private SimpleViewHolder _LastEmptyCellHolder;
        private SimpleViewHolder _LastBlankCellHolder;
        private bool _Disposed;
        private View _HeaderView;
        private View _FooterView;
        public const int NO_ITEM_SELECTED_POSITION = -1;

        /// <summary>
        /// To command item can create empty cell or not
        /// </summary>
        public bool AllowEmptyCell = true;
        private int _Selected = NO_ITEM_SELECTED_POSITION;
        /// <summary>
        /// Subclasses may add views here; DisposeViews clears each one through OnBeforeViewDisposed
        /// and then empties the set.
        /// </summary>
        protected ISet<View> DisposableViews = new HashSet<View>();
        /// <summary>
        /// Every holder created in OnCreateViewHolder is added here, so its view and tag are
        /// disposed with the adapter.
        /// </summary>
        protected ISet<RecyclerView.ViewHolder> DisposableHolders = new HashSet<RecyclerView.ViewHolder>();
        /// <summary>
        /// Items as given by the caller; _DataItems is the flat list that positions and view types
        /// are computed from.
        /// </summary>
        private List<T> _Items;
        private List<object> _DataItems;
        /// <summary>
        /// When false, no row is shown as selected, but SelectedPosition still changes on click.
        /// </summary>
        protected bool ItemSelectedChangingAllowed = true;

        /// <summary>
        /// Touch data from Swipe_Touch, used by OnClick to tell a horizontal swipe from a tap.
        /// </summary>
        private Point lastPosDown = new Point();
        private Point lastPosUp = new Point();
        private long lastMoveTime = 0;

        public BaseRecyclerViewAdapter() : base()
        {
        }

        protected BaseRecyclerViewAdapter(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public List<T> Items
        {
            get
            {
                return _Items;
            }
            set
            {
                // _DataItems is rebuilt only here, so changing the assigned list in place is not
                // seen until Items is set again.
                _Items = value;
                _DataItems = GetDataItems();
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Overrides may return a list that differs from Items, for example with SectionHeader
        /// entries between items; GetItemViewType and GetDataItem index this list, not Items.
        /// </summary>
        protected virtual List<object> GetDataItems()
        {
            return _Items?.Cast<object>().ToList();
        }

        /// <summary>
        /// A recycler position, so it includes the header offset. Values outside -1..ItemCount-1
        /// fall back to -1, and every set refreshes all rows so the selected state is redrawn.
        /// </summary>
        public int SelectedPosition
        {
            get { return _Selected; }
            set
            {
                if (value == NO_ITEM_SELECTED_POSITION || (value >= 0 &&  value < ItemCount)) 
                {
                    _Selected = value;
                } 
                else 
                {
                    _Selected = NO_ITEM_SELECTED_POSITION;
                }
                NotifyDataSetChanged();
            }
        }

        public delegate void ItemSelectedEventHandler(T item, object parentItem);
        public event ItemSelectedEventHandler ItemSelected;

        public event EventHandler DidScrolledToBottom;

        public override int GetSwipeLayoutResourceId(int position)
        {
            return 0;
        }

        /// <summary>
        /// Checks run in order: header at position 0, then footer at the last position, then a
        /// placeholder when data is null (Blank) or empty (Empty, or Blank if AllowEmptyCell is
        /// false), and otherwise a SectionHeader or Normal row taken from the data list.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            if(_HeaderView != null && position == 0)
            {
                return (int)ItemViewType.Header;
            }
            if(_FooterView != null && (position == ItemCount - 1))
            {
                return (int)ItemViewType.Footer;
            }
            if (_DataItems == null)
            {
                return (int)ItemViewType.Blank;
            }
            if (_DataItems.Count == 0)
            {
                return AllowEmptyCell ? (int)ItemViewType.Empty : (int)ItemViewType.Blank;
            }

            return GetDataItem(position) is SectionHeader ? (int)ItemViewType.SectionHeader : (int)ItemViewType.Normal;
        }


        /// <summary>
        /// Data count plus one for each of header and footer, or one placeholder plus header and
        /// footer when data is null or empty; for example, a header, a footer and three items give
        /// 5, and a header with empty data gives 2.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                int headerFooterLength = 0;
                if (_HeaderView != null) headerFooterLength++;
                if (_FooterView != null) headerFooterLength++;
                if (_DataItems == null)
                {
                    return 1 + headerFooterLength;
                }
                if (_DataItems.Count == 0)
                {
                    return 1 + headerFooterLength;
                }

                return _DataItems.Count + headerFooterLength;
            }
        }

        protected abstract int GetItemAxmlResourceId(int viewType);
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == (int)ItemViewType.Header)
            {
                // A view can have only one parent, so the shared header view is taken out of any
                // earlier parent before a new holder wraps it.
                if (_HeaderView.Parent != null) ((ViewGroup)_HeaderView.Parent).RemoveView(_HeaderView);
                var holder1 = new SimpleViewHolder(_HeaderView);
                DisposableHolders.Add(holder1);
                return holder1;
            }
            if (viewType == (int)ItemViewType.Footer)
            {
                if (_FooterView.Parent != null) ((ViewGroup)_FooterView.Parent).RemoveView(_FooterView);
                var holder2 = new SimpleViewHolder(_FooterView);
                DisposableHolders.Add(holder2);
                return holder2;
            }
            if (viewType == (int)ItemViewType.Blank)
            {
                // Both older placeholder holders are disposed so the stored references always
                // point to the placeholder on screen.
                if (_LastBlankCellHolder != null)
                {
                    _LastBlankCellHolder.Dispose();
                    _LastBlankCellHolder = null;
                }
                if (_LastEmptyCellHolder != null)
                {
                    _LastEmptyCellHolder.Dispose();
                    _LastEmptyCellHolder = null;
                }

                var blankCellView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_blank, parent, false);
                var holder = new SimpleViewHolder(blankCellView);
                _LastBlankCellHolder = holder;
                // Starts at no minimum height; FixBlankCell later applies the 100 dp floor and the
                // fill height.
                holder.ItemView.SetMinimumHeight(0);

                DisposableHolders.Add(holder);
                return holder;
            }
            if (viewType == (int)ItemViewType.Empty)
            {
                if (_LastBlankCellHolder != null)
                {
                    _LastBlankCellHolder.Dispose();
                    _LastBlankCellHolder = null;
                }
                if (_LastEmptyCellHolder != null)
                {
                    _LastEmptyCellHolder.Dispose();
                    _LastEmptyCellHolder = null;
                }

                var emptyCellView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_empty, parent, false);
                var holder = new SimpleViewHolder(emptyCellView);
                _LastEmptyCellHolder = holder;
                var tempTextView = holder.ItemView.FindViewById<TextView>(Resource.Id.tvItem);
                Style.StyleLabel_PageSubTitle(tempTextView);
                tempTextView.Text = GetEmptyCellText();

                DisposableHolders.Add(holder);
                return holder;
            }
            if (viewType == (int)ItemViewType.SectionHeader)
            {
                var cell = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_header, parent, false);
                var holder = new SimpleViewHolder(cell);
                DisposableHolders.Add(holder);
                return holder;
            }
            else
            {
                // Normal rows use the layout a subclass returns for the view type.
                var cell = LayoutInflater.From(parent.Context).Inflate(GetItemAxmlResourceId(viewType), parent, false);
                var holder = new SimpleViewHolder(cell);
                DisposableHolders.Add(holder);
                return holder;
            }
        }

        public override void OnAttachedToRecyclerView(RecyclerView recyclerView)
        {
            base.OnAttachedToRecyclerView(recyclerView);
            _RecyclerView = recyclerView;
            // The adapter listens for layout passes of its RecyclerView so OnGlobalLayout can
            // resize placeholder cells when the list height changes.
            _RecyclerView.ViewTreeObserver.AddOnGlobalLayoutListener(this);
        }

        public override void OnDetachedFromRecyclerView(RecyclerView recyclerView)
        {
            base.OnDetachedFromRecyclerView(recyclerView);
            _RecyclerView.ViewTreeObserver.RemoveOnGlobalLayoutListener(this);
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            switch (this.GetItemViewType(position))
            {
                case (int)ItemViewType.Empty:
                    {
                        // Resizes the empty cell each time it binds, because its height depends on
                        // the current RecyclerView, header and footer heights.
                        FixEmptyCell();
                    }
                    break;
                case (int)ItemViewType.SectionHeader:
                    {
                        var view = holder.ItemView;

                        var headerView = view.FindViewById<HeaderView>(Resource.Id.headerView);

                        var sectionHeader = GetDataItem(position) as SectionHeader;
                        headerView.Title = sectionHeader.Title;
                        headerView.HeaderStyle = sectionHeader.HeaderStyle;
                        // Subclasses can restyle the header after its title and style are set.
                        StyleSectionHeader(headerView);
                    }
                    break;
                case (int)ItemViewType.Blank:
                    {

                    }
                    break;
                case (int)ItemViewType.Header:
                    {

                    }
                    break;
                case (int)ItemViewType.Footer:
                    {

                    }
                    break;
                default:
                    {
                        var view = holder.ItemView;

                        // A root SwipeLayout gets this adapter as its surface click listener only
                        // once, when the surface has no listener yet.
                        if(view is SwipeLayout && !(view as SwipeLayout).SurfaceView.HasOnClickListeners)
                        {
                            (view as SwipeLayout).SurfaceView.SetOnClickListener(this);
                        } else  if(view is FrameLayout)
                        {
                            var childSwipeLayout = view.FindViewById<SwipeLayout>(Resource.Id.swipe);
                            if (childSwipeLayout != null)
                            {
                                // Removing the handler before adding it keeps rebinding a recycled
                                // row from attaching Swipe_Touch more than once.
                                childSwipeLayout.Touch -= Swipe_Touch;
                                childSwipeLayout.Touch += Swipe_Touch;
                                childSwipeLayout.SetOnClickListener(this);
                                // The recycler position is stored in the tag so OnClick can read
                                // which row was tapped.
                                childSwipeLayout.Tag = position.ToJavaObject();
                                childSwipeLayout.Selected = ((SelectedPosition == position) && ItemSelectedChangingAllowed);
                                childSwipeLayout.SurfaceView.SetBackgroundColor(Color.Transparent);
                                // Closing without animation keeps a recycled row from showing the
                                // swiped-open state of the row it held before.
                                childSwipeLayout.Close(false);
                            }
                        }

                        // Tag and selected state go on the surface of a root SwipeLayout, since
                        // that surface is the view clicked; any other root gets them on itself
                        // with a white background.
                        if(view is SwipeLayout)
                        {
                            (view as SwipeLayout).SurfaceView.Tag = position.ToJavaObject();
                            (view as SwipeLayout).SurfaceView.Selected = ((SelectedPosition == position) && ItemSelectedChangingAllowed);
                            (view as SwipeLayout).SurfaceView.SetBackgroundColor(Color.Transparent);
                        } 
                        else
                        {
                            view.Tag = position.ToJavaObject();
                            view.Selected = (SelectedPosition == position) && ItemSelectedChangingAllowed;
                            view.SetBackgroundColor(Color.White);
                        }

                        T item = default;
                        // A data item that is not a T is passed to OnBindView as default(T).
                        if (GetDataItem(position) is T) item = (T)GetDataItem(position);
                        OnBindView(item, view, position);
                    }
                    break;
            }

            // Fires whenever the last position is bound while data is non-empty; when a footer
            // exists, the last position is the footer.
            if(_DataItems != null && _DataItems.Count > 0 && position == ItemCount - 1)
            {
                DidScrolledToBottom?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Records where a touch went down and up and when it last moved, and leaves Handled false
        /// so the swipe layout still processes the touch itself.
        /// </summary>
        private void Swipe_Touch(object sender, View.TouchEventArgs e)
        {
            if(e.Event.Action == MotionEventActions.Move)
            {
                lastMoveTime = SystemClock.ElapsedRealtime();
            } else  if(e.Event.Action == MotionEventActions.Down)
            {
                lastPosDown = new Point((int)e.Event.GetX(), (int)e.Event.GetY());
            } else if(e.Event.Action == MotionEventActions.Up)
            {
                lastPosUp = new Point((int)e.Event.GetX(), (int)e.Event.GetY());
            }
            System.Console.WriteLine($"{e.Event.Action}, P:[{(int)e.Event.GetX()}, {(int)e.Event.GetY()}]");
            e.Handled = false;
        }

        protected abstract void OnBindView(T item, View rootView, int position);

        public void OnGlobalLayout()
        {
            // The height check means layout passes that do not change the height leave the
            // placeholders as they are.
            if (_LastRecyclerViewHeight != _RecyclerView.Height)
            {
                _LastRecyclerViewHeight = _RecyclerView.Height;
                FixEmptyCell();
                FixBlankCell();
            }
        }

        public virtual void StyleSectionHeader(HeaderView headerView)
        {
        }

        /// <summary>
        /// Counts data entries only, including any SectionHeader entries but no header, footer or
        /// placeholder; it is 0 when data is null.
        /// </summary>
        public int GetFullItemCount()
        {
            if (_DataItems == null) return 0;
            return _DataItems.Count;
        }

        /// <summary>
        /// Converts a recycler position to a data index by subtracting one when a header exists.
        /// Footer and placeholder positions are not valid input, and callers reach this only for
        /// data rows.
        /// </summary>
        public object GetDataItem(int recyclerPosition)
        {
            if(_HeaderView != null)
            {
                return _DataItems[recyclerPosition - 1];
            }
            return _DataItems[recyclerPosition];
        }

        protected virtual string GetEmptyCellText()
        {
            return "";
        }

        protected virtual void OnItemSelected(T item, View rootView)
        {
            // The view that was clicked is passed as the second argument of ItemSelected.
            ItemSelected?.Invoke(item, rootView);
        }

        long _LastClickTime = 0;
        public virtual void OnClick(View v)
        {
            // Clicks that come within 500 ms of the last accepted click are dropped.
            if((SystemClock.ElapsedRealtime() - _LastClickTime) < 500)
            {
                return;
            }

            _LastClickTime = SystemClock.ElapsedRealtime();

            // If the touch moved within the last 500 ms and the finger travelled more than 20 px
            // horizontally, the gesture counts as a swipe; for example, down at x=100 and up at
            // x=150 give 50 and the click is ignored.
            if ((SystemClock.ElapsedRealtime() - lastMoveTime) < 500)
            {
                var deltaPos = Math.Abs(lastPosDown.X - lastPosUp.X);
                if (deltaPos > 20)
                {
                    return;
                }
            }

            // Setting SelectedPosition validates the tag and refreshes all rows; an out-of-range
            // tag becomes -1 and stops here.
            SelectedPosition = v.Tag.ToNetObject<int>();

            if (SelectedPosition == NO_ITEM_SELECTED_POSITION) return;
            var item = GetDataItem(SelectedPosition);
            if (item is T) OnItemSelected((T)item, v);
        }

        /// <summary>
        /// Sets the empty cell to the RecyclerView height minus the header and footer heights, with
        /// a floor of 100 dp; for example, 1200 − 200 − 100 gives 900 px, while 250 − 200 gives 50
        /// and is raised to the floor.
        /// </summary>
        private void FixEmptyCell()
        {
            if (_LastEmptyCellHolder == null) return;

            int minimumHeight = 100.dpToPx();

            _LastEmptyCellHolder.ItemView.SetMinimumHeight(minimumHeight);
            int headerHeight = 0;
            if (_HeaderView != null) headerHeight = _HeaderView.Height;
            int footerHeight = 0;
            if (_FooterView != null) footerHeight = _FooterView.Height;
            var remainHeight = _RecyclerView.Height - headerHeight - footerHeight;
            var emptyCellHeight = Math.Max(remainHeight, minimumHeight);

            // Layout is requested only when the height differs, so a matching cell does not start
            // another layout pass.
            if (_LastEmptyCellHolder.ItemView.Height != emptyCellHeight)
            {
                _LastEmptyCellHolder.ItemView.LayoutParameters.Height = emptyCellHeight;
                _RecyclerView.RequestLayout();
            }
        }

        /// <summary>
        /// Same sizing rule as FixEmptyCell, applied to the blank placeholder.
        /// </summary>
        private void FixBlankCell()
        {
            if (_LastBlankCellHolder == null) return;

            int minimumHeight = 100.dpToPx();

            _LastBlankCellHolder.ItemView.SetMinimumHeight(minimumHeight);
            int headerHeight = 0;
            if (_HeaderView != null) headerHeight = _HeaderView.Height;
            int footerHeight = 0;
            if (_FooterView != null) footerHeight = _FooterView.Height;
            var remainHeight = _RecyclerView.Height - headerHeight - footerHeight;
            var emptyCellHeight = Math.Max(remainHeight, minimumHeight);

            if (_LastBlankCellHolder.ItemView.Height != emptyCellHeight)
            {
                _LastBlankCellHolder.ItemView.LayoutParameters.Height = emptyCellHeight;
                _RecyclerView.RequestLayout();
            }
        }

        /// <summary>
        /// Only one header is kept; calling again replaces it, and the refresh recomputes
        /// positions, since every data position shifts by one.
        /// </summary>
        public void AddHeaderView(View view)
        {
            _HeaderView = view;
            NotifyDataSetChanged();
        }

        public void AddFooterView(View view)
        {
            _FooterView = view;
            NotifyDataSetChanged();
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (_Disposed)
            {
                return;
            }

            if (disposing)
            {
                // When disposing, each holder's view and its position tag are disposed through
                // JavaUtil, then the set is emptied.
                UIHelper.Dispose(DisposableHolders, (obj) =>
                {
                    var view = obj.ItemView;
                    var tag = view.Tag;
                    JavaUtil.Dispose(ref tag, ref view);
                }, null);
                DisposableHolders.Clear();
            }

            DisposeViews();

            // Set only after both the holders and the views are released, so any later call
            // returns early.
            _Disposed = true;
        }

        protected virtual void DisposeViews()
        {
            UIHelper.Dispose(DisposableViews, OnBeforeViewDisposed, null);
            DisposableViews.Clear();
        }

        /// <summary>
        /// Clears the bitmap of image views and the Action of TouchableLinearLayout views before
        /// disposal; null Java views are skipped.
        /// </summary>
        protected virtual void OnBeforeViewDisposed(View view)
        {
            if (JavaUtil.IsNotNull(view))
            {
                if (view is ImageView)
                {
                    ((ImageView)view).SetImageBitmap(null);
                }
                else if (view is TouchableLinearLayout)
                {
                    ((TouchableLinearLayout)view).Action = null;
                }
            }
        }
    }
}
