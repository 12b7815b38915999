/*
 * Marks an info message as positive or negative in tone.
 */
using Android.Content;
using Android.Util;
using Android.Views;

namespace ValneRio.AndroidNative.UI.Views {
	public enum InfoMessageType {
		Positive,
		Negative,
	}
}
