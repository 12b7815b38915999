/*
 * Lets .NET code use a Java notification-action object by reading and writing its ActionId,
 * ActionTitle and ActionIntent properties, each of which calls the matching Java getter or setter
 * through the shared _members table. The static n_ methods carry calls the other way: when Java
 * invokes one of these methods on a managed subclass, the handler named in the Register attribute
 * supplies a delegate. That delegate finds the managed wrapper and forwards the call to the
 * virtual property, so an override runs. Delegates are built once and cached in static fields.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Taldalin.Ctrl.Notification {
	/// <java-name>
	/// com/taldalin/ctrl/notification/NotificationActions
	/// </java-name>
	[global::Android.Runtime.Register ("com/taldalin/ctrl/notification/NotificationActions", DoNotGenerateAcw=true)]
	public class NotificationActions : global::Java.Lang.Object, global::Java.IO.ISerializable {
		/// <summary>
		/// Stays null until its Get...Handler method first runs, and is then reused by every later
		/// request.
		/// </summary>
		static Delegate cb_getActionId;
		static Delegate cb_setActionId_Ljava_lang_String_;
		static Delegate cb_getActionIntent;
		static Delegate cb_setActionIntent_Landroid_app_PendingIntent_;
		static Delegate cb_getActionTitle;
		static Delegate cb_setActionTitle_Ljava_lang_String_;
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference, and transfer decides whether this wrapper takes over
		/// that handle.
		/// </summary>
		protected NotificationActions (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[Register (".ctor", "()V", "")]
		public unsafe NotificationActions () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			const string __id = "()V";
			// A handle that is already set means the Java object exists, so no second one is
			// created.
			if (Handle != IntPtr.Zero)
				return;
			// The object is created for GetType(), which can be a managed subclass. SetHandle must
			// run between start and finish so that the Java constructor's callbacks can reach this
			// wrapper.
			JniObjectReference __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance (__id, this, null);
		}

		/// <summary>
		/// The Register attribute on the ActionId getter names this method. It wraps n_GetActionId
		/// once with JNINativeWrapper and then returns the cached delegate.
		/// </summary>
		static Delegate GetGetActionIdHandler ()
		{
			if (cb_getActionId == null)
				cb_getActionId = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetActionId);
			return cb_getActionId;
		}

		static IntPtr n_GetActionId (IntPtr jnienv, IntPtr native__this)
		{
			// Looks up the managed wrapper for the Java object without taking ownership of a
			// reference that belongs to the caller.
			global::Com.Taldalin.Ctrl.Notification.NotificationActions __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.NotificationActions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Reading the virtual property lets a managed override supply the value, which Java
			// receives as a new string reference.
			return JNIEnv.NewString (__this.ActionId);
		}

		static Delegate GetSetActionId_Ljava_lang_String_Handler ()
		{
			if (cb_setActionId_Ljava_lang_String_ == null)
				cb_setActionId_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetActionId_Ljava_lang_String_);
			return cb_setActionId_Ljava_lang_String_;
		}

		static void n_SetActionId_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Taldalin.Ctrl.Notification.NotificationActions __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.NotificationActions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// DoNotTransfer is used because the caller still owns the incoming string reference.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ActionId = p0;
		}

		public virtual unsafe string ActionId {
			[Register ("getActionId", "()Ljava/lang/String;", "GetGetActionIdHandler")]
			get {
				const string __id = "getActionId.()Ljava/lang/String;";
				// TransferLocalRef lets GetString free the local reference returned by the Java
				// getter after it copies the text.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setActionId", "(Ljava/lang/String;)V", "GetSetActionId_Ljava_lang_String_Handler")] set {
				const string __id = "setActionId.(Ljava/lang/String;)V";
				// The Java copy of value is a local reference that the finally block deletes even
				// if the call throws, so repeated sets do not accumulate references.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					// Holds the single argument on the stack for the duration of the call.
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		static Delegate GetGetActionIntentHandler ()
		{
			if (cb_getActionIntent == null)
				cb_getActionIntent = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetActionIntent);
			return cb_getActionIntent;
		}

		static IntPtr n_GetActionIntent (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taldalin.Ctrl.Notification.NotificationActions __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.NotificationActions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Hands Java a local reference to the PendingIntent that the managed property returns.
			return JNIEnv.ToLocalJniHandle (__this.ActionIntent);
		}

		static Delegate GetSetActionIntent_Landroid_app_PendingIntent_Handler ()
		{
			if (cb_setActionIntent_Landroid_app_PendingIntent_ == null)
				cb_setActionIntent_Landroid_app_PendingIntent_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetActionIntent_Landroid_app_PendingIntent_);
			return cb_setActionIntent_Landroid_app_PendingIntent_;
		}

		static void n_SetActionIntent_Landroid_app_PendingIntent_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Taldalin.Ctrl.Notification.NotificationActions __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.NotificationActions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Wraps the incoming PendingIntent reference without taking ownership of it.
			global::Android.App.PendingIntent p0 = global::Java.Lang.Object.GetObject<global::Android.App.PendingIntent> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ActionIntent = p0;
		}

		public virtual unsafe global::Android.App.PendingIntent ActionIntent {
			[Register ("getActionIntent", "()Landroid/app/PendingIntent;", "GetGetActionIntentHandler")]
			get {
				const string __id = "getActionIntent.()Landroid/app/PendingIntent;";
				// TransferLocalRef gives the returned wrapper ownership of the reference that the
				// Java getter produced.
				return global::Java.Lang.Object.GetObject<global::Android.App.PendingIntent> (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setActionIntent", "(Landroid/app/PendingIntent;)V", "GetSetActionIntent_Landroid_app_PendingIntent_Handler")] set {
				const string __id = "setActionIntent.(Landroid/app/PendingIntent;)V";
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					// A null value is sent as a zero handle, and otherwise the wrapper's own
					// handle is passed without making a copy.
					__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					// Keeps value reachable until the Java call returns, so its handle cannot be
					// released while the call is still using it.
					global::System.GC.KeepAlive (value);
				}
			}
		}

		/// <summary>
		/// Same pattern as the ActionId handler, wrapping n_GetActionTitle for the ActionTitle
		/// getter.
		/// </summary>
		static Delegate GetGetActionTitleHandler ()
		{
			if (cb_getActionTitle == null)
				cb_getActionTitle = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetActionTitle);
			return cb_getActionTitle;
		}

		static IntPtr n_GetActionTitle (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taldalin.Ctrl.Notification.NotificationActions __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.NotificationActions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// A managed override of ActionTitle supplies this string when Java calls the method.
			return JNIEnv.NewString (__this.ActionTitle);
		}

		static Delegate GetSetActionTitle_Ljava_lang_String_Handler ()
		{
			if (cb_setActionTitle_Ljava_lang_String_ == null)
				cb_setActionTitle_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SetActionTitle_Ljava_lang_String_);
			return cb_setActionTitle_Ljava_lang_String_;
		}

		static void n_SetActionTitle_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Taldalin.Ctrl.Notification.NotificationActions __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.NotificationActions> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The reference still belongs to the Java caller, so the text is only copied.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.ActionTitle = p0;
		}

		public virtual unsafe string ActionTitle {
			[Register ("getActionTitle", "()Ljava/lang/String;", "GetGetActionTitleHandler")]
			get {
				const string __id = "getActionTitle.()Ljava/lang/String;";
				// Same ownership rule as the ActionId getter: the returned local reference is
				// freed after its text is copied.
				return JNIEnv.GetString (_members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null).Handle, JniHandleOwnership.TransferLocalRef);
			}
			[Register ("setActionTitle", "(Ljava/lang/String;)V", "GetSetActionTitle_Ljava_lang_String_Handler")] set {
				const string __id = "setActionTitle.(Ljava/lang/String;)V";
				// Deleted in the finally block below, matching the ActionId setter.
				IntPtr native_value = JNIEnv.NewString (value);
				try {
					JniArgumentValue* __args = stackalloc JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_value);
					_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_value);
				}
			}
		}

		/// <summary>
		/// Maps the Java class to this managed type. Every "name.signature" id used above is
		/// resolved through it, and the constructor and properties depend on it being set during
		/// static initialization.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/taldalin/ctrl/notification/NotificationActions", typeof (NotificationActions));
	}
}
