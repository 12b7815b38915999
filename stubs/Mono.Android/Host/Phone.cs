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
                var launcher = AppHost.FindLauncherActivity() ?? throw new InvalidOperationException("no MainLauncher activity in " + appAssembly.GetName().Name);
                var intent = new Intent(application, launcher).SetAction(Intent.ActionMain).AddFlags(ActivityFlags.NewTask);
                application.StartActivity(intent);
            });
            UiThread.WaitIdle();
        }
    }
}
