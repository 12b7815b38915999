/*
 * Lets the user pick device contacts from a dialog-styled list and returns the choice to the
 * caller as JSON. The static launcher passes a mode and a multi-selection flag as JSON intent
 * extras, and OnCreate reads them back before building a RecyclerView with a search header. Each
 * resume reloads the list. When _ContactList is empty, the reload checks or requests the contacts
 * permission and then reads the contacts provider into that cache; otherwise it only filters the
 * cache by the last search text. Taps toggle entries in the adapter's selection map, and in
 * single-selection mode the first tap returns the selection and closes the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content.PM;
using Android.OS;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Provider;
using Android.Views;
using Plugin.CurrentActivity;
using ValneRio.AndroidNative.Adapters;
using ValneRio.AndroidNative.UI.Views;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using ValneRio.Core.NetStandard.Services;
using Google.Android.Material.Snackbar;
using ValneRio.AndroidNative.Utils;
using Android.Net;

namespace ValneRio.AndroidNative.UI.Activities
{
    [Activity(WindowSoftInputMode = SoftInput.StateHidden, Theme = "@android:style/Theme.Dialog")]
    public class DeviceContactSelectorActivity : BaseActivity
    {
        private RecyclerView _RecyclerView;
        private LinearLayoutManager _LinearLayoutManager;
        private DeviceContactSelectorListAdapter _ListAdapter;

        private SearchHeaderView _SearchHeaderView;

        /// <summary>
        /// ReloadList filters by this value; the empty start value matches every contact, since any
        /// string contains the empty string.
        /// </summary>
        private string _LastSearchText = string.Empty;

        /// <summary>
        /// Both options are read from the intent extras in OnCreate and decide the provider table,
        /// the selection rules and when the result is returned.
        /// </summary>
        private DeviceContactSelectorMode _DeviceContactSelectorMode;
        private bool _AllowMultiSelection;

        /// <summary>
        /// Cache of the contacts read from the provider; ReloadList treats an empty list as not yet
        /// loaded and queries the provider again.
        /// </summary>
        private List<DeviceContact> _ContactList = new List<DeviceContact>();


        /// <summary>
        /// Both options travel as JSON strings under fixed extra keys that OnCreate reads back.
        /// resultKey comes back as the request code in OnActivityResult of the activity that is
        /// current when this runs.
        /// </summary>
        public static void StartActivityForResult(DeviceContactSelectorMode mode, int resultKey, bool allowMultiSelection)
        {
            var intent = new Android.Content.Intent(Android.App.Application.Context, typeof(DeviceContactSelectorActivity));
            intent.PutExtra("DeviceContactSelectorMode", JsonConvert.SerializeObject(mode, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Include }));
            intent.PutExtra("AllowMultiSelection", JsonConvert.SerializeObject(allowMultiSelection, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Include }));
            CrossCurrentActivity.Current.Activity.StartActivityForResult(intent, resultKey);
        }

        protected override ActivitySettings Initialize()
        {
            return new ActivitySettings
            {
                ThemeId = Resource.Style.AppTheme,
                ContentViewId = Resource.Layout.DeviceContactSelectorPage,
                ActivityTitle = Utils.Loc.GetString("contact_selector_title"),
                HideActionBar = false,
                ShowCloseBackButton = true
            };
        }

        /// <summary>
        /// The extras are parsed here, so the mode and selection flag are already set when OnResume
        /// runs the first ReloadList.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _DeviceContactSelectorMode = JsonConvert.DeserializeObject<DeviceContactSelectorMode>(Intent.GetStringExtra("DeviceContactSelectorMode"));
            _AllowMultiSelection = JsonConvert.DeserializeObject<bool>(Intent.GetStringExtra("AllowMultiSelection"));

            _RecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _LinearLayoutManager = new LinearLayoutManager(this);
            _RecyclerView.SetLayoutManager(_LinearLayoutManager);

            _SearchHeaderView = new SearchHeaderView(BaseContext);
            _ListAdapter = new DeviceContactSelectorListAdapter();
            _ListAdapter.AddHeaderView(_SearchHeaderView);
            _RecyclerView.SetAdapter(_ListAdapter);
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }

        /// <summary>
        /// Handlers are attached here and detached in OnPause, so each resume holds one
        /// subscription of each; the list is reloaded on every resume.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            _SearchHeaderView.Searched += _RecyclerViewSearchHeaderView_Searched;
            _ListAdapter.ItemSelected += _ListAdapter_ItemSelected;

            ReloadList();
        }

        protected override void OnPause()
        {
            base.OnPause();

            _SearchHeaderView.Searched -= _RecyclerViewSearchHeaderView_Searched;
            _ListAdapter.ItemSelected -= _ListAdapter_ItemSelected;
        }

        /// <summary>
        /// Stores the query so that later reloads, including those on resume, keep filtering by it.
        /// </summary>
        private void _RecyclerViewSearchHeaderView_Searched(object sender, string query)
        {
            _LastSearchText = query;
            ReloadList();
        }

        /// <summary>
        /// Toggles the tapped contact in the adapter's selection map, which is keyed by contact Id.
        /// </summary>
        private void _ListAdapter_ItemSelected(DeviceContact item, object parentItem)
        {
            // A tap on a contact that is already selected deselects it.
            if (_ListAdapter.SelectedDeviceContact.ContainsKey(item.Id))
            {
                _ListAdapter.SelectedDeviceContact.Remove(item.Id);
            }
            else
            {
                // Single-selection mode clears the map first, so it never holds more than one
                // contact.
                if (!_AllowMultiSelection)
                {
                    _ListAdapter.SelectedDeviceContact.Clear();
                }
                _ListAdapter.SelectedDeviceContact.Add(item.Id, item);
            }
            // Redraws only the tapped row so that its selection state updates.
            _ListAdapter.NotifyItemChanged(_ListAdapter.Items.IndexOf(item));

            // In single-selection mode the tap also ends the screen: the selected contacts go back
            // as a JSON array under the "DeviceContactList" key that the caller reads.
            if (!_AllowMultiSelection)
            {
                Intent intent = new Intent();
                intent.PutExtra("DeviceContactList", JsonConvert.SerializeObject(_ListAdapter.SelectedDeviceContact.Values.ToArray(), Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Include }));
                SetResult(Result.Ok, intent);
                this.Finish();
            }
        }

        /// <summary>
        /// Progress is shown around either the provider load or a filter pass over the cache. A
        /// permission request returns before the user answers, so in that case progress stops
        /// before any data arrives.
        /// </summary>
        private void ReloadList()
        {
            StartProgress();
            // An empty cache triggers the permission check and the provider load. Otherwise the
            // filter joins the given and family name with a space, and a null part becomes empty:
            // a search for "nn" matches GivenName "Anna" with a null FamilyName, because "Anna "
            // contains it.
            if (_ContactList.Count == 0)
            {
                GetContactsPermission();
            }
            else
            {
                // Only the contacts whose name holds the last search text (any case) are listed.
                _ListAdapter.Items = _ContactList.Where(c => $"{c.GivenName} {c.FamilyName}".Contains(_LastSearchText, StringComparison.OrdinalIgnoreCase)).ToList();
                _ListAdapter.NotifyDataSetChanged();
            }
            StopProgress();
        }

        /// <summary>
        /// Builds one DeviceContact per provider row and shows the whole unfiltered cache in the
        /// adapter. Each row costs two more Data-table queries (the name, plus whichever of phone
        /// or email the row lacks), so n rows run 2n + 1 queries.
        /// </summary>
        private void GetContactData()
        {
            Android.Net.Uri uri = null;

            // In the email and phone modes the table has one row per address or number, so a
            // contact with two numbers appears twice.
            switch (_DeviceContactSelectorMode)
            {
                case DeviceContactSelectorMode.AllContacts:
                    {
                        uri = ContactsContract.Contacts.ContentUri;
                        throw new NotImplementedException("DeviceContactSelectorMode.AllContacts not working");
                    }
                case DeviceContactSelectorMode.ContactWithEmail:
                    {
                        uri = ContactsContract.CommonDataKinds.Email.ContentUri;
                        break;
                    }
                case DeviceContactSelectorMode.ContactWithPhone:
                    {
                        uri = ContactsContract.CommonDataKinds.Phone.ContentUri;
                        break;
                    }
            }

            ContentProviderClient client = ContentResolver.AcquireContentProviderClient(uri);

            try
            {
                // Both Data1 constants name the same data column, which holds the address in the
                // email table and the number in the phone table.
                string[] projection = {
                    ContactsContract.Contacts.InterfaceConsts.LookupKey,
                    ContactsContract.Contacts.InterfaceConsts.Id,
                    ContactsContract.CommonDataKinds.Phone.InterfaceConsts.Data1,
                    ContactsContract.CommonDataKinds.Email.InterfaceConsts.Data1,
                    ContactsContract.Contacts.InterfaceConsts.PhotoThumbnailUri
                };

                var cursor = client.Query(uri, projection, null, null, null);

                // A null or empty cursor leaves the cache empty, and the adapter then gets that
                // empty list.
                if (cursor != null && cursor.Count > 0)
                {
                    cursor.MoveToFirst();
                    // The row count drives the loop, and the MoveToNext call at the end of each
                    // pass advances the cursor.
                    for (int i = 0; i < cursor.Count; i++)
                    {
                        DeviceContact deviceContact = new DeviceContact();
                        // The contact joins the cache before its fields are read, so if a read
                        // throws, the partly filled entry stays cached.
                        _ContactList.Add(deviceContact);

                        string lookupKey = cursor.GetString(cursor.GetColumnIndex(ContactsContract.Contacts.InterfaceConsts.LookupKey));
                        deviceContact.Id = cursor.GetString(cursor.GetColumnIndex(ContactsContract.Contacts.InterfaceConsts.Id));
                        deviceContact.PhotoUri = cursor.GetString(cursor.GetColumnIndex(ContactsContract.Contacts.InterfaceConsts.PhotoThumbnailUri));

                        // The lookup key links this row to the contact's other Data rows, which
                        // GetName, GetPhoneNumber and GetEmail query.
                        GetName(lookupKey, deviceContact);
                        // The row's own data column supplies the value that the mode is about, and
                        // a separate lookup fills in the other value.
                        if (_DeviceContactSelectorMode == DeviceContactSelectorMode.ContactWithEmail)
                        {
                            deviceContact.Email = cursor.GetString(cursor.GetColumnIndex(ContactsContract.CommonDataKinds.Email.InterfaceConsts.Data1));
                            deviceContact.Phone = GetPhoneNumber(lookupKey);
                        }
                        else if (_DeviceContactSelectorMode == DeviceContactSelectorMode.ContactWithPhone)
                        {
                            deviceContact.Phone = cursor.GetString(cursor.GetColumnIndex(ContactsContract.CommonDataKinds.Email.InterfaceConsts.Data1));
                            deviceContact.Email = GetEmail(lookupKey);
                        }
                        else
                        {
                            deviceContact.Phone = GetPhoneNumber(lookupKey);
                            deviceContact.Email = GetEmail(lookupKey);
                        }

                        cursor.MoveToNext();
                    }
                    cursor.Close();
                }

                // The adapter gets the cache itself, not a filtered copy, so the current search
                // text is only applied at the next ReloadList.
                _ListAdapter.Items = _ContactList;
                _ListAdapter.NotifyDataSetChanged();
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed; if it happens before the assignment above,
                // the adapter keeps its previous items.
                LogService.Instance.LogWrite(ex.ToString());
            }
        }

        private Android.Net.Uri GetPhoto(string lookupKey)
        {
            Android.Net.Uri photoUri = null;

            var where = ContactsContract.Data.InterfaceConsts.LookupKey + " = ? AND " + ContactsContract.Data.InterfaceConsts.Mimetype + " = ?";
            var whereParameters = new string[] { lookupKey, ContactsContract.CommonDataKinds.Photo.ContentItemType };

            var cursor = ContentResolver.Query(ContactsContract.Data.ContentUri, null, where, whereParameters, null);
            if (cursor.MoveToFirst())
            {
                var photoUriLink = Android.Content.ContentUris.WithAppendedId(ContactsContract.Contacts.ContentUri, long.Parse(lookupKey));
                photoUri = Android.Net.Uri.WithAppendedPath(photoUriLink, ContactsContract.Contacts.Photo.ContentDirectory);
            }
            cursor.Close();

            return photoUri;
        }

        /// <summary>
        /// Returns the email from the first matching email Data row for the lookup key, or an empty
        /// string when the contact has none.
        /// </summary>
        private string GetEmail(string lookupKey)
        {
            string email = "";

            var where = ContactsContract.Data.InterfaceConsts.LookupKey + " = ? AND " + ContactsContract.Data.InterfaceConsts.Mimetype + " = ?";
            var whereParameters = new string[] { lookupKey, ContactsContract.CommonDataKinds.Email.ContentItemType };

            var cursor = ContentResolver.Query(ContactsContract.Data.ContentUri, null, where, whereParameters, null);
            if (cursor.MoveToFirst())
            {
                email = cursor.GetString(cursor.GetColumnIndex(ContactsContract.CommonDataKinds.Email.InterfaceConsts.Data1));
            }
            cursor.Close();

            return email;
        }

        /// <summary>
        /// Returns the number from the first matching phone Data row for the lookup key, or an
        /// empty string when the contact has none.
        /// </summary>
        private string GetPhoneNumber(string lookupKey)
        {
            string phoneNumber = "";

            var where = ContactsContract.Data.InterfaceConsts.LookupKey + " = ? AND " + ContactsContract.Data.InterfaceConsts.Mimetype + " = ?";
            var whereParameters = new string[] { lookupKey, ContactsContract.CommonDataKinds.Phone.ContentItemType };

            var cursor = ContentResolver.Query(ContactsContract.Data.ContentUri, null, where, whereParameters, null);
            if (cursor.MoveToFirst())
            {
                phoneNumber = cursor.GetString(cursor.GetColumnIndex(ContactsContract.CommonDataKinds.Phone.InterfaceConsts.Data1));
            }
            cursor.Close();

            return phoneNumber;
        }

        /// <summary>
        /// Fills the given and family name from the first structured-name row for the lookup key;
        /// when there is no such row, both keep their current values.
        /// </summary>
        private void GetName(string lookupKey, DeviceContact deviceContact)
        {
            var where = ContactsContract.Data.InterfaceConsts.LookupKey + " = ? AND " + ContactsContract.Data.InterfaceConsts.Mimetype + " = ?";
            var whereParameters = new string[] { lookupKey, ContactsContract.CommonDataKinds.StructuredName.ContentItemType };

            var cursor = ContentResolver.Query(ContactsContract.Data.ContentUri, null, where, whereParameters, null);
            if (cursor.MoveToFirst())
            {
                deviceContact.GivenName = cursor.GetString(cursor.GetColumnIndex(ContactsContract.CommonDataKinds.StructuredName.InterfaceConsts.GivenName));
                deviceContact.FamilyName = cursor.GetString(cursor.GetColumnIndex(ContactsContract.CommonDataKinds.StructuredName.InterfaceConsts.FamilyName));
            }
            cursor.Close();
        }

        /// <summary>
        /// If the permission is already granted, the provider is read at once. Otherwise the
        /// request is asynchronous, and the load happens later in OnRequestPermissionsResult.
        /// </summary>
        private void GetContactsPermission()
        {
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadContacts) == Permission.Granted)
            {
                GetContactData();
            }
            else
            {
                // When a rationale should be shown, an indefinite snackbar explains the need, and
                // only its OK action sends the request.
                if (ActivityCompat.ShouldShowRequestPermissionRationale(this, Android.Manifest.Permission.ReadContacts))
                {
                    Snackbar.Make(RootFrameLayout, Utils.Loc.GetString("permission_request_contacts"), Snackbar.LengthIndefinite)
                    .SetAction(Utils.Loc.GetString("misc_ok"), v =>
                    {
                        // Request code 2 is the value that OnRequestPermissionsResult matches.
                        ActivityCompat.RequestPermissions(this, new String[] { Android.Manifest.Permission.ReadContacts }, 2);
                    }).Show();
                }
                else
                {
                    // Request for permission.
                    ActivityCompat.RequestPermissions(this, new String[] { Android.Manifest.Permission.ReadContacts }, 2);
                }
            }
        }

        /// <summary>
        /// Handles only request code 2 from GetContactsPermission. Because a single permission is
        /// requested, the first grant result decides; a denial or an empty result array loads
        /// nothing, and the list stays empty.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            if (requestCode == 2)
            {
                if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                {
                    GetContactData();
                }
            }
        }
    }
}
