// Stand-in for the phone's package manager side: the installed app (assembly, manifest, resources, system services).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;

namespace Host
{
    public sealed class AppManifest
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
        public int VersionCode { get; set; }
    }

    public static class AppHost
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly Dictionary<string, Java.Lang.Object> _Services = new Dictionary<string, Java.Lang.Object>();

        static Resources _Resources;
        static AssetManager _Assets;
        static PackageManager _PackageManager;
        static ContentResolver _ContentResolver;

        public static Assembly AppAssembly { get; private set; }

        public static string AppDir { get; private set; }

        public static ResourceTable Table { get; private set; }

        public static AppManifest Manifest { get; private set; } = new AppManifest();

        public static Resources Resources => _Resources ?? Resources.System;

        public static string PackageName => Manifest.PackageName;

        public static AssetManager Assets => _Assets ?? (_Assets = new AssetManager());

        public static PackageManager PackageManager => _PackageManager ?? (_PackageManager = new PackageManager());

        public static ContentResolver ContentResolver => _ContentResolver ?? (_ContentResolver = new ContentResolver());

        /// <summary>Installs the app: its Resource class, Resources folder and manifest beside the assembly.</summary>
        public static void Load(Assembly appAssembly)
        {
            AppAssembly = appAssembly;
            AppDir = Path.GetDirectoryName(appAssembly.Location);
            Table = new ResourceTable(appAssembly, Path.Combine(AppDir, "Resources"));
            _Resources = new Resources(Table);
            var manifestPath = Path.Combine(AppDir, "Properties", "AndroidManifest.xml");
            if (File.Exists(manifestPath))
            {
                var root = XDocument.Load(manifestPath).Root;
                int.TryParse((string)root.Attribute(AndroidNs + "versionCode"), out int code);
                Manifest = new AppManifest
                {
                    PackageName = (string)root.Attribute("package"),
                    VersionName = Table.Resolve((string)root.Attribute(AndroidNs + "versionName")),
                    VersionCode = code
                };
            }
        }

        /// <summary>The app's [Application] class.</summary>
        public static Type FindApplicationType()
        {
            return AppAssembly.GetTypes().FirstOrDefault(t => typeof(Android.App.Application).IsAssignableFrom(t) && t.GetCustomAttribute<Android.App.ApplicationAttribute>() != null)
                ?? AppAssembly.GetTypes().FirstOrDefault(t => typeof(Android.App.Application).IsAssignableFrom(t) && !t.IsAbstract);
        }

        /// <summary>The [Activity(MainLauncher = true)] class.</summary>
        public static Type FindLauncherActivity()
        {
            // With several MainLauncher classes, the first in the assembly's type order wins here,
            // whereas Android would show a launcher entry for each of them.
            return AppAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<Android.App.ActivityAttribute>()?.MainLauncher == true);
        }

        /// <summary>Builds a framework object the way Android does: a (Context) or parameterless constructor, public or not.</summary>
        public static object Create(Type type, Context context)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var withContext = type.GetConstructor(flags, null, new[] { typeof(Context) }, null);
            if (withContext != null && context != null)
            {
                return withContext.Invoke(new object[] { context });
            }
            var plain = type.GetConstructor(flags, null, Type.EmptyTypes, null);
            if (plain != null)
            {
                return plain.Invoke(null);
            }
            var peer = type.GetConstructor(flags, null, new[] { typeof(IntPtr), typeof(Android.Runtime.JniHandleOwnership) }, null);
            return peer.Invoke(new object[] { IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer });
        }

        // System service name → the stand-in class that serves it.
        static readonly Dictionary<string, string> _ServiceTypes = new Dictionary<string, string>
        {
            [Context.ClipboardService] = "Android.Content.ClipboardManager",
            [Context.InputMethodService] = "Android.Views.InputMethods.InputMethodManager",
            [Context.LocationService] = "Android.Locations.LocationManager",
            [Context.NotificationService] = "Android.App.NotificationManager",
            [Context.BluetoothService] = "Android.Bluetooth.BluetoothManager"
        };

        public static Java.Lang.Object GetSystemService(Context context, string name)
        {
            lock (_Services)
            {
                if (_Services.TryGetValue(name, out var service))
                {
                    return service;
                }
                // Only the five mapped names give a service. Every other name gives null here, and
                // that null is cached, including names Android does serve, such as WindowService
                // or ConnectivityService.
                var type = _ServiceTypes.TryGetValue(name, out var typeName) ? typeof(Context).Assembly.GetType(typeName) : null;
                service = type == null ? null : (Java.Lang.Object)Create(type, Android.App.Application.Context ?? context);
                _Services[name] = service;
                return service;
            }
        }
    }
}
