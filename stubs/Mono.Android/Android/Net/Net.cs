// Stand-in for Android.Net: Uri as a parsed string.
using System;

namespace Android.Net
{
    public abstract partial class Uri : Java.Lang.Object
    {
        public static Uri Parse(string uriString) => new StringUri(uriString);

        /// <summary>
        /// Scheme, ssp and fragment are joined as given, with no encoding, where Android's
        /// fromParts encodes them in the text it returns.
        /// </summary>
        public static Uri FromParts(string scheme, string ssp, string fragment) => new StringUri(scheme + ":" + ssp + (fragment != null ? "#" + fragment : ""));

        public static Uri WithAppendedPath(Uri baseUri, string pathSegment) => new StringUri(baseUri.ToString().TrimEnd('/') + "/" + System.Uri.EscapeDataString(pathSegment));

        public abstract string Scheme { get; }

        public abstract string Path { get; }

        sealed class StringUri : Uri
        {
            readonly string _Text;

            public StringUri(string text)
            {
                _Text = text;
            }

            public override string Scheme
            {
                get
                {
                    var colon = _Text.IndexOf(':');
                    return colon > 0 ? _Text.Substring(0, colon) : null;
                }
            }

            /// <summary>
            /// Text that isn't an absolute URI comes back whole, query and fragment included, where
            /// Android returns only the path part.
            /// </summary>
            public override string Path => System.Uri.TryCreate(_Text, UriKind.Absolute, out var uri) ? uri.AbsolutePath : _Text;

            public override string ToString() => _Text;
        }
    }
}
