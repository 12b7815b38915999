/*
 * Wraps a Java object that implements the GattServicesAddedCallback interface, so .NET code can
 * call onAllServicesChanged on it through JNI. The constructor first checks that the handle is an
 * instance of that interface. It then keeps the object's runtime class as a global reference,
 * which later method-ID lookups use, and Dispose releases that reference. The static n_ method
 * handles calls in the other direction, passing a Java call on to the managed implementation found
 * for the Java object.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Taldalin.Wearable.Leprofiles {

	/// <java-name>com/taldalin/wearable/leprofiles/GattServicesAddedCallback</java-name>
	[global::Android.Runtime.Register ("com/taldalin/wearable/leprofiles/GattServicesAddedCallback", DoNotGenerateAcw=true)]
	internal class IGattServicesAddedCallbackInvoker : global::Java.Lang.Object, global::Com.Taldalin.Wearable.Leprofiles.IGattServicesAddedCallback {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/taldalin/wearable/leprofiles/GattServicesAddedCallback", typeof (IGattServicesAddedCallbackInvoker));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference to the concrete class of the wrapped object, not to the interface; it
		/// is zero after Dispose.
		/// </summary>
		IntPtr class_ref;

		public static new global::Com.Taldalin.Wearable.Leprofiles.IGattServicesAddedCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Taldalin.Wearable.Leprofiles.IGattServicesAddedCallback> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Runs before the base constructor takes ownership of the handle, so a handle of the
			// wrong type throws InvalidCastException naming its actual Java class.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.taldalin.wearable.leprofiles.GattServicesAddedCallback"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The zero check, together with clearing the field afterwards, makes DeleteGlobalRef
			// run at most once even if Dispose is called again.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IGattServicesAddedCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only during this call, so it
			// is promoted to a global reference and the local one is freed at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_onAllServicesChanged_Z;
#pragma warning disable 0169
		static Delegate GetOnAllServicesChanged_ZHandler ()
		{
			// The delegate is created on first request and cached in a static field, so every
			// later request returns the same instance.
			if (cb_onAllServicesChanged_Z == null)
				cb_onAllServicesChanged_Z = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPZ_V) n_OnAllServicesChanged_Z);
			return cb_onAllServicesChanged_Z;
		}

		static void n_OnAllServicesChanged_Z (IntPtr jnienv, IntPtr native__this, bool p0)
		{
			// DoNotTransfer: the JNI reference belongs to the caller, so looking up the managed
			// object must not delete it.
			global::Com.Taldalin.Wearable.Leprofiles.IGattServicesAddedCallback __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Wearable.Leprofiles.IGattServicesAddedCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnAllServicesChanged (p0);
		}
#pragma warning restore 0169

		IntPtr id_onAllServicesChanged_Z;
		public unsafe void OnAllServicesChanged (bool p0)
		{
			// The method ID is resolved against class_ref on the first call and cached per
			// instance, so this relies on the constructor having set class_ref.
			if (id_onAllServicesChanged_Z == IntPtr.Zero)
				id_onAllServicesChanged_Z = JNIEnv.GetMethodID (class_ref, "onAllServicesChanged", "(Z)V");
			// A one-slot argument array on the stack holds the boolean for the "(Z)V" call.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_onAllServicesChanged_Z, __args);
		}

	}
}
