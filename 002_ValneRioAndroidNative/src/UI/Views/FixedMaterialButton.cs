/*
 * Material button that ignores PerformClick calls arriving too soon after the last accepted one,
 * so a quick double tap runs the click only once.
 */
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;


namespace ValneRio.AndroidNative.UI.Views
{
    public class FixedMaterialButton : Google.Android.Material.Button.MaterialButton
    {
        private long _LastClickTime;
        /// <summary>
        /// The minimum gap between accepted clicks, in milliseconds.
        /// </summary>
        public int MultiTapDelay = 1000;

        public FixedMaterialButton(Context context)
            : base(context)
        {
            Initialize();
        }

        public FixedMaterialButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        public FixedMaterialButton(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {

        }


        public override bool PerformClick()
        {
            // ElapsedRealtime counts from boot. For example, after a click accepted at 5000 ms, a
            // call at 5600 gives 600 < 1000 and returns false; a call at 6100 passes and becomes
            // the new reference.
            if (SystemClock.ElapsedRealtime() - _LastClickTime < MultiTapDelay)
            {
                return false;
            }
            _LastClickTime = SystemClock.ElapsedRealtime();
            return base.PerformClick();
        }
    }
}
