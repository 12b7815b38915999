/*
 * Exposes the four NotificationEventListener callbacks as .NET events on NotificationController,
 * all backed by one shared implementor. Each add accessor calls EventHelper.AddEventHandler, which
 * reuses the implementor held in weak_implementor___SetListener or creates one with
 * __CreateINotificationEventListenerImplementor and assigns it to Listener, then attaches the
 * handler to the matching handler field. Each remove accessor detaches the handler and, when
 * __IsEmpty reports the implementor empty, sets Listener to null.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Taldalin.Ctrl.Notification {

	// The NotificationEventListener methods as events: the first handler added sets an implementor as the
	// Listener, and removing the last one clears it.
	public partial class NotificationController {

		/// <summary>
		/// Shared by all four events, so handlers for different events sit on one implementor; it
		/// is held only weakly here, while Listener receives the implementor itself.
		/// </summary>
		WeakReference weak_implementor___SetListener;

		/// <summary>
		/// Plain EventHandler, since clearAllNotificationData carries no arguments.
		/// </summary>
		public event EventHandler ClearAllNotificationData {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Taldalin.Ctrl.Notification.INotificationEventListener, global::Com.Taldalin.Ctrl.Notification.INotificationEventListenerImplementor>(
						ref weak_implementor___SetListener,
						__CreateINotificationEventListenerImplementor,
						__v => Listener = __v,
						__h => __h.ClearAllNotificationDataHandler += value);
			}
			// Removing every ClearAllNotificationData handler leaves Listener set while another
			// event still has a handler, as long as __IsEmpty reports the implementor non-empty.
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Taldalin.Ctrl.Notification.INotificationEventListener, global::Com.Taldalin.Ctrl.Notification.INotificationEventListenerImplementor>(
						ref weak_implementor___SetListener,
						global::Com.Taldalin.Ctrl.Notification.INotificationEventListenerImplementor.__IsEmpty,
						__v => Listener = null,
						__h => __h.ClearAllNotificationDataHandler -= value);
			}
		}

		/// <summary>
		/// Its event arguments carry the single string the Java callback passes.
		/// </summary>
		public event EventHandler<NotifyBlockListChangedEventArgs> NotifyBlockListChanged {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Taldalin.Ctrl.Notification.INotificationEventListener, global::Com.Taldalin.Ctrl.Notification.INotificationEventListenerImplementor>(
						ref weak_implementor___SetListener,
						__CreateINotificationEventListenerImplementor,
						__v => Listener = __v,
						__h => __h.NotifyBlockListChangedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Taldalin.Ctrl.Notification.INotificationEventListener, global::Com.Taldalin.Ctrl.Notification.INotificationEventListenerImplementor>(
						ref weak_implementor___SetListener,
						global::Com.Taldalin.Ctrl.Notification.INotificationEventListenerImplementor.__IsEmpty,
						__v => Listener = null,
						__h => __h.NotifyBlockListChangedHandler -= value);
			}
		}

		/// <summary>
		/// Its arguments carry both strings of notifyNotificationActionOperate; the example program
		/// reads P0 as the notification id and P1 as the action.
		/// </summary>
		public event EventHandler<NotifyNotificationActionOperateEventArgs> NotifyNotificationActionOperate {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Taldalin.Ctrl.Notification.INotificationEventListener, global::Com.Taldalin.Ctrl.Notification.INotificationEventListenerImplementor>(
						ref weak_implementor___SetListener,
						__CreateINotificationEventListenerImplementor,
						__v => Listener = __v,
						__h => __h.NotifyNotificationActionOperateHandler += value);
			}
			// Detaches only this handler; Listener is cleared only when the shared implementor is
			// empty.
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Taldalin.Ctrl.Notification.INotificationEventListener, global::Com.Taldalin.Ctrl.Notification.INotificationEventListenerImplementor>(
						ref weak_implementor___SetListener,
						global::Com.Taldalin.Ctrl.Notification.INotificationEventListenerImplementor.__IsEmpty,
						__v => Listener = null,
						__h => __h.NotifyNotificationActionOperateHandler -= value);
			}
		}

		/// <summary>
		/// Same add and remove pattern as the other events, for deletions reported with one string.
		/// </summary>
		public event EventHandler<NotifyNotificationDeletedEventArgs> NotifyNotificationDeleted {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Taldalin.Ctrl.Notification.INotificationEventListener, global::Com.Taldalin.Ctrl.Notification.INotificationEventListenerImplementor>(
						ref weak_implementor___SetListener,
						__CreateINotificationEventListenerImplementor,
						__v => Listener = __v,
						__h => __h.NotifyNotificationDeletedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Taldalin.Ctrl.Notification.INotificationEventListener, global::Com.Taldalin.Ctrl.Notification.INotificationEventListenerImplementor>(
						ref weak_implementor___SetListener,
						global::Com.Taldalin.Ctrl.Notification.INotificationEventListenerImplementor.__IsEmpty,
						__v => Listener = null,
						__h => __h.NotifyNotificationDeletedHandler -= value);
			}
		}
	}
}
