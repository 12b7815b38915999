using System;
using Android.App;
using Android.Views;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// Support page 3 of 3; the last one closes.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class Support3Activity : SupportActivity
    {
        public static void StartActivity()
        {
            StartPage(typeof(Support3Activity));
        }

        protected override int Page => 3;

        protected override string NextButtonKey => "misc_done";

        protected override void ShowNext()
        {
            // The last page closes the support pages again.
            Finish();
        }
    }
}
