/*
 * Gives full-width rows in a grid to header, footer, section header and empty cells, and one
 * column to every other row type. It reads the view type from the adapter it was given. With no
 * adapter set, every position spans the full width.
 */
using Android.Runtime;
using AndroidX.RecyclerView.Widget;
using System;

namespace ValneRio.AndroidNative.Adapters
{
    public class GridSpanSizeLookup : GridLayoutManager.SpanSizeLookup
    {
        private RecyclerView.Adapter _Adapter;
        /// <summary>
        /// Number of columns a full-width row occupies; it should match the span count of the
        /// GridLayoutManager.
        /// </summary>
        private int _SpanSize = 1;

        public GridSpanSizeLookup()
        {

        }

        public GridSpanSizeLookup(RecyclerView.Adapter adapter, int spanSize)
        {
            SetAdapter(adapter, spanSize);
        }

        protected GridSpanSizeLookup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public void SetAdapter(RecyclerView.Adapter adapter, int spanSize)
        {
            _Adapter = adapter;
            _SpanSize = spanSize;
        }

        public override int GetSpanSize(int position)
        {
            if (_Adapter == null)
            {
                return _SpanSize;
            }

            // With a span size of 3, a header takes all 3 columns while Normal and Blank rows take
            // 1 each, three to a row.
            var itemViewType = (ItemViewType)_Adapter.GetItemViewType(position);
            switch (itemViewType)
            {
                case ItemViewType.Empty:
                case ItemViewType.Header:
                case ItemViewType.Footer:
                case ItemViewType.SectionHeader:
                    {
                        return _SpanSize;
                    }
                default:
                    return 1;
            }
        }
    }
}
