// Stand-in for the framework's Android.Manifest: the permission names the app asks for.
namespace Android
{
    public partial class Manifest
    {
        public partial class Permission
        {
            public const string AccessBackgroundLocation = "android.permission.ACCESS_BACKGROUND_LOCATION";
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string CallPhone = "android.permission.CALL_PHONE";
            public const string ReadContacts = "android.permission.READ_CONTACTS";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string ReadSms = "android.permission.READ_SMS";
            public const string ReceiveSms = "android.permission.RECEIVE_SMS";
        }
    }
}
