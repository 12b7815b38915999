/*
 * Base for the numbered support pages. Each subclass supplies its page number and the button's
 * action, and may replace the button's text key. The page number selects the localization keys, so
 * page 2 reads "support2_title" and "support2_text". The button handler only delegates to
 * ShowNext; it is attached in OnResume and removed in OnPause.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Plugin.CurrentActivity;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// One of the three support pages opened from the settings: title, text and a button to the next page.
    /// </summary>
    public abstract class SupportActivity : BaseActivity
    {
        private TextView _TitleTextView;
        private TextView _DescriptionTextView;
        private FixedMaterialButton _NextButton;

        protected abstract int Page { get; }

        /// <summary>
        /// Shared by the subclasses' StartActivity: the intent uses the application context and is
        /// started from the current activity.
        /// </summary>
        protected static void StartPage(Type page)
        {
            var intent = new Intent(Application.Context, page);
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        /// <summary>
        /// Default button text; a page that ends the sequence overrides it.
        /// </summary>
        protected virtual string NextButtonKey => "misc_next";

        protected abstract void ShowNext();

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme,
                ContentViewId = Resource.Layout.activity_support,
                ActivityTitle = Loc.GetString("settings_support"),
                HideActionBar = false,
                HideBackButton = false,
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _TitleTextView = FindViewById<TextView>(Resource.Id.titleTextView);
            Style.StyleLabel_PageTitle(_TitleTextView);
            // Keys are built from Page, so every subclass gets its own text from one shared
            // layout.
            _TitleTextView.Text = Loc.GetString($"support{Page}_title");

            _DescriptionTextView = FindViewById<TextView>(Resource.Id.descriptionTextView);
            Style.StyleLabel(_DescriptionTextView);
            _DescriptionTextView.Text = Loc.GetString($"support{Page}_text");

            _NextButton = FindViewById<FixedMaterialButton>(Resource.Id.nextButton);
            // Post waits for layout so Height is known; half of it as the radius gives rounded
            // ends.
            _NextButton.Post(() => { Style.StyleButton_Gradient(_NextButton, _NextButton.Height / 2); });
            _NextButton.Text = Loc.GetString(NextButtonKey);
        }

        protected override void OnResume()
        {
            base.OnResume();

            _NextButton.Click += _NextButton_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _NextButton.Click -= _NextButton_Click;
        }

        private void _NextButton_Click(object sender, EventArgs e)
        {
            ShowNext();
        }
    }
}
