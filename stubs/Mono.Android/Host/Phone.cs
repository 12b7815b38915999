// Stand-in for the phone's launcher: installs the app, creates its Application and opens its launcher activity.
using System;
using System.Reflection;
using Android.App;
using Android.Content;

namespace Host
{
    public static class Phone
    {
        /// <summary>Starts the main thread, the app's Application (OnCreate) and its MainLauncher activity.</summary>
        public static void Start(Assembly appAssembly)
        {
            UiThread.Start();
            UiThread.Invoke(() =>
            {
                AppHost.Load(appAssembly);
                var applicationType = AppHost.FindApplicationType() ?? typeof(Application);
                var application = (Application)AppHost.Create(applicationType, null);
                Application.Context = application;
                application.OnCreate();
                Launch();
            });
            UiThread.WaitIdle();
        }

        /// <summary>The launcher icon: starts the MainLauncher activity.</summary>
        static void Launch()
        {
            var launcher = AppHost.FindLauncherActivity() ?? throw new InvalidOperationException("no MainLauncher activity in " + AppHost.AppAssembly.GetName().Name);
            var intent = new Intent(Application.Context, launcher).AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }

        /// <summary>The home key: the app goes to the background, its activities stay.</summary>
        public static void Home() => UiThread.Invoke(() => ActivityHost.MoveToBackground());

        /// <summary>The app's icon: back to its last screen, or its launcher activity when it has none.</summary>
        public static void Open() => UiThread.Invoke(() =>
        {
            if (ActivityHost.Top == null)
            {
                Launch();
            }
            else
            {
                ActivityHost.MoveToForeground();
            }
        });
    }
}
