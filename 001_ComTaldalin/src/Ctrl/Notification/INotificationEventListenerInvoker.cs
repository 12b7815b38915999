/*
 * Wraps a Java object implementing com.taldalin.ctrl.notification.NotificationEventListener as the
 * managed INotificationEventListener. Managed calls go through the public methods, which resolve
 * each method ID once against the object's own class and invoke it through JNI, turning string
 * arguments into temporary Java strings. Java calls arrive at the static n_ methods, which look up
 * the managed implementor for the Java object, copy string arguments into managed strings and
 * forward; their delegates are built on first request and cached in static fields. class_ref is a
 * global reference taken in the constructor and released by Dispose.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Taldalin.Ctrl.Notification {

	[global::Android.Runtime.Register ("com/taldalin/ctrl/notification/NotificationEventListener", DoNotGenerateAcw=true)]
	internal class INotificationEventListenerInvoker : global::Java.Lang.Object, global::Com.Taldalin.Ctrl.Notification.INotificationEventListener {
		/// <summary>
		/// Maps the invoker to the Java interface type for JNI member lookups.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/taldalin/ctrl/notification/NotificationEventListener", typeof (INotificationEventListenerInvoker));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Interface class for the Validate check, not the object's concrete class.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Reports the wrapped object's concrete class, not the interface.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Concrete class of the wrapped object; method IDs are looked up against it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Hides the base GetObject to return the peer typed as the listener interface.
		/// </summary>
		public static new global::Com.Taldalin.Ctrl.Notification.INotificationEventListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.INotificationEventListener> (handle, transfer);
		}

		/// <summary>
		/// Evaluated in the base constructor argument, so a handle of the wrong type throws
		/// InvalidCastException before the invoker exists.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.taldalin.ctrl.notification.NotificationEventListener"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Deletes the class reference only if one was taken, then zeroes it so a repeated
			// Dispose does not delete it twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public INotificationEventListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The local reference is promoted to a global one so class_ref stays valid past the
			// current JNI call.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_clearAllNotificationData;
#pragma warning disable 0169
		/// <summary>
		/// Creates the delegate for n_ClearAllNotificationData on first request and returns the
		/// cached one afterwards.
		/// </summary>
		static Delegate GetClearAllNotificationDataHandler ()
		{
			if (cb_clearAllNotificationData == null)
				cb_clearAllNotificationData = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_ClearAllNotificationData);
			return cb_clearAllNotificationData;
		}

		/// <summary>
		/// Called from Java for clearAllNotificationData; takes no arguments beyond the environment
		/// and the object.
		/// </summary>
		static void n_ClearAllNotificationData (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taldalin.Ctrl.Notification.INotificationEventListener __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.INotificationEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ClearAllNotificationData ();
		}
#pragma warning restore 0169

		IntPtr id_clearAllNotificationData;
		public unsafe void ClearAllNotificationData ()
		{
			if (id_clearAllNotificationData == IntPtr.Zero)
				id_clearAllNotificationData = JNIEnv.GetMethodID (class_ref, "clearAllNotificationData", "()V");
			// No arguments, so a null argument array is passed.
			JNIEnv.CallVoidMethod  (Handle, id_clearAllNotificationData, null);
		}

		static Delegate cb_notifyBlockListChanged_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetNotifyBlockListChanged_Ljava_lang_String_Handler ()
		{
			if (cb_notifyBlockListChanged_Ljava_lang_String_ == null)
				cb_notifyBlockListChanged_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_NotifyBlockListChanged_Ljava_lang_String_);
			return cb_notifyBlockListChanged_Ljava_lang_String_;
		}

		static void n_NotifyBlockListChanged_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Taldalin.Ctrl.Notification.INotificationEventListener __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.INotificationEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The block-list string is copied into a managed string first.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.NotifyBlockListChanged (p0);
		}
#pragma warning restore 0169

		IntPtr id_notifyBlockListChanged_Ljava_lang_String_;
		public unsafe void NotifyBlockListChanged (string p0)
		{
			if (id_notifyBlockListChanged_Ljava_lang_String_ == IntPtr.Zero)
				id_notifyBlockListChanged_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "notifyBlockListChanged", "(Ljava/lang/String;)V");
			// The Java string is a local reference, deleted in finally whether or not the call
			// throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod  (Handle, id_notifyBlockListChanged_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Static cache shared by all invokers for the two-string callback.
		/// </summary>
		static Delegate cb_notifyNotificationActionOperate_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetNotifyNotificationActionOperate_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			if (cb_notifyNotificationActionOperate_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_notifyNotificationActionOperate_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_NotifyNotificationActionOperate_Ljava_lang_String_Ljava_lang_String_);
			return cb_notifyNotificationActionOperate_Ljava_lang_String_Ljava_lang_String_;
		}

		static void n_NotifyNotificationActionOperate_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Taldalin.Ctrl.Notification.INotificationEventListener __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.INotificationEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Both strings are copied before forwarding, in parameter order.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.NotifyNotificationActionOperate (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached per instance after the first lookup with the two-string signature.
		/// </summary>
		IntPtr id_notifyNotificationActionOperate_Ljava_lang_String_Ljava_lang_String_;
		public unsafe void NotifyNotificationActionOperate (string p0, string p1)
		{
			if (id_notifyNotificationActionOperate_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_notifyNotificationActionOperate_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "notifyNotificationActionOperate", "(Ljava/lang/String;Ljava/lang/String;)V");
			// Both Java strings are created before the try, and the finally block deletes both
			// after the call, even on exception.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			try {
				// Two JValues, in the order of the Java signature.
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				__args [1] = new JValue (native_p1);
				JNIEnv.CallVoidMethod  (Handle, id_notifyNotificationActionOperate_Ljava_lang_String_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
				JNIEnv.DeleteLocalRef (native_p1);
			}
		}

		static Delegate cb_notifyNotificationDeleted_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetNotifyNotificationDeleted_Ljava_lang_String_Handler ()
		{
			if (cb_notifyNotificationDeleted_Ljava_lang_String_ == null)
				cb_notifyNotificationDeleted_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_NotifyNotificationDeleted_Ljava_lang_String_);
			return cb_notifyNotificationDeleted_Ljava_lang_String_;
		}

		static void n_NotifyNotificationDeleted_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Taldalin.Ctrl.Notification.INotificationEventListener __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.INotificationEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Same copy-then-forward as the other one-string callbacks.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.NotifyNotificationDeleted (p0);
		}
#pragma warning restore 0169

		IntPtr id_notifyNotificationDeleted_Ljava_lang_String_;
		public unsafe void NotifyNotificationDeleted (string p0)
		{
			if (id_notifyNotificationDeleted_Ljava_lang_String_ == IntPtr.Zero)
				id_notifyNotificationDeleted_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "notifyNotificationDeleted", "(Ljava/lang/String;)V");
			// Same local-reference handling as NotifyBlockListChanged, for
			// notifyNotificationDeleted.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod  (Handle, id_notifyNotificationDeleted_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

	}
}
