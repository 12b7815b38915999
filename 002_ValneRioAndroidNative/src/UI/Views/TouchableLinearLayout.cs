/*
 * Turns clicks on the layout into a debounced callback: the view listens to its own clicks and
 * passes on at most one per second.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Opengl;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Java.Util;
using Java.Util.Logging;

namespace ValneRio.AndroidNative.UI.Views
{
    public class TouchableLinearLayout : LinearLayout, View.IOnClickListener
    {
        /// <summary>
        /// Elapsed-realtime milliseconds of the last accepted tap; ignored taps leave it unchanged.
        /// </summary>
        private long _LastClickTime;

        public TouchableLinearLayout(Context context) : base(context)
        {
            Initialize();
        }

        public TouchableLinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public TouchableLinearLayout(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public Action Action { get; set; }

        public event EventHandler Clicked;

        public Guid Guid { get; set; }

        void Initialize()
        {
            SetOnClickListener(this);
        }

        public void OnClick(View v)
        {
            // Taps at 5000 then 5600 ms: 600 < 1000, so the second is dropped; one at 6100 passes,
            // measured from 5000.
            if (SystemClock.ElapsedRealtime() - _LastClickTime < 1000)
            {
                return;
            }

            _LastClickTime = SystemClock.ElapsedRealtime();

            // The Action runs before Clicked listeners are notified.
            Action?.Invoke();
            Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
