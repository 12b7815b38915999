// Stand-in for Xamarin.Essentials Permissions: the stand-in phone grants every permission asked for.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    public static partial class Permissions
    {
        public abstract partial class BasePermission
        {
            /// <summary>
            /// Both methods give Granted at once, unlike Xamarin.Essentials, which returns the
            /// status the platform holds and can prompt the user.
            /// </summary>
            public virtual Task<PermissionStatus> CheckStatusAsync()
            {
                return Task.FromResult(PermissionStatus.Granted);
            }

            public virtual Task<PermissionStatus> RequestAsync()
            {
                return Task.FromResult(PermissionStatus.Granted);
            }
        }

        public partial class LocationWhenInUse : BasePermission
        {
        }

        public partial class LocationAlways : BasePermission
        {
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return new TPermission().CheckStatusAsync();
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return new TPermission().RequestAsync();
        }
    }
}
