/*
 * Lets the user pick one of four weekly workout goals, then moves on to the next setup screen. The
 * view model arrives as a JSON string in the intent, and each screen deserializes its own copy.
 * The four buttons act as a single-choice group: each click stores a value in _WeeklyWorkoutGoal
 * and calls Reload, which clears every button and highlights only the chosen one. Nothing is
 * written back to the view model until Next is tapped. Click handlers are attached in OnResume and
 * detached in OnPause.
 */
using System;
using Android.App;
using Android.AppLinks;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class NewDeviceWeeklyWorkoutGoalSelectionActivity : BaseActivity
    {
        /// <summary>
        /// Copy deserialized from the intent in OnCreate. Next writes the chosen goal into its
        /// Registration and hands the whole object to the next screen.
        /// </summary>
        NewDeviceViewModel _ViewModel;

        FixedMaterialButton _NextButton;

        TextView _TitleTextView;

        /// <summary>
        /// The four choice buttons. Reload highlights at most one of them, based on
        /// _WeeklyWorkoutGoal.
        /// </summary>
        FixedMaterialButton _75MinutesModerateButton;
        FixedMaterialButton _150MinutesModerateButton;
        FixedMaterialButton _75MinutesOlympicButton;
        FixedMaterialButton _150MinutesOlympicButton;

        /// <summary>
        /// Pending selection. Each click changes only this field; the view model gets it only when
        /// Next is tapped.
        /// </summary>
        WeeklyWorkoutGoal _WeeklyWorkoutGoal;

        FixedMaterialButton _QuestionButton;

        /// <summary>
        /// Opens this screen by serializing the view model into the "ViewModel" extra, which
        /// OnCreate reads back under the same key.
        /// </summary>
        public static void StartActivity(NewDeviceViewModel viewModel)
        {
            var startIntent = new Intent(Android.App.Application.Context, typeof(NewDeviceWeeklyWorkoutGoalSelectionActivity));
            // Null properties are left out of the JSON, and properties holding default values are
            // still written, so enum fields at their default value survive the round trip.
            startIntent.PutExtra("ViewModel", Newtonsoft.Json.JsonConvert.SerializeObject(
                viewModel,
                Newtonsoft.Json.Formatting.None,
                new Newtonsoft.Json.JsonSerializerSettings
                {
                    NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore,
                    DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Include
                }));
            // The intent is started from the foreground activity that CrossCurrentActivity
            // reports, not from the application context used to build it.
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(startIntent);
        }

        /// <summary>
        /// Supplies theme and layout to the base class. The title is empty and the action bar
        /// hidden because the layout draws its own title label.
        /// </summary>
        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings()
            {
                ThemeId = Resource.Style.Theme_NoActionBar,
                ContentViewId = Resource.Layout.NewDeviceWeeklyWorkoutGoalSelectionLayout,
                ActivityTitle = string.Empty,
                HideActionBar = true,
                HideBackButton = false
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Deserializing gives this activity its own instance, so changes made here do not
            // reach the previous screen's object unless it is passed forward again.
            _ViewModel = Newtonsoft.Json.JsonConvert.DeserializeObject<NewDeviceViewModel>(Intent.GetStringExtra("ViewModel"));

            _TitleTextView = FindViewById<TextView>(Resource.Id.titleTextView);
            Style.StyleLabel_PageTitle(_TitleTextView);
            _TitleTextView.Text = Loc.GetString("registration_weekly_workout_goal_selection_title");

            _75MinutesModerateButton = FindViewById<FixedMaterialButton>(Resource.Id._75MinutesModerateButton);
            // Post runs after layout, when Height is measured; half the height is passed to the
            // style call, e.g. 48 px gives 24. Reload must follow it, because
            // StyleButton_Invert_WithBorder is also how Reload clears highlights, so without
            // Reload the selected button would lose its highlight.
            _75MinutesModerateButton.Post(() =>
            {
                Style.StyleButton_Invert_WithBorder(_75MinutesModerateButton, _75MinutesModerateButton.Height / 2);
                Reload();
            });
            _75MinutesModerateButton.Text = Loc.GetString("registration_weekly_workout_goal_selection_button_75_minutes_moderate");

            _150MinutesModerateButton = FindViewById<FixedMaterialButton>(Resource.Id._150MinutesModerateButton);
            _150MinutesModerateButton.Post(() =>
            {
                Style.StyleButton_Invert_WithBorder(_150MinutesModerateButton, _150MinutesModerateButton.Height / 2);
                Reload();
            });
            _150MinutesModerateButton.Text = Loc.GetString("registration_weekly_workout_goal_selection_button_150_minutes_moderate");

            _75MinutesOlympicButton = FindViewById<FixedMaterialButton>(Resource.Id._75MinutesOlympicButton);
            _75MinutesOlympicButton.Post(() =>
            {
                Style.StyleButton_Invert_WithBorder(_75MinutesOlympicButton, _75MinutesOlympicButton.Height / 2);
                Reload();
            });
            _75MinutesOlympicButton.Text = Loc.GetString("registration_weekly_workout_goal_selection_button_75_minutes_olympic");

            _150MinutesOlympicButton = FindViewById<FixedMaterialButton>(Resource.Id._150MinutesOlympicButton);
            _150MinutesOlympicButton.Post(() =>
            {
                Style.StyleButton_Invert_WithBorder(_150MinutesOlympicButton, _150MinutesOlympicButton.Height / 2);
                Reload();
            });
            _150MinutesOlympicButton.Text = Loc.GetString("registration_weekly_workout_goal_selection_button_150_minutes_olympic");

            _NextButton = FindViewById<FixedMaterialButton>(Resource.Id.nextButton);
            // Next is not part of the choice group, so it is styled once and Reload is not needed.
            _NextButton.Post(() =>
            {
                Style.StyleButton_Gradient(_NextButton, _NextButton.Height / 2);
            });
            _NextButton.Text = Loc.GetString("misc_next");

            // Only looked up; the button keeps its layout styling and gets a click handler in
            // OnResume.
            _QuestionButton = FindViewById<FixedMaterialButton>(Resource.Id.questionButton);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Re-read on every resume, so a selection that was clicked but not confirmed with Next
            // is replaced by the value stored in the view model.
            _WeeklyWorkoutGoal = _ViewModel.Registration.WeeklyWorkoutGoal;
            Reload();

            // Subscriptions are paired with the unsubscriptions in OnPause. Adding them twice
            // without removing them would run each handler twice per tap.
            _NextButton.Click += _NextButton_Click;
            _75MinutesModerateButton.Click += _75MinutesModerateButton_Click;
            _150MinutesModerateButton.Click += _150MinutesModerateButton_Click;
            _75MinutesOlympicButton.Click += _75MinutesOlympicButton_Click;
            _150MinutesOlympicButton.Click += _150MinutesOlympicButton_Click;
            _QuestionButton.Click += _QuestionButton_Click;
        }

        protected override void OnPause()
        {
            base.OnPause();

            _NextButton.Click -= _NextButton_Click;
            _75MinutesModerateButton.Click -= _75MinutesModerateButton_Click;
            _150MinutesModerateButton.Click -= _150MinutesModerateButton_Click;
            _75MinutesOlympicButton.Click -= _75MinutesOlympicButton_Click;
            _150MinutesOlympicButton.Click -= _150MinutesOlympicButton_Click;
            _QuestionButton.Click -= _QuestionButton_Click;
        }


        /// <summary>
        /// Each choice handler only sets the pending value and redraws; the view model is not
        /// touched here.
        /// </summary>
        void _150MinutesOlympicButton_Click(object sender, EventArgs e)
        {
            _WeeklyWorkoutGoal = WeeklyWorkoutGoal.minutes150_75min_olympic;
            Reload();
        }

        void _75MinutesOlympicButton_Click(object sender, EventArgs e)
        {
            _WeeklyWorkoutGoal = WeeklyWorkoutGoal.minutes75_75min_olympic;
            Reload();
        }

        void _150MinutesModerateButton_Click(object sender, EventArgs e)
        {
            _WeeklyWorkoutGoal = WeeklyWorkoutGoal.minutes150_150min_moderate;
            Reload();
        }

        void _75MinutesModerateButton_Click(object sender, EventArgs e)
        {
            _WeeklyWorkoutGoal = WeeklyWorkoutGoal.minutes75_150min_moderate;
            Reload();
        }

        void _NextButton_Click(object sender, EventArgs e)
        {
            // Commits the pending goal before navigating, so the next screen receives it in the
            // view model.
            _ViewModel.Registration.WeeklyWorkoutGoal = _WeeklyWorkoutGoal;

            // HR watches go to the heart rate recording screen first; other devices skip straight
            // to the GPS recording screen.
            if (Services.BLEService.Instance.IsHRWatch)
            {
                NavigationService.Instance.ShowWorkoutHeartRateRecordTimeSelection(_ViewModel);
            } else
            {
                NavigationService.Instance.ShowWorkoutGpsRecordSelection(_ViewModel);
            }
        }

        void _QuestionButton_Click(object sender, EventArgs e)
        {
            // Shows an explanatory message. The remaining arguments pass an empty string and two
            // nulls, so no extra action is configured.
            ShowInfoMessageView(
                Loc.GetString("registration_weekly_workout_goal_info_message_title"),
                Loc.GetString("registration_weekly_workout_goal_info_message_text"),
                Views.InfoMessageType.Positive,
                string.Empty,
                null,
                null);
        }

        /// <summary>
        /// Resets all four buttons with the same style call and a 0 argument, then recolours text
        /// and stroke of the single selected button.
        /// </summary>
        void Reload()
        {
            Style.StyleButton_Invert_WithBorder(_75MinutesModerateButton, 0);
            Style.StyleButton_Invert_WithBorder(_150MinutesModerateButton, 0);
            Style.StyleButton_Invert_WithBorder(_75MinutesOlympicButton, 0);
            Style.StyleButton_Invert_WithBorder(_150MinutesOlympicButton, 0);
            // A goal value not listed below leaves every button in its reset state.
            switch (_WeeklyWorkoutGoal)
            {
                case WeeklyWorkoutGoal.minutes75_150min_moderate:
                    _75MinutesModerateButton.SetTextColor(Style.COLOR_CHART_PRIMARY);
                    _75MinutesModerateButton.StrokeColor = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CHART_PRIMARY);
                    break;
                case WeeklyWorkoutGoal.minutes150_150min_moderate:
                    _150MinutesModerateButton.SetTextColor(Style.COLOR_CHART_PRIMARY);
                    _150MinutesModerateButton.StrokeColor = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CHART_PRIMARY);
                    break;
                case WeeklyWorkoutGoal.minutes75_75min_olympic:
                    _75MinutesOlympicButton.SetTextColor(Style.COLOR_CHART_PRIMARY);
                    _75MinutesOlympicButton.StrokeColor = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CHART_PRIMARY);
                    break;
                case WeeklyWorkoutGoal.minutes150_75min_olympic:
                    _150MinutesOlympicButton.SetTextColor(Style.COLOR_CHART_PRIMARY);
                    _150MinutesOlympicButton.StrokeColor = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CHART_PRIMARY);
                    break;
            }
        }
    }
}
