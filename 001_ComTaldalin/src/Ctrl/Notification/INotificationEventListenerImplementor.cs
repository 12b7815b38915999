/*
 * Lets .NET code subscribe to a Java listener interface by exposing each of its four callbacks as
 * a public delegate field. When Java calls a callback, the method wraps the raw arguments in the
 * matching EventArgs type and invokes that field with the sender captured at construction. The
 * constructor creates the Java peer object before it stores the sender. __IsEmpty reports whether
 * no handler is attached to any callback.
 */
using Android.Runtime;
using Java.Interop;
using System;

namespace Com.Taldalin.Ctrl.Notification {
	/// <summary>
	/// Implements the Com.Taldalin.Ctrl.Notification.INotificationEventListener interface, exposing
	/// its callback methods as .NET events.
	/// </summary>
	[global::Android.Runtime.Register ("mono/com/taldalin/ctrl/notification/NotificationEventListenerImplementor")]
	sealed class INotificationEventListenerImplementor : Java.Lang.Object, Com.Taldalin.Ctrl.Notification.INotificationEventListener {

		/// <summary>
		/// Passed unchanged as the sender argument of every handler invocation; if the constructor
		/// was given null, handlers receive null.
		/// </summary>
		object sender;

		public INotificationEventListenerImplementor (object sender)
			: base (
				Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/taldalin/ctrl/notification/NotificationEventListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			// Finishes the Java-side instance creation that was started in the base-constructor
			// argument, using the same "()V" no-argument signature.
			Android.Runtime.JNIEnv.FinishCreateInstance (((Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		public EventHandler ClearAllNotificationDataHandler;

		public void ClearAllNotificationData ()
		{
			// This callback has no arguments from Java, but handlers still get a new EventArgs
			// instance rather than null.
			var emptyArgs = new EventArgs ();
			// The field is read once into a local, so a handler removed on another thread between
			// the check and the call cannot cause a null invocation.
			EventHandler handler = ClearAllNotificationDataHandler;
			if (handler != null) {
				handler (sender, emptyArgs);
			}
		}

		public EventHandler<NotifyBlockListChangedEventArgs> NotifyBlockListChangedHandler;

		public void NotifyBlockListChanged (string p0)
		{
			// p0 goes into the event data as received, so a null from Java reaches handlers as
			// null.
			var args = new NotifyBlockListChangedEventArgs (p0);
			EventHandler<NotifyBlockListChangedEventArgs> handler = NotifyBlockListChangedHandler;
			if (handler != null) {
				handler (sender, args);
			}
		}

		public EventHandler<NotifyNotificationActionOperateEventArgs> NotifyNotificationActionOperateHandler;

		public void NotifyNotificationActionOperate (string p0, string p1)
		{
			// p0 and p1 keep their call order in the event data: p0 becomes P0 and p1 becomes P1.
			var args = new NotifyNotificationActionOperateEventArgs (p0, p1);
			EventHandler<NotifyNotificationActionOperateEventArgs> handler = NotifyNotificationActionOperateHandler;
			if (handler != null) {
				handler (sender, args);
			}
		}

		public EventHandler<NotifyNotificationDeletedEventArgs> NotifyNotificationDeletedHandler;

		public void NotifyNotificationDeleted (string p0)
		{
			var args = new NotifyNotificationDeletedEventArgs (p0);
			EventHandler<NotifyNotificationDeletedEventArgs> handler = NotifyNotificationDeletedHandler;
			if (handler != null) {
				handler (sender, args);
			}
		}

		internal static bool __IsEmpty (INotificationEventListenerImplementor value)
		{
			// Returns true only when all four handler fields are null; attaching a handler to any
			// one callback makes it false.
			return (value.ClearAllNotificationDataHandler == null && value.NotifyBlockListChangedHandler == null && value.NotifyNotificationActionOperateHandler == null && value.NotifyNotificationDeletedHandler == null);
		}
	}
}
