/*
 * Declares the row kinds that recycler adapters tell apart, where Normal shares Default's value,
 * and an interface for reporting a full item count.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace ValneRio.AndroidNative.Adapters {
	public enum ItemViewType  {
		Blank,
		Empty,
		Default,
		Header,
		Footer,
		Small,
		SectionHeader,
		Normal = Default
	}
	public interface IBaseRecyclerViewAdapter {
		int GetFullItemCount();
	}
}
