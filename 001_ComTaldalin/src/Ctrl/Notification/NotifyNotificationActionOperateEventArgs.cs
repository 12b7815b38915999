/*
 * Holds the two string arguments of the action-operate callback. The first argument is returned
 * through P0 and the second through P1. Neither value is validated, and neither can change after
 * construction.
 */
using System;
using Android.Runtime;

namespace Com.Taldalin.Ctrl.Notification {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationEventListener.NotifyNotificationActionOperateEventArgs']"
	public class NotifyNotificationActionOperateEventArgs : global::System.EventArgs {

		string p0;

		string p1;

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationEventListener.NotifyNotificationActionOperateEventArgs']/constructor[@name='NotificationEventListener.NotifyNotificationActionOperateEventArgs' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		public NotifyNotificationActionOperateEventArgs (string p0, string p1)
		{
			// Keep this order: if the two constructor arguments were swapped, every handler would
			// read P0 and P1 the wrong way round.
			this.p0 = p0;
			this.p1 = p1;
		}

		public string P0 {
			get { return p0; }
		}

		public string P1 {
			get { return p1; }
		}
	}
}
