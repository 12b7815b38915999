// Stand-in for Android.Content.PM.PackageManager and PackageInfo: the app's package, from its AndroidManifest.xml.
using System;

namespace Android.Content.PM
{
    public partial class PackageManager : Java.Lang.Object
    {
        internal PackageManager()
        {
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var manifest = Host.AppHost.Manifest;
            if (packageName != manifest.PackageName)
            {
                throw new NameNotFoundException(packageName);
            }
            return new PackageInfo { PackageName = manifest.PackageName, VersionName = manifest.VersionName, VersionCode = manifest.VersionCode, LongVersionCode = manifest.VersionCode };
        }

        public PackageInfo GetPackageInfo(string packageName, int flags) => GetPackageInfo(packageName, (PackageInfoFlags)flags);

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

        public long LongVersionCode { get; set; }
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        Receivers = 2,
        Services = 4,
        Providers = 8,
        Permissions = 4096,
        MetaData = 128
    }
}
