/*
 * Shows a coloured banner with a close button and a message rendered by a child MarkdownView.
 * Setting Message or ToastMessageViewStyle calls Refresh, which picks the banner and page colour
 * for the style and reloads the message HTML. LineHeight only swaps the stylesheet, so the change
 * shows at the next Refresh. The close button asks ToastMessageBuilder.Instance to hide this view,
 * and link taps inside the message go to UrlTouchedAction. Both handlers are attached only while
 * the view is in a window.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using ValneRio.AndroidNative.Utils;
using ValneRio.Core.NetStandard;
using ValneRio.Core.NetStandard.Models;
namespace ValneRio.AndroidNative.UI.Views
{
	public class ToastMessageView : Android.Widget.LinearLayout
	{
		#region Constructors
		private ToastMessageViewStyle _ToastMessageViewStyle = ToastMessageViewStyle.Success;
		public ToastMessageView(Context context): base(context)
		{
			Initialize();
		}
		public ToastMessageView(Context context, IAttributeSet attrs):base(context, attrs)
		{
			Initialize();
		}
		public ToastMessageView(Context context, IAttributeSet attrs, int defStyle):base(context, attrs, defStyle)
		{
			Initialize();
		}
		#endregion

		#region Properties
		private ToastMessageViewLineHeight _LineHeight;
		public ToastMessageViewLineHeight LineHeight
		{
			get { return _LineHeight; }
			set
			{
				_LineHeight = value;
				// Only the stylesheet changes here; the loaded page keeps its old line height
				// until Refresh reloads Message.
				MarkdownView.Style = MarkdownStyle;
			}
		}

		public ToastMessageViewStyle ToastMessageViewStyle
		{
			get
			{
				return _ToastMessageViewStyle;
			}

			set
			{
				_ToastMessageViewStyle = value;

				Refresh();
			}
		}

		public ToastMessageViewType Type;
		public ToastMessageViewDuration Duration;

		public DateTime DismissTime;


		private string _Message;
		public string Message
		{
			get
			{
				return _Message;
			}

			set
			{
				_Message = value;

				Refresh();
			}
		}

		public MarkdownView MarkdownView;

		private FixedMaterialButton _CloseButton;

		#endregion

		#region Private Methods

        private void Initialize()
		{
			Inflate(Context, Resource.Layout.ToastMessageView, this);

			MarkdownView = FindViewById<MarkdownView>(Resource.Id.markdownView);
			MarkdownView.Style = MarkdownStyle;
			// With the typewriter off and no delay, the message goes straight into the page body.
			MarkdownView.Delay = 0;
			MarkdownView.AllowTypeWriter = false;
			_CloseButton = FindViewById<FixedMaterialButton>(Resource.Id.btnClose);

			// Message is still null at this point, so this call only sets colours; SetHtmlBody
			// returns without loading anything.
			Refresh();
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();
			// Handlers are added on attach and removed on detach, so repeated attach cycles do not
			// stack duplicate subscriptions.
			_CloseButton.Click += _CloseButton_Click;
			MarkdownView.UrlTouched += MarkdownView_UrlTouched;
		}

		protected override void OnDetachedFromWindow()
		{
			base.OnDetachedFromWindow();
			_CloseButton.Click -= _CloseButton_Click;
			MarkdownView.UrlTouched -= MarkdownView_UrlTouched;
		}

		void _CloseButton_Click(object sender, EventArgs e)
		{
			ToastMessageBuilder.Instance.HideToast(this);
		}

		void MarkdownView_UrlTouched(MarkdownView.UrlTouchedEventArgs e)
		{
			if(UrlTouchedAction != null)
			{
				UrlTouchedAction.Invoke(this, e);
			}
		}

		void Refresh()
		{
			// A style with no case here keeps the previous colours.
			switch (ToastMessageViewStyle)
			{	
				case ToastMessageViewStyle.Success:
					SetBackgroundColor(Style.COLOR_GREEN);
					MarkdownView.BackgroundColor = Style.COLOR_GREEN;
					break;
				case ToastMessageViewStyle.OfflineMode:
					SetBackgroundColor(Style.COLOR_YELLOW);
					MarkdownView.BackgroundColor = Style.COLOR_YELLOW;
					break;
				case ToastMessageViewStyle.Error:
					SetBackgroundColor(Style.COLOR_RED);
					MarkdownView.BackgroundColor = Style.COLOR_RED;
					break;
				case ToastMessageViewStyle.Primary:
					SetBackgroundColor(Color.Transparent);
					MarkdownView.BackgroundColor = Color.Transparent;
					break;
			}


			// Runs after the colours are set, because SetHtmlBody embeds
			// MarkdownView.BackgroundColor into the page body and so matches the banner.
			MarkdownView.SetHtmlBody(Message);

		}

		public String MarkdownStyle
		{
			get
			{
				// Big gives a 255% line height and any other value gives 100%. The
				// background-color here is overridden by the inline body colour that
				// MarkdownView.SetHtmlBody adds.
				return string.Format(@"
body {{
	background-color:#E6E6FA;
	-webkit-text-size-adjust: none;
	font-size: 14;
    font-weight:600;
    color: #FFFFFF;
    line-height: {0};
}}
 
body > *:first-child {{
  margin-top: 0 !important;
}}
 
body > *:last-child {{
  margin-bottom: 0 !important;
}}

.bold {{
  font-weight:800;
}}

a
{{
  white-space: nowrap;
  text-decoration: none;
}}

", LineHeight == ToastMessageViewLineHeight.Big ? "255%" : "100%");
			}
		}


        #endregion

        #region Events
        public delegate void UrlTouchedEventHandler(ToastMessageView sender, ValneRio.AndroidNative.UI.Views.MarkdownView.UrlTouchedEventArgs e);

        /// <summary>
        /// A public delegate field rather than an event, invoked with this view as sender for every
        /// link tap that MarkdownView forwards.
        /// </summary>
        public UrlTouchedEventHandler UrlTouchedAction;

        #endregion
    }
}
