// Stand-in for Android.Content.ContentResolver, ContentProviderClient and ContentUris: the app's access to the phone's content providers.
using Android.Database;

namespace Android.Content
{
    public partial class ContentResolver : Java.Lang.Object
    {
        internal ContentResolver()
        {
        }

        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            // Every URI goes to the contacts provider and sortOrder is ignored, unlike Android,
            // which picks the provider by authority and sorts.
            return Host.ContactsProvider.Query(uri, projection, selection, selectionArgs);
        }

        public ContentProviderClient AcquireContentProviderClient(Android.Net.Uri uri)
        {
            return uri?.ToString().StartsWith("content://" + Android.Provider.ContactsContract.Authority + "/") == true ? new ContentProviderClient(this) : null;
        }
    }

    public partial class ContentProviderClient : Java.Lang.Object
    {
        readonly ContentResolver _Resolver;

        internal ContentProviderClient(ContentResolver resolver)
        {
            _Resolver = resolver;
        }

        public ICursor Query(Android.Net.Uri url, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            return _Resolver.Query(url, projection, selection, selectionArgs, sortOrder);
        }

        public bool Release() => true;

        public void Close()
        {
        }
    }

    public partial class ContentUris : Java.Lang.Object
    {
        public static Android.Net.Uri WithAppendedId(Android.Net.Uri contentUri, long id) => Android.Net.Uri.Parse(contentUri.ToString().TrimEnd('/') + "/" + id);
    }
}
