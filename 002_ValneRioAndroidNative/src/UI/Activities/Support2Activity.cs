/*
 * Second support page: the base class fills its title and text from page number 2, and its button
 * opens the third page through the navigation service.
 */
using System;
using Android.App;
using Android.Views;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// Support page 2 of 3; next opens page 3.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class Support2Activity : SupportActivity
    {
        public static void StartActivity()
        {
            StartPage(typeof(Support2Activity));
        }

        protected override int Page => 2;

        protected override void ShowNext()
        {
            NavigationService.Instance.ShowSupport3();
        }
    }
}
