/*
 * Wraps a Java object that implements the LeServer interface, so .NET code can read its GATT
 * server callback and its list of GATT services and hand it a BluetoothGattServer through JNI. The
 * constructor rejects handles that are not instances of that interface. It then keeps the object's
 * runtime class as a global reference, and every method ID is resolved against it and cached on
 * first use. Each member also has a static n_ counterpart that receives a call from Java, finds
 * the managed implementation and converts its arguments or result between JNI handles and managed
 * objects.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Taldalin.Wearable.Leprofiles {

	/// <java-name>com/taldalin/wearable/leprofiles/LeServer</java-name>
	[global::Android.Runtime.Register ("com/taldalin/wearable/leprofiles/LeServer", DoNotGenerateAcw=true)]
	internal class ILeServerInvoker : global::Java.Lang.Object, global::Com.Taldalin.Wearable.Leprofiles.ILeServer {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/taldalin/wearable/leprofiles/LeServer", typeof (ILeServerInvoker));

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
		/// Global reference to the concrete class of the wrapped object, used for all method-ID
		/// lookups below; it is zero after Dispose.
		/// </summary>
		IntPtr class_ref;

		public static new global::Com.Taldalin.Wearable.Leprofiles.ILeServer GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Taldalin.Wearable.Leprofiles.ILeServer> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			// Checks the type before ownership passes to the base constructor; a mismatch throws
			// InvalidCastException naming the actual Java class.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.taldalin.wearable.leprofiles.LeServer"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// The zero check, together with clearing the field, means a second Dispose does not
			// delete the global reference twice.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public ILeServerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The class reference from GetObjectClass is local and short-lived, so it is copied to
			// a global reference and the local one is deleted right away.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		static Delegate cb_getGattServerCallback;
#pragma warning disable 0169
		static Delegate GetGetGattServerCallbackHandler ()
		{
			// Created on first request and cached statically, so every request after that returns
			// the same delegate.
			if (cb_getGattServerCallback == null)
				cb_getGattServerCallback = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetGattServerCallback);
			return cb_getGattServerCallback;
		}

		static IntPtr n_GetGattServerCallback (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer leaves the incoming reference owned by the JNI caller.
			global::Com.Taldalin.Wearable.Leprofiles.ILeServer __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Wearable.Leprofiles.ILeServer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed callback is turned into a local JNI handle, which is returned to Java as
			// the method result.
			return JNIEnv.ToLocalJniHandle (__this.GattServerCallback);
		}
#pragma warning restore 0169

		IntPtr id_getGattServerCallback;
		public unsafe global::Android.Bluetooth.BluetoothGattServerCallback GattServerCallback {
			get {
				if (id_getGattServerCallback == IntPtr.Zero)
					id_getGattServerCallback = JNIEnv.GetMethodID (class_ref, "getGattServerCallback", "()Landroid/bluetooth/BluetoothGattServerCallback;");
				// TransferLocalRef hands the local reference from CallObjectMethod to the returned
				// wrapper. Each read of the property makes a new JNI call; the result is not
				// cached.
				return global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattServerCallback> (JNIEnv.CallObjectMethod  (Handle, id_getGattServerCallback), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_getHardCodeProfileServices;
#pragma warning disable 0169
		static Delegate GetGetHardCodeProfileServicesHandler ()
		{
			// Same lazy, static caching as the other handler delegates.
			if (cb_getHardCodeProfileServices == null)
				cb_getHardCodeProfileServices = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetHardCodeProfileServices);
			return cb_getHardCodeProfileServices;
		}

		static IntPtr n_GetHardCodeProfileServices (IntPtr jnienv, IntPtr native__this)
		{
			global::Com.Taldalin.Wearable.Leprofiles.ILeServer __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Wearable.Leprofiles.ILeServer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed list is converted into a Java list handle that Java receives as the
			// return value.
			return JavaList<global::Android.Bluetooth.BluetoothGattService>.ToLocalJniHandle (__this.HardCodeProfileServices);
		}
#pragma warning restore 0169

		IntPtr id_getHardCodeProfileServices;
		public unsafe global::System.Collections.Generic.IList<global::Android.Bluetooth.BluetoothGattService> HardCodeProfileServices {
			get {
				if (id_getHardCodeProfileServices == IntPtr.Zero)
					id_getHardCodeProfileServices = JNIEnv.GetMethodID (class_ref, "getHardCodeProfileServices", "()Ljava/util/List;");
				// The java.util.List that Java returns is wrapped as a managed IList of GATT
				// services, and ownership of the local reference passes to it. Each read calls
				// Java again.
				return JavaList<global::Android.Bluetooth.BluetoothGattService>.FromJniHandle (JNIEnv.CallObjectMethod  (Handle, id_getHardCodeProfileServices), JniHandleOwnership.TransferLocalRef);
			}
		}

		static Delegate cb_setBluetoothGattServer_Landroid_bluetooth_BluetoothGattServer_;
#pragma warning disable 0169
		static Delegate GetSetBluetoothGattServer_Landroid_bluetooth_BluetoothGattServer_Handler ()
		{
			if (cb_setBluetoothGattServer_Landroid_bluetooth_BluetoothGattServer_ == null)
				cb_setBluetoothGattServer_Landroid_bluetooth_BluetoothGattServer_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SetBluetoothGattServer_Landroid_bluetooth_BluetoothGattServer_);
			return cb_setBluetoothGattServer_Landroid_bluetooth_BluetoothGattServer_;
		}

		static void n_SetBluetoothGattServer_Landroid_bluetooth_BluetoothGattServer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Taldalin.Wearable.Leprofiles.ILeServer __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Wearable.Leprofiles.ILeServer> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The server argument is wrapped without taking ownership, because its reference still
			// belongs to the caller.
			global::Android.Bluetooth.BluetoothGattServer p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattServer> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.SetBluetoothGattServer (p0);
		}
#pragma warning restore 0169

		IntPtr id_setBluetoothGattServer_Landroid_bluetooth_BluetoothGattServer_;
		public unsafe void SetBluetoothGattServer (global::Android.Bluetooth.BluetoothGattServer p0)
		{
			// Resolved once against class_ref with the full JNI signature, then reused on later
			// calls.
			if (id_setBluetoothGattServer_Landroid_bluetooth_BluetoothGattServer_ == IntPtr.Zero)
				id_setBluetoothGattServer_Landroid_bluetooth_BluetoothGattServer_ = JNIEnv.GetMethodID (class_ref, "setBluetoothGattServer", "(Landroid/bluetooth/BluetoothGattServer;)V");
			JValue* __args = stackalloc JValue [1];
			// A null server becomes a zero handle, which Java receives as null.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_setBluetoothGattServer_Landroid_bluetooth_BluetoothGattServer_, __args);
		}

	}
}
