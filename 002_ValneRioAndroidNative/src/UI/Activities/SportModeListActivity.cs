/*
 * Lists recorded sport-mode sessions and the controls around them. StartActivity chooses either a
 * vertical slide without the tab bar or a horizontal slide with it, and passes that choice as an
 * intent extra that Initialize reads. On each resume the list, button and wizard handlers are
 * attached, and ReloadSessionList refills the adapter, sets the week summary's visibility and may
 * open the sport-mode wizard; OnPause detaches the same handlers. The static SportModeWizardShown
 * flag is shared by all instances, so once it is set an empty list no longer opens the wizard by
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Transitions;
using AndroidX.CardView.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Util;
using AndroidX.RecyclerView.Widget;
using Plugin.CurrentActivity;
using ValneRio.AndroidNative.Adapters;
using ValneRio.AndroidNative.UI.Views;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Core.NetStandard.ViewModels;
using Android.Text;
using ValneRio.AndroidNative.Utils;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.AdjustPan)]
    public class SportModeListActivity : BaseActivity
    {
        private NativeDashboardViewModel _ViewModel;

        private SportModeWeekView _SportModeWeekView;

        private RecyclerView _RecyclerView;
        private LinearLayoutManager _LinearLayoutManager;
        private SportModeListAdapter _ListAdapter;

        /// <summary>
        /// Set from the ShowTabBar extra in Initialize. StartActivity adds that extra only when
        /// slideUp is false.
        /// </summary>
        private bool _ShowTabBar = false;

        private FixedMaterialButton _StartButton;
        private FixedMaterialButton _EndButton;

        private FixedMaterialButton _WizardButton;
        /// <summary>
        /// Set by the wizard button and by the first automatic opening in ReloadSessionList.
        /// </summary>
        public static bool SportModeWizardShown = false;


        public static void StartActivity(bool slideUp = true)
        {
            Intent intent = new Intent(Application.Context, typeof(SportModeListActivity));
            if (slideUp)
            {
                CrossCurrentActivity.Current.Activity.StartActivity(intent);
                CrossCurrentActivity.Current.Activity.OverridePendingTransition(Resource.Animation.slide_in_up, Resource.Animation.slide_out_up);
            }
            else
            {
                intent.PutExtra("ShowTabBar", true);
                CrossCurrentActivity.Current.Activity.StartActivity(intent);
                CrossCurrentActivity.Current.Activity.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
            }
        }

        protected override ActivitySettings Initialize()
        {
            _ShowTabBar = Intent.GetBooleanExtra("ShowTabBar", false);

            return new ActivitySettings()
            {
                ThemeId = Resource.Style.AppTheme,
                ContentViewId = Resource.Layout.activity_sportmode_list,
                ActivityTitle = "",
                ShowTabBar = _ShowTabBar,
                HideActionBar = true,
                HideBackButton = true,
                ShowCloseBackButton = true,
            };
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            _ViewModel = new NativeDashboardViewModel();

            base.OnCreate(savedInstanceState);

            _SportModeWeekView = FindViewById<SportModeWeekView>(Resource.Id.sportModeWeekView);

            _RecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _LinearLayoutManager = new LinearLayoutManager(this);
            _RecyclerView.SetLayoutManager(_LinearLayoutManager);
            _ListAdapter = new SportModeListAdapter();
            _RecyclerView.SetAdapter(_ListAdapter);

            _StartButton = FindViewById<FixedMaterialButton>(Resource.Id.startButton);
            _StartButton.Text = "Start Logging";

            _EndButton = FindViewById<FixedMaterialButton>(Resource.Id.endButton);
            _EndButton.Text = "Stop Logging";

            _WizardButton = FindViewById<FixedMaterialButton>(Resource.Id.wizardButton);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            // When the tab bar is shown, the bottom navigation item with id 2 is selected before
            // base.OnResume runs.
            if (_ShowTabBar)
            {
                _BottomNavigationView.SelectedItemId = 2;
            }

            base.OnResume();

            _ListAdapter.ItemSelected += _ListAdapter_ItemSelected;
            _ListAdapter.ItemDeleted += _ListAdapter_ItemDeleted;

            _StartButton.Click += _StartButton_Click;
            _EndButton.Click += _EndButton_Click;

            _WizardButton.Click += _WizardButton_Click;

            ReloadSessionList();
        }

        protected override void OnPause()
        {
            _ListAdapter.ItemSelected -= _ListAdapter_ItemSelected;

            _StartButton.Click -= _StartButton_Click;
            _EndButton.Click -= _EndButton_Click;

            _ListAdapter.ItemDeleted -= _ListAdapter_ItemDeleted;

            _WizardButton.Click -= _WizardButton_Click;

            base.OnPause();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }

        /// <summary>
        /// Marks the wizard as shown, so after the user opens it by hand an empty list does not
        /// open it again.
        /// </summary>
        private void _WizardButton_Click(object sender, EventArgs e)
        {
            SportModeWizardShown = true;
            NavigationService.Instance.ShowSportModeWizard();
        }

        /// <summary>
        /// Deletion waits for the user to confirm. On OK, a wait indicator surrounds the view
        /// model's delete. The list reloads only when the delete reports success, and the indicator
        /// is hidden either way.
        /// </summary>
        private void _ListAdapter_ItemDeleted(object sender, SportModeListItem e)
        {
            MainApplication.Instance.ShowAlert(new Message(Loc.GetString("Are you sure you want to delete?"), string.Empty)
            {
                OkButtonText = Loc.GetString("Delete"),
                CancelButtonText = Loc.GetString("Cancel"),
                OkAction = () =>
                {
                    ShowWait();

                    bool success = _ViewModel.DeleteSportItem(e);

                    if (success)
                    {
                        ReloadSessionList();
                    }

                    HideWait();
                },
                CancelAction = null,
            });
        }

        /// <summary>
        /// This only stops the location service. The list is not refreshed here; it reloads on the
        /// next resume.
        /// </summary>
        private void _EndButton_Click(object sender, EventArgs e)
        {
            MainApplication.StopLocationService();
        }

        private void _StartButton_Click(object sender, EventArgs e)
        {
            MainApplication.StartLocationService();
        }

        /// <summary>
        /// parentItem is the row's view. Its sportModeView child is passed to navigation together
        /// with the session item.
        /// </summary>
        private void _ListAdapter_ItemSelected(SportModeListItem item, object parentItem)
        {
            View view = parentItem as View;

            SportModeView sportModeView = view.FindViewById<SportModeView>(Resource.Id.sportModeView);

            NavigationService.Instance.ShowSportModeDetail(item, sportModeView);
        }

        /// <summary>
        /// Sessions come from the device source for the view model's current period. The adapter
        /// gets its own copy through ToList, while sportModeListItems is later passed to the week
        /// summary. The adapter is set again and notified so the RecyclerView redraws.
        /// </summary>
        private void ReloadSessionList()
        {
            var items = _ViewModel.GetSportModeSessions(HealthDataSource.Device, _ViewModel.CurrentPeriodDataType);
            List<SportModeListItem> sportModeListItems = new List<SportModeListItem>();
            sportModeListItems.AddRange(items);
            _ListAdapter.Items = sportModeListItems.ToList();
            _RecyclerView.SetAdapter(_ListAdapter);
            _ListAdapter.NotifyDataSetChanged();

            // The week view starts visible and is hidden for an empty list. A non-null week item
            // below makes it visible again and reloads it, and a null week item hides it.
            _SportModeWeekView.Visibility = ViewStates.Visible;

            if (_ListAdapter.Items.Count == 0)
            {
                _SportModeWeekView.Visibility = ViewStates.Gone;

                // An empty list opens the wizard only if the flag is not yet set, and the flag is
                // set before the wizard is opened.
                if (!SportModeWizardShown)
                {
                    SportModeWizardShown = true;
                    NavigationService.Instance.ShowSportModeWizard();
                }

            }
            
            SportModeWeekItem sportModeWeekItem = _ViewModel.GetSportModeWeekData(sportModeListItems);

            if(sportModeWeekItem == null)
            {
                _SportModeWeekView.Visibility = ViewStates.Gone;
                return;
            }

            _SportModeWeekView.Visibility = ViewStates.Visible;
            _SportModeWeekView.Reload(sportModeWeekItem);
        }
    }
}
