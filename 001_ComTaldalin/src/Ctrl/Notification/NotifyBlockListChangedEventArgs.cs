/*
 * Holds the single string that the block-list callback receives and exposes it read-only through
 * P0. The constructor does not validate the value, so a null argument is stored and returned as
 * null.
 */
using System;
using Android.Runtime;

namespace Com.Taldalin.Ctrl.Notification {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationEventListener.NotifyBlockListChangedEventArgs']"
	public class NotifyBlockListChangedEventArgs : global::System.EventArgs {

		string p0;

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationEventListener.NotifyBlockListChangedEventArgs']/constructor[@name='NotificationEventListener.NotifyBlockListChangedEventArgs' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		public NotifyBlockListChangedEventArgs (string p0)
		{
			this.p0 = p0;
		}

		/// <summary>
		/// There is no setter, so every handler that shares one instance sees the same value.
		/// </summary>
		public string P0 {
			get { return p0; }
		}
	}
}
