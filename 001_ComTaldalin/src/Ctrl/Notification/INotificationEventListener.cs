using System;
using Android.Runtime;

namespace Com.Taldalin.Ctrl.Notification {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.taldalin.ctrl.notification']/interface[@name='NotificationEventListener']"
	[Register ("com/taldalin/ctrl/notification/NotificationEventListener", "", "Com.Taldalin.Ctrl.Notification.INotificationEventListenerInvoker")]
	public interface INotificationEventListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
	{

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/interface[@name='NotificationEventListener']/method[@name='clearAllNotificationData' and count(parameter)=0]"
		[Register ("clearAllNotificationData", "()V", "GetClearAllNotificationDataHandler:Com.Taldalin.Ctrl.Notification.INotificationEventListenerInvoker, BtNotifyBindingAndroid")]
		void ClearAllNotificationData ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/interface[@name='NotificationEventListener']/method[@name='notifyBlockListChanged' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("notifyBlockListChanged", "(Ljava/lang/String;)V", "GetNotifyBlockListChanged_Ljava_lang_String_Handler:Com.Taldalin.Ctrl.Notification.INotificationEventListenerInvoker, BtNotifyBindingAndroid")]
		void NotifyBlockListChanged (string p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/interface[@name='NotificationEventListener']/method[@name='notifyNotificationActionOperate' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("notifyNotificationActionOperate", "(Ljava/lang/String;Ljava/lang/String;)V", "GetNotifyNotificationActionOperate_Ljava_lang_String_Ljava_lang_String_Handler:Com.Taldalin.Ctrl.Notification.INotificationEventListenerInvoker, BtNotifyBindingAndroid")]
		void NotifyNotificationActionOperate (string p0, string p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/interface[@name='NotificationEventListener']/method[@name='notifyNotificationDeleted' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("notifyNotificationDeleted", "(Ljava/lang/String;)V", "GetNotifyNotificationDeleted_Ljava_lang_String_Handler:Com.Taldalin.Ctrl.Notification.INotificationEventListenerInvoker, BtNotifyBindingAndroid")]
		void NotifyNotificationDeleted (string p0);

	}
}
