/*
 * Holds the one string argument of the deleted-notification callback and returns it unchanged
 * through P0. The constructor does no checks, so a null argument stays null.
 */
using System;
using Android.Runtime;

namespace Com.Taldalin.Ctrl.Notification {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationEventListener.NotifyNotificationDeletedEventArgs']"
	public class NotifyNotificationDeletedEventArgs : global::System.EventArgs {

		string p0;

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationEventListener.NotifyNotificationDeletedEventArgs']/constructor[@name='NotificationEventListener.NotifyNotificationDeletedEventArgs' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		public NotifyNotificationDeletedEventArgs (string p0)
		{
			this.p0 = p0;
		}

		/// <summary>
		/// Read-only after construction, so every handler that receives this instance sees the same
		/// value.
		/// </summary>
		public string P0 {
			get { return p0; }
		}
	}
}
