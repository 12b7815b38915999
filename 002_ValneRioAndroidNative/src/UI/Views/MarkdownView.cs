/*
 * Renders an HTML fragment in a WebView, wrapped in a generated page with a stylesheet, a viewport
 * tag and the chosen background colour. SetHtmlBody builds that page and loads it. With
 * AllowTypeWriter it instead emits a script that reveals the fragment step by step, optionally
 * after a dots animation and a delay. A private WebViewClient keeps link taps from navigating,
 * raises UrlTouched for them, and reports finished loads through LoadFinishedEnded. Style,
 * BackgroundColor, AllowTypeWriter and Delay are read when SetHtmlBody runs, so they must be set
 * before it to shape the generated page.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Webkit;
using ValneRio.AndroidNative.Utils;


namespace ValneRio.AndroidNative.UI.Views
{
	public class MarkdownView : Android.Webkit.WebView
	{
		public bool AutoLayout = true;

		/// <summary>
		/// Milliseconds before the typewriter starts when SetHtmlBody is called with allowDelay;
		/// otherwise typing starts at once.
		/// </summary>
		public int Delay = 5000;

		/// <summary>
		/// Holds the last fragment passed to SetHtmlBody, including null or empty ones that load
		/// nothing.
		/// </summary>
		public string OriginalHtmlBody;

		public bool AllowTypeWriter;

        /// <summary>
        /// Doubled braces are literal CSS braces under string.Format, and {0} becomes the black
        /// text colour as hex. Style returns this whenever its own value is null or whitespace.
        /// </summary>
        private string _DefaultStyle = string.Format(@"
body {{
	-webkit-text-size-adjust: none;
	font-size: 14;
    font-weight:600;
    color: ""{0}"";
}}

	body > *:first-child {{
  margin-top: 0 !important;
}}

body > *:last-child {{
  margin-bottom: 0 !important;
}}

a
{{
  white-space: nowrap;
  text-decoration: none;
}}

", ValneRio.AndroidNative.Style.COLOR_BLACK.ToHexFromColor());

		public MarkdownView(Context context) : base(context)
		{
			Initialize(null);
		}

		public MarkdownView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize(attrs);
		}

		public MarkdownView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize(attrs);
		}

		Android.Graphics.Color _BackgroundColor;
		/// <summary>
		/// Applied to the view at once, and also written into the body's inline style by
		/// SetHtmlBody, so the page matches the view behind it.
		/// </summary>
		public Android.Graphics.Color BackgroundColor {
			get {
				return _BackgroundColor;
			}
			set {
				_BackgroundColor = value;
                SetBackgroundColor(_BackgroundColor);
			}
		}

        #region Events

        public event UrlTouchedEventHandler UrlTouched;
        public delegate void UrlTouchedEventHandler(UrlTouchedEventArgs e);

        public class UrlTouchedEventArgs : EventArgs
        {
            public UrlTouchedEventArgs(WebView webView, IWebResourceRequest request)
            {
                WebView = webView;
                Request = request;
            }

            public WebView WebView { get; private set; }

            public IWebResourceRequest Request { get; private set; }
        }

        #endregion

        class WebViewClientImplementation : WebViewClient
        {
            System.Action<IWebResourceRequest> _UrlTouched;
            System.Action _PageFinished;

            public override void OnPageFinished(WebView view, string url)
            {
                if (_PageFinished != null)
                {
                    _PageFinished();
                }
            }

            public WebViewClientImplementation(System.Action<IWebResourceRequest> urlTouched, System.Action pageFinished)
            {
                _UrlTouched = urlTouched;
                _PageFinished = pageFinished;
            }

            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {
                // about:blank is left for the WebView to load itself; returning false lets that
                // load go ahead.
                if (request.Url.ToString() == "about:blank")
                {
                    return false;
                }

                if (_UrlTouched != null)
                {
                    _UrlTouched(request);
                }

                // Every other URL goes to the callback, and returning true stops the WebView from
                // navigating there.
                return true;
            }
        }

        void Initialize(IAttributeSet attrs = null)
        {
            SetInitialScale(1);

            Settings.DomStorageEnabled = true;
            // JavaScript must stay enabled for the typewriter script and for hiding the spinner.
            Settings.JavaScriptEnabled = true;
            Settings.UseWideViewPort = true;
            Settings.SetLayoutAlgorithm(WebSettings.LayoutAlgorithm.SingleColumn);

            // The lambdas read UrlTouched and LoadFinishedEnded each time they fire, so handlers
            // added after construction still receive events.
            SetWebViewClient(new WebViewClientImplementation((obj) =>
            {
                if (UrlTouched != null)
                {
                    UrlTouched(new UrlTouchedEventArgs(this, obj));
                }
            }, () =>
            {
                if (LoadFinishedEnded != null)
                {
                    LoadFinishedEnded(this, EventArgs.Empty);
                }
            }));

        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            ScrollbarFadingEnabled = true;
            // The vertical scroll bar is switched off each time the view is attached.
            VerticalScrollBarEnabled = false;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
        }

        string _style;
        public string Style
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_style))
                    return _style;
                return _DefaultStyle;
            }
            set
            {
                _style = value;
            }
        }

        public event EventHandler LoadFinishedEnded;

        public void SetHtmlBody(string htmlBody, bool allowDelay = false)
        {
            OriginalHtmlBody = htmlBody;
            // A null or empty fragment loads nothing, so whatever page was shown before stays.
            // This early return also keeps null away from JavaScriptStringEncode.
            if (string.IsNullOrEmpty(htmlBody))
                return;
            
            var sb = new System.Text.StringBuilder();

            sb.Append("<html>");
            sb.Append(@"<meta name=""viewport"" content=""initial-scale=1, user-scalable=no, width=device-width"" />");
            sb.Append(@"<style type=""text/css"">");
            sb.Append(Style);
            sb.Append(@"</style>");
            // An inline body style overrides the stylesheet's body rules, so this colour wins over
            // any background set in Style.
            sb.Append(@"<body style='background-color: "+BackgroundColor.ToHexFromColor()+"'>");
			
            if (AllowTypeWriter)
            {
                // The script fills this empty span step by step.
                sb.Append(@"<span id=""typewriter""></span>");
                // With a delay, the dots spinner shows until the first type() call hides it.
                // Without one, typing starts as soon as the script runs and no spinner is added.
                if (allowDelay)
                {
                    sb.Append(GetThreeDotsAnimationScript());
                    sb.Append(GetTypeWriterScript(htmlBody, Delay));
                }
                else
                    sb.Append(GetTypeWriterScript(htmlBody, 0));

                // The full fragment is also placed here, invisible and taken out of the normal
                // flow by absolute positioning.
                sb.Append(@"<span style=""position:absolute;visibility:hidden;"">");
                sb.Append(htmlBody);
                sb.Append(@"</span>");
            }
			else
			{
				sb.Append(htmlBody);
			}
            
            sb.Append(@"</body>");
            sb.Append("</html>");

            // The page is loaded with no base URL and no history URL.
            LoadDataWithBaseURL(null, sb.ToString(), "text/html", "UTF-8;", null);
        }

        string GetTypeWriterScript(string text, int delay)
        {
            // Each type() call shows one more character of str as innerHTML. Characters inside a
            // tag (from < to >) or a numeric entity (from &# to ;) trigger the next call at once,
            // so no pause falls on half-written markup. A space waits 25 ms, and any other
            // character continues immediately. For "Hi there", type() runs through "H", "Hi" and
            // "Hi " synchronously, pauses 25 ms, then reaches "Hi there" and stops once i exceeds
            // the length.
            var script = @"
<script>
				var str = """ + JavaScriptStringEncode(text) + @""",
				 i = 0,
				 isTag,
				 text;

var char2 = '';
  
		function type() {
		    text = str.slice(0, ++i);
		    if (i > str.length) return;
		 
			if (document.getElementById('spinner'))   
				document.getElementById('spinner').style.display ='none';
		    document.getElementById('typewriter').innerHTML = text;

		    var char = text.slice(-1);
		    if(char === '<' ) isTag = true;
		    if(char === '>' ) isTag = false;

            if (char2.length == 0)
            {
        	    char2 = str.slice(i-1, i+1);
                if(char2 == '&#' ) isTag = true;
              else char2 = '';
            }
                  else
                  {
        		    if(char === ';')
                    {
                       isTag = false;
                      char2 = '';
                    }
                  }
		    if (isTag) return type();

			if (char === ' ')
				setTimeout(type, 25);
			else
				type();
			};";

            // A positive delay postpones the first step by that many milliseconds; zero or less
            // starts typing as soon as the script is parsed.
            if (delay > 0)
            {
                script += @"setTimeout(type, " + delay.ToString() + ");";
            }
            else
            {
                script += "type();";
            }

            script += "</script>";
            return script;
        }

        static string JavaScriptStringEncode(string value)
        {
            var sb = new System.Text.StringBuilder(value.Length);
            foreach (var c in value)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '"': sb.Append("\\\""); break;
                    case '\'': sb.Append("\\'"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < 0x20 || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029')
                            sb.AppendFormat("\\u{0:x4}", (int)c);
                        else
                            sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Three 3 px dots share a 1.4 s grow-and-shrink cycle, offset by -0.32 s and -0.16 s, so
        /// they pulse in turn. The wrapper's id is "spinner", which type() looks up to hide it.
        /// </summary>
        string GetThreeDotsAnimationScript()
		{
			return @"
<style>
.spinner {
}

.spinner > div {
  width: 3px;
  height: 3px;
  background-color: #333;

  border-radius: 100%;
  display: inline-block;
  -webkit-animation: sk-bouncedelay 1.4s infinite ease-in-out both;
  animation: sk-bouncedelay 1.4s infinite ease-in-out both;
}

.spinner .bounce1 {
  -webkit-animation-delay: -0.32s;
  animation-delay: -0.32s;
}

.spinner .bounce2 {
  -webkit-animation-delay: -0.16s;
  animation-delay: -0.16s;
}

@-webkit-keyframes sk-bouncedelay {
  0%, 80%, 100% { -webkit-transform: scale(0) }
  40% { -webkit-transform: scale(1.0) }
}

@keyframes sk-bouncedelay {
  0%, 80%, 100% { 
    -webkit-transform: scale(0);
    transform: scale(0);
  } 40% { 
    -webkit-transform: scale(1.0);
    transform: scale(1.0);
  }
}	
</style>
<div class=""spinner"" id=""spinner"">
  <div class=""bounce1""></div>
  <div class=""bounce2""></div>
  <div class=""bounce3""></div>
</div>	
";
		}
	}
}
