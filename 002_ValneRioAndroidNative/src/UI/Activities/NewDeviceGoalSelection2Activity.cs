/*
 * Reads the set-up view model from the intent's JSON extra and builds the preset goals. It keeps
 * one goal flagged Selected: SelectGoal runs once in OnCreate for the starting card, then on every
 * page change. The pager adapter and the dot indicator share one pager, and the indicator moves it
 * to the starting card. The button writes the selected goal's steps into the registration. It then
 * either saves and closes, or passes the view model to the next set-up screen, depending on the
 * new-registration flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using ValneRio.AndroidNative.Adapters;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;

namespace ValneRio.AndroidNative.UI.Activities
{
    /// <summary>
    /// Daily goal step of the set-up, also opened from the settings' goals: the four preset goals
    /// as pager cards, the card shown is the one chosen, and its steps become the step goal.
    /// Set-up goes on to the heart-rate record time; editing saves and closes.
    /// </summary>
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class NewDeviceGoalSelection2Activity : BaseActivity
    {
        /// <summary>
        /// Deserialised from the "ViewModel" extra in OnCreate; it carries the registration being
        /// edited and the flag that chooses set-up or edit mode.
        /// </summary>
        private NewDeviceViewModel _ViewModel;
        /// <summary>
        /// The same list is handed to the pager adapter, and its Selected flags are what the button
        /// reads.
        /// </summary>
        private List<Goal> _Goals;

        private TextView _TitleTextView;
        private TextView _GoalNameTextView;
        private TextView _GoalDescriptionTextView;
        private ViewPager _ViewPager;
        private CirclePageIndicator _CirclePageIndicator;
        private NewDeviceGoalPagerAdapter _PagerAdapter;
        private FixedMaterialButton _NextButton;

        public static void StartActivity(NewDeviceViewModel viewModel)
        {
            var intent = new Android.Content.Intent(Application.Context, typeof(NewDeviceGoalSelection2Activity));
            // The view model travels as JSON in the extra "ViewModel", as on every set-up screen.
            intent.PutExtra("ViewModel", JsonConvert.SerializeObject(viewModel, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Include }));
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme_NoActionBar,
                ContentViewId = Resource.Layout.activity_new_device_goal_selection,
                ActivityTitle = "",
                HideActionBar = true,
                HideBackButton = false,
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _ViewModel = JsonConvert.DeserializeObject<NewDeviceViewModel>(Intent.GetStringExtra("ViewModel"));

            _TitleTextView = FindViewById<TextView>(Resource.Id.titleTextView);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("registration_goal_title");

            _GoalNameTextView = FindViewById<TextView>(Resource.Id.goalNameTextView);
            Style.StyleLabel_CardTitle(_GoalNameTextView);
            _GoalDescriptionTextView = FindViewById<TextView>(Resource.Id.goalDescriptionTextView);
            Style.StyleLabel(_GoalDescriptionTextView);

            // The stored step goal picks the first card; without one the first, lightest goal.
            _Goals = new GoalViewModel().Items.ToList();
            // A stored step goal that matches no preset makes FindIndex return -1, which Math.Max
            // turns into card 0.
            var selectedIndex = Math.Max(0, _Goals.FindIndex(g => g.StepsGoal == _ViewModel.Registration.StepsGoal));

            _ViewPager = FindViewById<ViewPager>(Resource.Id.viewpager);
            _PagerAdapter = new NewDeviceGoalPagerAdapter(SupportFragmentManager, _Goals);
            _ViewPager.Adapter = _PagerAdapter;

            _CirclePageIndicator = FindViewById<CirclePageIndicator>(Resource.Id.circles);
            // Besides wiring the dots to the pager, this sets the pager's current item to the
            // starting card.
            _CirclePageIndicator.SetViewPager(_ViewPager, selectedIndex);
            _CirclePageIndicator.SetSnap(true);
            // Called directly because the PageSelected handler is attached only in OnResume;
            // without it the starting card's goal would not be flagged, and the button reads the
            // flags.
            SelectGoal(selectedIndex);

            _NextButton = FindViewById<FixedMaterialButton>(Resource.Id.nextButton);
            _NextButton.Post(() => { Style.StyleButton_Gradient(_NextButton, _NextButton.Height / 2); });
            // Set-up mode labels the button "next", editing labels it "save".
            _NextButton.Text = Loc.GetString(_ViewModel.NewDeviceRegistration ? "misc_next" : "misc_save");
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Both handlers are attached here and removed in OnPause, so each fires once per
            // event.
            _ViewPager.PageSelected += _ViewPager_PageSelected;
            _NextButton.Click += _NextButton_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _ViewPager.PageSelected -= _ViewPager_PageSelected;
            _NextButton.Click -= _NextButton_Click;
        }

        private void _ViewPager_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            SelectGoal(e.Position);
        }

        /// <summary>
        /// Marks the goal at the index as the only selected one and restyles the live cards.
        /// </summary>
        private void SelectGoal(int index)
        {
            // Clearing every other flag in the same pass leaves exactly one goal for First in the
            // click handler to find.
            for (var i = 0; i < _Goals.Count; i++)
            {
                _Goals[i].Selected = i == index;
            }

            _GoalNameTextView.Text = _Goals[index].Name;
            // With n0, 10000 steps shows as "10,000" under an English culture, followed by the
            // localized word for steps.
            _GoalDescriptionTextView.Text = $"{_Goals[index].StepsGoal:n0} {Loc.GetString("misc_steps")}";
            // Rebinds the cards so their look follows the new Selected flags.
            _PagerAdapter.NotifyDataSetChanged();
        }

        private async void _NextButton_Click(object sender, EventArgs e)
        {
            _ViewModel.Registration.StepsGoal = _Goals.First(g => g.Selected).StepsGoal;

            // Outside set-up the goal is saved and the screen closes; in set-up nothing is saved
            // here and the view model goes on to the next screen.
            if (!_ViewModel.NewDeviceRegistration)
            {
                await _ViewModel.SaveGoalsAsync();
                Finish();
            }
            else
            {
                NavigationService.Instance.ShowNewDeviceHeartRateRecordTimeSelection(_ViewModel);
            }
        }
    }
}
