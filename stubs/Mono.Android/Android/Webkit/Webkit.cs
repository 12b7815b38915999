// Stand-in for Android.Webkit: a WebView keeps what it was asked to load and reports the page finished; nothing is rendered or fetched.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Webkit
{
    public partial interface IWebResourceRequest : IJavaObject
    {
        Android.Net.Uri Url { get; }

        bool IsForMainFrame { get; }

        string Method { get; }
    }

    public partial class WebSettings : Java.Lang.Object
    {
        public enum LayoutAlgorithm
        {
            Normal = 0,
            SingleColumn = 1,
            NarrowColumns = 2,
            TextAutosizing = 3
        }

        public bool JavaScriptEnabled { get; set; }

        public bool DomStorageEnabled { get; set; }

        public bool UseWideViewPort { get; set; }

        public LayoutAlgorithm Algorithm { get; private set; } = LayoutAlgorithm.Normal;

        public void SetLayoutAlgorithm(LayoutAlgorithm l) => Algorithm = l;
    }

    public partial class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;

        public virtual void OnPageFinished(WebView view, string url)
        {
        }
    }

    public partial class WebView : AbsoluteLayout
    {
        WebViewClient _Client;

        public WebView(Context context) : base(context)
        {
        }

        public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public WebView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public WebView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Url { get; private set; }

        public int InitialScale { get; private set; }

        public void SetInitialScale(int scaleInPercent) => InitialScale = scaleInPercent;

        // The page's markup as loaded (for the host's screen dump).
        internal string Data { get; private set; }

        public void SetWebViewClient(WebViewClient client) => _Client = client;

        public virtual void LoadUrl(string url)
        {
            Url = url;
            Data = null;
            Finish();
        }

        public virtual void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            // A null base URL becomes about:blank, which is what Android reports for data loaded
            // without one.
            Url = baseUrl ?? "about:blank";
            Data = data;
            Finish();
        }

        void Finish()
        {
            var url = Url;
            // Nothing is fetched or drawn. OnPageFinished is only posted to the view's queue with
            // the requested URL, whereas Android calls it once the page has really loaded.
            Post(() => _Client?.OnPageFinished(this, url));
        }
    }
}

namespace Android.Widget
{
    public partial class AbsoluteLayout : ViewGroup
    {
        public AbsoluteLayout(Context context) : base(context)
        {
        }

        public AbsoluteLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public AbsoluteLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public AbsoluteLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
