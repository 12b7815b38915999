/*
 * Lets managed code call a Java object that implements com/taldalin/wearable/WearableListener as
 * an IWearableListener, and lets Java calls reach a managed implementation. Outgoing, the
 * constructor keeps a global reference to the object's runtime class. Each method resolves its JNI
 * method ID against that class on first use, packs its arguments into a stack JValue array and
 * calls CallVoidMethod. Incoming, a cached delegate wraps an n_ method that finds the managed
 * listener for the Java this and forwards the converted arguments.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Taldalin.Wearable {

	[global::Android.Runtime.Register ("com/taldalin/wearable/WearableListener", DoNotGenerateAcw=true)]
	internal class IWearableListenerInvoker : global::Java.Lang.Object, global::Com.Taldalin.Wearable.IWearableListener {
		/// <summary>
		/// Peer members for the WearableListener interface itself; java_class_ref reads its class
		/// handle, which only Validate uses.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/taldalin/wearable/WearableListener", typeof (IWearableListenerInvoker));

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
		/// Global reference to the wrapped object's runtime class, set in the constructor and
		/// released in Dispose; every method ID lookup uses it.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Hides the inherited GetObject so the result comes back already typed as
		/// IWearableListener.
		/// </summary>
		public static new global::Com.Taldalin.Wearable.IWearableListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Taldalin.Wearable.IWearableListener> (handle, transfer);
		}

		/// <summary>
		/// Throws InvalidCastException naming the object's actual Java class when the object is not
		/// a WearableListener. It is evaluated as the base constructor's argument, so a wrong
		/// handle is rejected before anything wraps it.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.taldalin.wearable.WearableListener"));
			return handle;
		}

		/// <summary>
		/// Zeroes the field after deleting the reference, so a repeated Dispose skips the delete.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IWearableListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only in the current JNI
			// frame. It is promoted to a global reference and the local one is freed at once.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Built on the first request and then kept, so every instance shares the same delegate.
		/// </summary>
		static Delegate cb_onConnectChange_II;
#pragma warning disable 0169
		static Delegate GetOnConnectChange_IIHandler ()
		{
			if (cb_onConnectChange_II == null)
				cb_onConnectChange_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPII_V) n_OnConnectChange_II);
			return cb_onConnectChange_II;
		}

		/// <summary>
		/// Entry from Java: finds the managed listener for native__this without taking ownership of
		/// the handle and passes both ints through unchanged.
		/// </summary>
		static void n_OnConnectChange_II (IntPtr jnienv, IntPtr native__this, int p0, int p1)
		{
			global::Com.Taldalin.Wearable.IWearableListener __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Wearable.IWearableListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnConnectChange (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Stays zero until the first OnConnectChange call on this instance looks up
		/// onConnectChange (II)V; later calls reuse the ID.
		/// </summary>
		IntPtr id_onConnectChange_II;
		public unsafe void OnConnectChange (int p0, int p1)
		{
			if (id_onConnectChange_II == IntPtr.Zero)
				id_onConnectChange_II = JNIEnv.GetMethodID (class_ref, "onConnectChange", "(II)V");
			// Arguments go in signature order, p0 then p1, both as Java ints.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_onConnectChange_II, __args);
		}

		static Delegate cb_onDeviceChange_Landroid_bluetooth_BluetoothDevice_;
#pragma warning disable 0169
		static Delegate GetOnDeviceChange_Landroid_bluetooth_BluetoothDevice_Handler ()
		{
			if (cb_onDeviceChange_Landroid_bluetooth_BluetoothDevice_ == null)
				cb_onDeviceChange_Landroid_bluetooth_BluetoothDevice_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnDeviceChange_Landroid_bluetooth_BluetoothDevice_);
			return cb_onDeviceChange_Landroid_bluetooth_BluetoothDevice_;
		}

		/// <summary>
		/// A zero native_p0 becomes a null BluetoothDevice before the managed OnDeviceChange runs.
		/// </summary>
		static void n_OnDeviceChange_Landroid_bluetooth_BluetoothDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Taldalin.Wearable.IWearableListener __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Wearable.IWearableListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnDeviceChange (p0);
		}
#pragma warning restore 0169

		IntPtr id_onDeviceChange_Landroid_bluetooth_BluetoothDevice_;
		public unsafe void OnDeviceChange (global::Android.Bluetooth.BluetoothDevice p0)
		{
			if (id_onDeviceChange_Landroid_bluetooth_BluetoothDevice_ == IntPtr.Zero)
				id_onDeviceChange_Landroid_bluetooth_BluetoothDevice_ = JNIEnv.GetMethodID (class_ref, "onDeviceChange", "(Landroid/bluetooth/BluetoothDevice;)V");
			JValue* __args = stackalloc JValue [1];
			// A null device is sent as a zero handle, which Java receives as null.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_onDeviceChange_Landroid_bluetooth_BluetoothDevice_, __args);
		}

		static Delegate cb_onDeviceScan_Landroid_bluetooth_BluetoothDevice_;
#pragma warning disable 0169
		static Delegate GetOnDeviceScan_Landroid_bluetooth_BluetoothDevice_Handler ()
		{
			if (cb_onDeviceScan_Landroid_bluetooth_BluetoothDevice_ == null)
				cb_onDeviceScan_Landroid_bluetooth_BluetoothDevice_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnDeviceScan_Landroid_bluetooth_BluetoothDevice_);
			return cb_onDeviceScan_Landroid_bluetooth_BluetoothDevice_;
		}

		/// <summary>
		/// Same shape as the OnDeviceChange entry, but forwards to OnDeviceScan.
		/// </summary>
		static void n_OnDeviceScan_Landroid_bluetooth_BluetoothDevice_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Taldalin.Wearable.IWearableListener __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Wearable.IWearableListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothDevice p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothDevice> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnDeviceScan (p0);
		}
#pragma warning restore 0169

		IntPtr id_onDeviceScan_Landroid_bluetooth_BluetoothDevice_;
		public unsafe void OnDeviceScan (global::Android.Bluetooth.BluetoothDevice p0)
		{
			// Found by the signature (Landroid/bluetooth/BluetoothDevice;)V: one object argument,
			// void return.
			if (id_onDeviceScan_Landroid_bluetooth_BluetoothDevice_ == IntPtr.Zero)
				id_onDeviceScan_Landroid_bluetooth_BluetoothDevice_ = JNIEnv.GetMethodID (class_ref, "onDeviceScan", "(Landroid/bluetooth/BluetoothDevice;)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_onDeviceScan_Landroid_bluetooth_BluetoothDevice_, __args);
		}

		static Delegate cb_onModeSwitch_I;
#pragma warning disable 0169
		static Delegate GetOnModeSwitch_IHandler ()
		{
			if (cb_onModeSwitch_I == null)
				cb_onModeSwitch_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_OnModeSwitch_I);
			return cb_onModeSwitch_I;
		}

		/// <summary>
		/// Matches _JniMarshal_PPI_V: environment and this pointers plus one int, with no return
		/// value.
		/// </summary>
		static void n_OnModeSwitch_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Taldalin.Wearable.IWearableListener __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Wearable.IWearableListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnModeSwitch (p0);
		}
#pragma warning restore 0169

		IntPtr id_onModeSwitch_I;
		public unsafe void OnModeSwitch (int p0)
		{
			if (id_onModeSwitch_I == IntPtr.Zero)
				id_onModeSwitch_I = JNIEnv.GetMethodID (class_ref, "onModeSwitch", "(I)V");
			// One slot holds the single int p0.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_onModeSwitch_I, __args);
		}

	}
}
