using System;
using Android.App;
using Android.Content;
using Android.Views;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// Support page 3 of 3; done closes the support pages.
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
            // The last page closes the support pages and returns to the settings below them.
            var intent = new Intent(this, typeof(SettingsActivity));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            StartActivity(intent);
        }
    }
}
