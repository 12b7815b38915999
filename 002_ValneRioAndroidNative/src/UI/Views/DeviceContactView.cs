/*
 * Renders one device contact as a row with a circular photo, the name, email and phone, and a
 * check mark whose visibility the caller controls. The layout is inflated and the labels are
 * styled once per instance. Reload can then be called again and again to bind the same child views
 * to another contact. Photos are read from the contact's photo URI through FFImageLoading and
 * cached under the contact Id. A contact with no photo URI, or whose photo fails to load, gets a
 * gray-tinted default profile icon cropped to a circle.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using Google.Android.Material.BottomSheet;
using ValneRio.AndroidNative.Utils;

namespace ValneRio.AndroidNative.UI.Views
{
    public class DeviceContactView : LinearLayout
    {
        private ImageView _ImageView;
        private TextView _NameTextView;
        private TextView _EmailTextView;
        private TextView _PhoneTextView;
        private ImageView _CheckBoxView;
        private DeviceContact _DeviceContact;

        public DeviceContactView(Android.Content.Context context) : base(context)
        {
            Initialize();
        }

        public DeviceContactView(Android.Content.Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public DeviceContactView(Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Every constructor calls this, so the child views exist whether the row is built in code
        /// or from XML. Inflating with this as the root attaches the layout's children to this
        /// LinearLayout, which is why FindViewById on this finds them.
        /// </summary>
        private void Initialize()
        {
            Inflate(Context, Resource.Layout.view_device_contact, this);

            _ImageView = FindViewById<ImageView>(Resource.Id.viewdevicecontact_image);

            _NameTextView = FindViewById<TextView>(Resource.Id.viewdevicecontact_name);
            // The three text lines end in an ellipsis instead of wrapping, so a long name, email
            // or phone cannot grow the row.
            _NameTextView.Ellipsize = Android.Text.TextUtils.TruncateAt.End;
            Style.StyleLabel_CellTitle(_NameTextView);

            _EmailTextView = FindViewById<TextView>(Resource.Id.viewdevicecontact_email);
            _EmailTextView.Ellipsize = Android.Text.TextUtils.TruncateAt.End;
            Style.StyleLabel_CellDescription(_EmailTextView);

            _PhoneTextView = FindViewById<TextView>(Resource.Id.viewdevicecontact_phone);
            _PhoneTextView.Ellipsize = Android.Text.TextUtils.TruncateAt.End;
            Style.StyleLabel(_PhoneTextView);

            _CheckBoxView = FindViewById<ImageView>(Resource.Id.viewdevicecontact_checkbox);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        public void Reload(DeviceContact deviceContact)
        {
            _DeviceContact = deviceContact;

            // Clearing the bitmap first keeps a reused row from showing the previous contact's
            // photo while the new image loads asynchronously.
            _ImageView.SetImageBitmap(null);

            if (deviceContact.PhotoUri == null)
            {
                // The default icon is tinted solid gray and given the same 4dp gray circular
                // border as real photos, so both cases look alike.
                ImageService.Instance.LoadCompiledResource("menuiconprofile")
                    .Transform(new List<ITransformation> { new TintTransformation { HexColor = Style.COLOR_GRAY.ToHexFromColor(), EnableSolidColor = true }, new CircleTransformation { BorderSize = 4.dpToPx(), BorderHexColor = Style.COLOR_GRAY.ToHexFromColor() } })
                    .Into(_ImageView);
            }
            else
            {
                // The stream factory decodes the photo through MediaStore and the context's
                // ContentResolver, then re-encodes it as PNG at quality 100 into memory. It hands
                // the stream back in an already completed task because the loader expects a Task
                // of Stream.
                ImageService.Instance.LoadStream(_ => {
                    Bitmap bitmap = null;
                    var uri = Android.Net.Uri.Parse(deviceContact.PhotoUri);
                    bitmap = Android.Provider.MediaStore.Images.Media.GetBitmap(Context.ContentResolver, uri);
                    if (bitmap != null)
                    {
                        var ms = new System.IO.MemoryStream();
                        bitmap.Compress(Bitmap.CompressFormat.Png, 100, ms);
                        var source = new TaskCompletionSource<System.IO.Stream>();
                        source.TrySetResult(ms);
                        return source.Task;
                    }
                    return null;
                })
                .CacheKey(deviceContact.Id)
                .Error(ex => {
                    // When the photo cannot be loaded, the same tinted default icon is drawn
                    // instead, so the image slot is never left blank after an error.
                    ImageService.Instance.LoadCompiledResource("menuiconprofile")
                        .Transform(new List<ITransformation> { new TintTransformation { HexColor = Style.COLOR_GRAY.ToHexFromColor(), EnableSolidColor = true }, new CircleTransformation { BorderSize = 4.dpToPx(), BorderHexColor = Style.COLOR_GRAY.ToHexFromColor() } })
                        .Into(_ImageView);
                })
                .Transform(new CircleTransformation { BorderSize = 4.dpToPx(), BorderHexColor = Style.COLOR_GRAY.ToHexFromColor() })
                .Into(_ImageView);
            }

            // String interpolation turns a null part into an empty string. For example, GivenName
            // "Ann" with FamilyName null shows "Ann " with a trailing space.
            _NameTextView.Text = $"{deviceContact.GivenName} {deviceContact.FamilyName}";
            _EmailTextView.Text = deviceContact.Email;
            _PhoneTextView.Text = deviceContact.Phone;
        }

        /// <summary>
        /// The value is passed straight through. Gone also frees the space the check mark would
        /// occupy, while Invisible keeps it.
        /// </summary>
        public void SetCheckBoxVisibility(ViewStates visibility)
        {
            _CheckBoxView.Visibility = visibility;
        }
    }
}
