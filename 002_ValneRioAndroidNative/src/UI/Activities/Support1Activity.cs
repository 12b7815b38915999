using System;
using Android.App;
using Android.Views;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// Support page 1 of 3, opened from the settings; next opens page 2.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class Support1Activity : SupportActivity
    {
        public static void StartActivity()
        {
            StartPage(typeof(Support1Activity));
        }

        protected override int Page => 1;

        protected override void ShowNext()
        {
            NavigationService.Instance.ShowSupport2();
        }
    }
}
