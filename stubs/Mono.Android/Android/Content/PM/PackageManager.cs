// Stand-in for Android.Content.PM.PackageManager and PackageInfo: the app's package, from its AndroidManifest.xml.
using System;

namespace Android.Content.PM
{
    public partial class PackageManager : Java.Lang.Object
    {
        internal PackageManager()
        {
        }

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            var manifest = Host.AppHost.Manifest;
            // Only the app's own package is known, and flags are ignored; Android answers for any
            // installed package.
            if (packageName != manifest.PackageName)
            {
                throw new NameNotFoundException(packageName);
            }
            return new PackageInfo { PackageName = manifest.PackageName, VersionName = manifest.VersionName, VersionCode = manifest.VersionCode };
        }

        public partial class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name)
                : base(name)
            {
            }
        }
    }

    public partial class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public string VersionName { get; set; }

        [Obsolete]
        public int VersionCode { get; set; }
    }
}
