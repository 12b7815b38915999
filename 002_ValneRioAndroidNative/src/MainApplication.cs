/*
 * Holds the Android app's process-wide state and platform helpers behind one shared instance.
 * OnCreate wires up logging, dependency registrations, branding, storage, localization and
 * navigation services. It then builds the AppBackgrounded and AppStarted callbacks: the first
 * disconnects the Bluetooth device and uploads the log, the second reconnects and resyncs the
 * device's clock. A static LocationServiceConnection, created in OnCreate, is shared by the static
 * StartLocationService and StopLocationService and by the LocationService property. Alert,
 * clipboard, email, URL and phone-call helpers act through the activity that CrossCurrentActivity
 * reports as current.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Resources;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Core.Util;
using Google.Android.Material.Snackbar;
using Microsoft.AppCenter;
using Naxam.Mapbox.Geojson;
using Newtonsoft.Json;
using Plugin.CurrentActivity;
using ValneRio.AndroidNative.UI.Activities;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard;
using ValneRio.Core.NetStandard.HealtInterface;
using ValneRio.Core.NetStandard.Interfaces;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;
using ValneRio.Services;
using Application = Android.App.Application;
using Message = ValneRio.Core.NetStandard.Models.Message;
using Trace = Plugin.BLE.Abstractions.Trace;
using Uri = Android.Net.Uri;

namespace ValneRio.AndroidNative
{
    public class MainApplication
    {
        /// <summary>
        /// Static so the static Start/StopLocationService methods can reach it. It stays null until
        /// OnCreate runs, so both depend on OnCreate having been called first.
        /// </summary>
        protected static LocationServiceConnection locationServiceConnection;
        public Dictionary<string, string> LaunchNotificationData;

        public Pair TransitionPair;

        public Application Application;
        /// <summary>
        /// Set true by AppBackgrounded and false by AppStarted. AppStarted sets it at once, before
        /// its background reconnect task finishes.
        /// </summary>
        public bool IsBackgrounded;
        /// <summary>
        /// Guards InitializeAzure so that later calls return true without repeating the work.
        /// </summary>
        private bool _AzureInitialized;

        #region Lifecycle / Background Logic

        /// <summary>
        /// Both callbacks stay null until OnCreate assigns them.
        /// </summary>
        public Action AppBackgrounded;
        public Action AppStarted;
        /// <summary>
        /// True while the reconnect task started by AppStarted is still running, and cleared on the
        /// exit paths of that task.
        /// </summary>
        public bool AppStartedConnecting = false;

        /// <summary>
        /// The private constructor leaves NestedSingleton as the only place an instance is created.
        /// </summary>
        private MainApplication()
        {
        }

        public static MainApplication Instance
        {
            get { return NestedSingleton.singleton; }
        }

        public BaseActivity CurrentActivity
        {
            get
            {
                // Yields null when there is no current activity or it is not a BaseActivity.
                // Members that dereference this property then throw.
                return Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity as BaseActivity;
            }
        }

        public bool IsTablet
        {
            get
            {
                var metrics = Android.Content.Res.Resources.System.DisplayMetrics;
                // Xdpi and Ydpi are floats, so pixels divided by dpi gives fractional inches
                // instead of integer division.
                var widthInInches = metrics.WidthPixels / metrics.Xdpi;
                var heightInInches = metrics.HeightPixels / metrics.Ydpi;
                var diagonalInInches = Math.Sqrt(
                    (widthInInches * widthInInches) +
                    (heightInInches * heightInInches));

                // Example: 1080x1920 at 420 dpi gives 2.57 by 4.57 inches and a diagonal of about
                // 5.24, so it counts as a phone. 1200x1920 at 240 dpi gives 5 by 8 inches and a
                // diagonal of about 9.43, so it counts as a tablet.
                if (diagonalInInches >= 6.5)
                {
                    //7 inches and 6.56 inches is considered a tablet
                    return true;
                }
                else
                {
                    //less then the above 6.5 inches is considered a phone
                    return false;
                }
            }
        }

        /// <summary>
        /// The order matters. The logger and its native sink come first so later steps can log. The
        /// storage services are initialized before AppBackgrounded can use them. The Application
        /// field must already be set, because it is handed to CrossCurrentActivity.Init.
        /// </summary>
        public void OnCreate()
        {
            HealthDataService.Instance.Native = true;

            // Routes every LogService line to the Android system log under a fixed tag.
            LogService.Instance.NativeLogger = (s) => { Android.Util.Log.Info("RENSAVEL", s); };

            DependencyContainer.Register<IDeviceService, DeviceService>();
            DependencyContainer.Register<IToastMessage, ToastMessageAndroid>();
            DependencyContainer.Register<IHealthData, HealthData>();
            LogService.Instance.Initialize(new AppCenterFactory("<appcenter-app-secret>"));

            // Sends the BLE plugin's trace output into LogService, formatting the text with its
            // arguments first.
            Trace.TraceImplementation = (text, parms) =>
            {
                LogService.Instance.LogWrite(string.Format(text, parms));
            };

            var brandData = new BrandData();
            brandData.LoadBrand(BrandDataType.Rensavel);
            ContextService.Instance.BrandData = brandData;

            // Accepts a server certificate only when the platform's own validation reported no
            // policy errors.
            ServicePointManager.ServerCertificateValidationCallback +=
                (o, cert, chain, errors) => errors == SslPolicyErrors.None;

            NavigationService.Instance.UINavigationService = new Navigation();

            SecureDataStorageService.Instance.Initialize(new SecureDataStorageFactory());

            LocalizationService.Instance.Initialize(Loc.Instance);

            DataStorageService.Instance.Initialize(new DataStorageFactory(), new AzureCloudStorage());

            InitializeAzure();

            // Runs when the app goes to the background. It clears the reconnect flag first so a
            // half-finished AppStarted reconnect is no longer reported as in progress.
            AppBackgrounded = () =>
            {
                AppStartedConnecting = false;
                BLEService.Instance.Disconnect(() => { LogService.Instance.LogWrite("AppBackgrounded.Device disconnected"); }, false);

                // The log upload runs only when a device id is stored, because that id is part of
                // the remote file name. For example, with Log, user 42 and device ABC, the local
                // file is LogService's "Log.txt" and the remote name is "Log-42-ABC.data".
                if (!string.IsNullOrEmpty(SecureDataStorageService.Instance.DeviceId))
                {
                    DataStorageService.Instance.CloudStorageService.UploadFile(
                        $"{DataStorageType.Log}.txt",
                        $"{DataStorageType.Log}-{ContextService.Instance.UserId}-{SecureDataStorageService.Instance.DeviceId}.data");
                }

                IsBackgrounded = true;

                var currentActivity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity as BaseActivity;
                // Clears the sport-mode badge and the keep-screen-on flag on the current activity.
                // Both calls are skipped when that activity is not a BaseActivity.
                currentActivity?.SetSportModeBadge(false);
                currentActivity?.Window.ClearFlags(Android.Views.WindowManagerFlags.KeepScreenOn);
            };

            // Runs when the app returns to the foreground. The reconnect happens on the thread
            // pool so the caller is not held up by the delays.
            AppStarted = () =>
            {
                Task.Run(async () =>
                {
                    try
                    {
                        AppStartedConnecting = true;

                        // Waits three seconds before checking the device state.
                        await Task.Delay(3000);

                        // Makes the BLE plugin post its main-thread work through whichever
                        // activity is current when the work runs.
                        Plugin.BLE.Abstractions.DeviceBase.MainThreadCallback = (action) =>
                        {
                            Plugin.CurrentActivity.CrossCurrentActivity.Current?.Activity?.RunOnUiThread(action);
                        };

                        // Reconnects only when a device is paired and not already connected. Every
                        // path clears AppStartedConnecting (the connected one once the sport-mode
                        // state has answered), so the flag never stays set once no reconnect is
                        // under way.
                        if (!BLEService.Instance.DeviceConnected && BLEService.Instance.DevicePaired)
                        {
                            // The activity is captured here, before connecting. The badge later
                            // updates this activity, even if another one has become current by
                            // then.
                            var activity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity as BaseActivity;
                            BLEService.Instance.ConnectDevice(false, async (BLEService.ConnectResult obj) =>
                            {
                                if (obj == BLEService.ConnectResult.Connected)
                                {
                                    // After a successful connect, the device clock is set to UTC
                                    // and then to the local hour and minute.
                                    await BLEService.Instance.SetRTCUTC();
                                    var now = DateTime.Now;
                                    await BLEService.Instance.SetTimeDirect(now.Hour, now.Minute);

                                    await BLEService.Instance.ReadSportModeStateRunning((result) =>
                                   {
                                       // The flag is cleared as soon as the sport-mode state
                                       // answers, before the two-second wait.
                                       AppStartedConnecting = false;
                                       Task.Run(async () =>
                                       {
                                           try
                                           {
                                               await Task.Delay(2000);

                                               activity?.RunOnUiThread(() =>
                                                {
                                                    // The badge shows only when a result came back and
                                                    // it reports Running. A null result turns the badge
                                                    // off.
                                                    activity?.SetSportModeBadge((result != null && result.Running));
                                                });
                                           }
                                           catch
                                           {

                                           }
                                       });
                                   });
                                } else if (obj != BLEService.ConnectResult.Incompatible)
                                {
                                    // Any result other than Connected or Incompatible clears the
                                    // flag here. Incompatible leaves it as it is in this callback.
                                    AppStartedConnecting = false;
                                }
                            }, true, false);
                        }
                        else
                        {
                            AppStartedConnecting = false;
                        }
                    }
                    catch
                    {
                        // An exception anywhere in the task still clears the flag.
                        AppStartedConnecting = false;
                    }
                });

                // Runs right after the task is queued, not after the reconnect finishes.
                IsBackgrounded = false;
            };

            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(Application);

            // Location Servie
            locationServiceConnection = new LocationServiceConnection(null);

            locationServiceConnection.ServiceConnected += (object sender, ServiceConnectedEventArgs e) =>
            {
                LogService.Instance.LogWrite("Service Connected");
                LocationServiceConnected(this, e);
            };
        }

        /// <summary>
        /// Starts with an empty delegate so that raising the event with no subscribers does not hit
        /// a null reference.
        /// </summary>
        public event EventHandler<ServiceConnectedEventArgs> LocationServiceConnected = delegate { };

        public BackgroundLocationService LocationService
        {
            get
            {
                try
                {
                    // Returns null when the service is not bound yet. Any exception while reading
                    // the binder also yields null instead of propagating.
                    return locationServiceConnection.Binder == null ? null : locationServiceConnection.Binder.Service;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Being async void, callers cannot await it, and an exception after the first await does
        /// not reach them. It returns at once if a registration is already in memory.
        /// </summary>
        public async void LoadApplicationDataAsync()
        {
            if (ContextService.Instance.Registration != null)
            {
                return;
            }

            var storageRegistration = await SecureDataStorageService.Instance.DataStorageFactory.LoadAsync(
                SecureDataStorageType.Registration,
                ContextService.Instance.UserId,
                SecureDataStorageRegistrationKeys.Registration.ToString());

            // A missing or empty stored registration leaves the context unchanged.
            if (!string.IsNullOrEmpty(storageRegistration))
            {
                ContextService.Instance.Registration = JsonConvert.DeserializeObject<Registration>(storageRegistration);

                // NOTE: AD-HOC Migration: Check for userSettings != null and migrate data on const change
                var storageUserSettings = DataStorageService.Instance.DataStorageFactory.Load(
                   DataStorageType.UiSettings,
                   ContextService.Instance.UserId,
                   DataStorageSettings.UserSettings.ToString());

                // With no UserSettings marker in UI settings, the user's stored goals, secure UI
                // settings and registration are deleted and the in-memory registration is cleared.
                // The marker is written as "true" first, so this wipe happens once per user.
                if (string.IsNullOrEmpty(storageUserSettings))
                {
                    DataStorageService.Instance.DataStorageFactory.Save(
                        DataStorageType.UiSettings,
                        ContextService.Instance.UserId,
                        DataStorageSettings.UserSettings.ToString(),
                        "true");

                    SecureDataStorageService.Instance.DataStorageFactory.Delete(
                        SecureDataStorageType.Goals,
                        ContextService.Instance.UserId);

                    SecureDataStorageService.Instance.DataStorageFactory.Delete(
                        SecureDataStorageType.UiSettings,
                        ContextService.Instance.UserId);

                    SecureDataStorageService.Instance.DataStorageFactory.Delete(
                        SecureDataStorageType.Registration,
                        ContextService.Instance.UserId);

                    ContextService.Instance.Registration = null;                    
                }
                else
                {
                    // Deserializing can yield null, for example when the stored JSON is "null".
                    // Health data is loaded only for a non-null registration.
                    if (ContextService.Instance.Registration != null)
                    {
                        HealthDataService.Instance.LoadDataFromStorage();
                    }
                }
            }
        }

        public static void StartLocationService()
        {
            // Runs on the thread pool through an explicitly started Task, so the caller returns
            // before the service is started or bound.
            new Task(() =>
            {
                LogService.Instance.LogWrite($"Calling StartService");

                // Starts the service IF it is not already started
                if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O)
                {
                    // From Android 8.0 (API 26), a service started while the app may be in the
                    // background has to be started as a foreground service.
                    Application.Context.StartForegroundService(new Intent(Android.App.Application.Context, typeof(BackgroundLocationService)));
                }
                else
                {
                    Application.Context.StartService(new Intent(Android.App.Application.Context, typeof(BackgroundLocationService)));
                }

                // Attach to the service
                var locationServiceIntent = new Intent(Application.Context, typeof(BackgroundLocationService));
                LogService.Instance.LogWrite($"Calling service binding");
                // AutoCreate creates the service for this binding if it is not running. The
                // connection's ServiceConnected event then raises LocationServiceConnected.
                Application.Context.BindService(locationServiceIntent, locationServiceConnection, Bind.AutoCreate);

                LocationEntryLogger.Instance.StartLogging();

            }).Start();
        }

        /// <summary>
        /// Marks the connection as no longer running, unbinds it, and then stops the service itself
        /// if a binder still returns one. Any exception in these steps is swallowed, so the
        /// location logger is stopped in every case.
        /// </summary>
        public static void StopLocationService()
        {
            try
            {
                LogService.Instance.LogWrite("StopLocationService");


                if (locationServiceConnection != null)
                {
                    locationServiceConnection.ServiceRunning = false;
                    LogService.Instance.LogWrite($"Unbinding from LocationService");
                    Application.Context.UnbindService(locationServiceConnection);
                    locationServiceConnection.DisconnectService();
                }

                if (Instance.LocationService != null)
                {
                    LogService.Instance.LogWrite($"Stopping the LocationService");

                    // LocationService is read twice here. Each read goes through the binder again
                    // and can return null if the binder is gone.
                    Instance.LocationService.StopSelf();
                }
            }
            catch
            {


            }

            // StopLogging runs on the thread pool and is not awaited, so this method returns
            // before logging has stopped.
            Task.Run(async () => await LocationEntryLogger.Instance.StopLogging());
        }
        #endregion

        /// <summary>
        /// Stores the text as plain-text primary clip data on the current activity's clipboard
        /// service, with a fixed label.
        /// </summary>
        public void CopyToClipboard(string text)
        {
            var clipboard = (ClipboardManager)CurrentActivity.GetSystemService(Context.ClipboardService);
            var clip = ClipData.NewPlainText("Copied text", text);

            clipboard.PrimaryClip = clip;
        }

        public void HideKeyboard()
        {
            CurrentActivity.HideKeyboard();
        }

        public void SendEmail(string to, string subject, string text)
        {
            // ACTION_SENDTO with a mailto URI limits the choice to apps that handle email
            // addresses. The chooser lets the user pick one of them.
            var intent = new Intent(Intent.ActionSendto);
            intent.SetData(Uri.Parse($"mailto:{to}"));
            intent.PutExtra(Intent.ExtraSubject, subject);
            intent.PutExtra(Intent.ExtraText, text);

            try
            {
                Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(Intent.CreateChooser(intent, "Send email"));
            }
            catch (Exception)
            {
                // The title and text go through the Message overload, which passes them to
                // Loc.GetString.
                ShowAlert("Mail not supported", "Can't send mail from this device");
            }
        }

        public void OpenUrl(string url)
        {
            var uri = global::Android.Net.Uri.Parse(url);
            // ACTION_VIEW hands the parsed URI to whatever app is registered for its scheme.
            var intent = new Intent(Intent.ActionView, uri);
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        private void UIDialogService_EndWaiting(object sender, EventArgs e)
        {
            var currentActivity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity as BaseActivity;
            currentActivity?.HideWait();
        }

        private void UIDialogService_StartWaiting(object sender, EventArgs e)
        {
            var currentActivity = Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity as BaseActivity;
            currentActivity?.ShowWait();
        }

        /// <summary>
        /// Returns true on the first call and on every later one once the flag is set. The catch
        /// logs the exception to App Center, if that logger exists, and returns false.
        /// </summary>
        public bool InitializeAzure()
        {
            if (_AzureInitialized)
            {
                return true;
            }

            try
            {
                _AzureInitialized = true;

                return true;
            }
            catch (Exception exception)
            {
                LogService.Instance.AppCenter?.TrackError(exception);

                return false;
            }
        }

        public void ShowAlert(string title, string message)
        {
            ShowAlert(new Message(title, message));
        }

        /// <summary>
        /// Runs on the UI thread, so it can be called from any thread. Title, description and
        /// button labels are passed through Loc.GetString before display.
        /// </summary>
        public void ShowAlert(Message message)
        {
            UiThreadUtil.RunOnUiThread(() =>
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(Instance.CurrentActivity);

                builder.SetTitle(Loc.GetString(message.Title));
                builder.SetMessage(Loc.GetString(message.Description));

                if (!string.IsNullOrEmpty(message.OkButtonText))
                {
                    builder.SetPositiveButton(Loc.GetString(message.OkButtonText), (senderAlert, args) =>
                   {
                       message.OkAction?.Invoke();
                   });
                }

                if (!string.IsNullOrEmpty(message.CancelButtonText))
                {
                    builder.SetNegativeButton(Loc.GetString(message.CancelButtonText), (senderAlert, args) =>
                    {
                        message.CancelAction?.Invoke();
                    });
                }

                // With neither label given, a localized OK button that only dismisses the dialog
                // is added, so the dialog can always be closed.
                if (string.IsNullOrEmpty(message.OkButtonText) && string.IsNullOrEmpty(message.CancelButtonText))
                {
                    builder.SetPositiveButton(Loc.GetString("misc_ok"), (senderAlert, args) =>
                    {

                    });
                }

                AlertDialog dialog = builder.Create();

                dialog.Show();

                // Dialog buttons exist only after Show, which is why styling follows it.
                var okButton = dialog.GetButton((int)DialogButtonType.Positive);
                okButton.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);

                okButton.SetTextColor(Style.COLOR_BUTTON_CONTENT);
                Style.StyleButton_Gradient(okButton);

                var cancelButton = dialog.GetButton((int)DialogButtonType.Negative);
                var cancelParam = new LinearLayout.LayoutParams(cancelButton.LayoutParameters);
                // Adds a 10 dp right margin to the cancel button, which sets it apart from the OK
                // button.
                cancelParam.SetMargins(0, 0, Extensions.dpToPx(10), 0);
                cancelButton.LayoutParameters = cancelParam;
                cancelButton.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_GRAY_LIGHT);
                cancelButton.SetTextColor(Style.COLOR_BLACK);
            });
        }

        /// <summary>
        /// Reports the choice through actionFinish: true for the positive button, false for the
        /// negative one. Unlike the Message overload, it does not switch to the UI thread and does
        /// not localize its texts.
        /// </summary>
        public void ShowAlert(string dialogTitle, string dialogMessage, string dialogPositiveBtnLabel, string dialogNegativeBtnLabel, Action<bool> actionFinish)
        {
            TaskCompletionSource<string> tcsDialogResponse = new TaskCompletionSource<string>();

            AlertDialog.Builder builder = new AlertDialog.Builder(Instance.CurrentActivity);

            builder.SetTitle(dialogTitle);
            builder.SetMessage(dialogMessage);

            builder.SetPositiveButton(dialogPositiveBtnLabel, (senderAlert, args) => actionFinish?.Invoke(true));

            builder.SetNegativeButton(dialogNegativeBtnLabel, (senderAlert, args) => actionFinish?.Invoke(false));

            AlertDialog dialog = builder.Create();
            dialog.Show();

            var okButton = dialog.GetButton((int)DialogButtonType.Positive);
            okButton.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);

            okButton.SetTextColor(Style.COLOR_BUTTON_CONTENT);
            Style.StyleButton_Gradient(okButton);

            var cancelButton = dialog.GetButton((int)DialogButtonType.Negative);
            var cancelParam = new LinearLayout.LayoutParams(cancelButton.LayoutParameters);
            cancelParam.SetMargins(0, 0, Extensions.dpToPx(10), 0);
            cancelButton.LayoutParameters = cancelParam;
            cancelButton.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_GRAY_LIGHT);
            cancelButton.SetTextColor(Style.COLOR_BLACK);
        }

        /// <summary>
        /// A single-button dialog whose button runs actionFinish. Like the overload above, it must
        /// be called on the UI thread.
        /// </summary>
        public void ShowAlert(string dialogTitle, string dialogMessage, string dialogPositiveBtnLabel, Action actionFinish)
        {
            TaskCompletionSource<string> tcsDialogResponse = new TaskCompletionSource<string>();

            AlertDialog.Builder builder = new AlertDialog.Builder(Instance.CurrentActivity);

            builder.SetTitle(dialogTitle);
            builder.SetMessage(dialogMessage);

            builder.SetPositiveButton(dialogPositiveBtnLabel, (senderAlert, args) => actionFinish?.Invoke());

            AlertDialog dialog = builder.Create();

            dialog.Show();

            var okButton = dialog.GetButton((int)DialogButtonType.Positive);
            okButton.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Style.COLOR_CARD_BACKGROUND);
            okButton.SetTextColor(Style.COLOR_BUTTON_CONTENT);
            Style.StyleButton_Gradient(okButton);
        }

        private void UIDialogService_ShowMessage(object sender, Message e)
        {
            ShowAlert(e);
        }

        private void UIDialogService_ShowToastMessage(object sender, ToastMessage e)
        {
            ShowToast(e.Message, e.Type, e.Style, e.Duration);
        }

        /// <summary>
        /// Marshals to the UI thread and hands every option to ToastMessageBuilder. By default it
        /// shows a short info toast with the default line height.
        /// </summary>
        public void ShowToast(
            string message,
            ToastMessageViewType type = ToastMessageViewType.NotSet,
            ToastMessageViewStyle style = ToastMessageViewStyle.Info,
            ToastMessageViewDuration duration = ToastMessageViewDuration.Short,
            ToastMessageViewLineHeight lineHeight = ToastMessageViewLineHeight.Default,
            UI.Views.ToastMessageView.UrlTouchedEventHandler urlTouchedAction = null)
        {
            UiThreadUtil.RunOnUiThread(() => ToastMessageBuilder.Instance.ShowToast(message, type, style, duration, lineHeight, urlTouchedAction));
        }

        public string GetDeviceId()
        {
            // Reads Settings.Secure.ANDROID_ID through the current activity's content resolver.
            return Android.Provider.Settings.Secure.GetString(Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity.ContentResolver,
                                                   Android.Provider.Settings.Secure.AndroidId);
        }

        /// <summary>
        /// Retries the number that GetCallPermission stored while asking for permission, then
        /// clears it. A second call therefore does nothing.
        /// </summary>
        public void Call()
        {
            if (_LastCalledNumberUri != null)
            {
                this.Call(_LastCalledNumberUri);
            }

            _LastCalledNumberUri = null;
        }

        public void Call(Uri uri)
        {
            // at 5.0 permission could be at setup
            if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.M)
            {
                this.CallProcess(uri);
            }
            else
            {
                this.GetCallPermission(uri);
            }
        }

        /// <summary>
        /// Set only when a permission request is made, and used by Call() with no arguments.
        /// </summary>
        Uri _LastCalledNumberUri;
        private void CallProcess(Uri uri)
        {
            // ACTION_CALL dials right away instead of opening the dialer, which is why CALL_PHONE
            // permission is checked first.
            using (var intent = new Intent(Intent.ActionCall))
            {
                intent.SetData(uri);
                Instance.CurrentActivity.StartActivity(intent);
            }
        }

        /// <summary>
        /// There are three outcomes. With the permission granted, the call is placed. When a
        /// rationale should be shown, a snackbar explains it and its OK action asks for the
        /// permission. Otherwise the permission is asked for at once. Both of the asking paths keep
        /// the URI for Call() and use request code 1.
        /// </summary>
        void GetCallPermission(Uri uri)
        {
            if (ContextCompat.CheckSelfPermission(CurrentActivity,
                    Android.Manifest.Permission.CallPhone) ==
                Android.Content.PM.Permission.Granted)
            {
                this.CallProcess(uri);
            }
            else if (AndroidX.Core.App.ActivityCompat
                .ShouldShowRequestPermissionRationale(CurrentActivity,
                    Android.Manifest.Permission.CallPhone))
            {
                _LastCalledNumberUri = uri;
                Snackbar.Make(CurrentActivity.RootFrameLayout,
                        "Call permissions are needed.",
                        Snackbar.LengthIndefinite)
                    .SetAction("OK", delegate (Android.Views.View v)
                        {
                            AndroidX.Core.App.ActivityCompat.RequestPermissions(CurrentActivity,
                                new[] { Android.Manifest.Permission.CallPhone },
                                1);
                        }
                    ).Show();
            }
            else
            {
                _LastCalledNumberUri = uri;
                AndroidX.Core.App.ActivityCompat.RequestPermissions(CurrentActivity,
                    new[] { Android.Manifest.Permission.CallPhone },
                    1);
            }
        }

        /// <summary>
        /// The CLR runs the static field initializer once and thread-safely, which gives Instance a
        /// single shared object without any locking here.
        /// </summary>
        class NestedSingleton
        {
            internal static readonly MainApplication singleton = new MainApplication();
        }
    }
}
