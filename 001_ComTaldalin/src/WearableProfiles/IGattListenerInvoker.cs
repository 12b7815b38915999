/*
 * Lets managed code call a Java object that implements com/taldalin/wearableProfiles/GattListener
 * through IGattListener, and lets Java calls on such an object reach a managed IGattListener. Each
 * of the ten callbacks has two halves. The outgoing half resolves a JNI method ID once per
 * instance against the class reference made in the constructor. It then packs the arguments in
 * signature order into a stack JValue array, with null objects as zero handles, and calls
 * CallVoidMethod. The incoming half is a static delegate, built once and cached, around an n_
 * method that wraps the raw handles and forwards them to the managed implementation.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Taldalin.WearableProfiles {

	[global::Android.Runtime.Register ("com/taldalin/wearableProfiles/GattListener", DoNotGenerateAcw=true)]
	internal class IGattListenerInvoker : global::Java.Lang.Object, global::Com.Taldalin.WearableProfiles.IGattListener {
		/// <summary>
		/// Peer members for the GattListener interface type; java_class_ref reads its class handle
		/// for the instance check in Validate.
		/// </summary>
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/taldalin/wearableProfiles/GattListener", typeof (IGattListenerInvoker));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Class of the interface itself, unlike class_ref, which holds the concrete class of the
		/// wrapped object.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Reports the wrapped object's concrete class rather than the interface, the same class
		/// the method IDs are looked up in.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference owned by this instance: created in the constructor and deleted in
		/// Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Hides Java.Lang.Object.GetObject so callers get the result already typed as
		/// IGattListener; transfer governs who owns handle afterwards.
		/// </summary>
		public static new global::Com.Taldalin.WearableProfiles.IGattListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Taldalin.WearableProfiles.IGattListener> (handle, transfer);
		}

		/// <summary>
		/// Checks with IsInstanceOf before anything wraps the handle. A mismatch throws
		/// InvalidCastException naming the object's actual class and GattListener.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.taldalin.wearableProfiles.GattListener"));
			return handle;
		}

		/// <summary>
		/// Frees class_ref before base disposal and sets it to zero, so a second call does not
		/// delete the same global reference again.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IGattListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The class comes back as a local reference. It is kept as a global reference so it
			// outlives this JNI frame, and the local one is deleted straight away.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Null until the getter below first runs; from then on, every instance shares the same
		/// delegate.
		/// </summary>
		static Delegate cb_onCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_;
#pragma warning disable 0169
		/// <summary>
		/// Wraps the n_ method below through _JniMarshal_PPLL_V: environment and this pointers, two
		/// object handles, no return value.
		/// </summary>
		static Delegate GetOnCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_Handler ()
		{
			if (cb_onCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_ == null)
				cb_onCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_OnCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_);
			return cb_onCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_;
		}

		/// <summary>
		/// Called from Java with raw handles. The listener and both arguments are wrapped without
		/// taking ownership, and a zero handle becomes null.
		/// </summary>
		static void n_OnCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::Com.Taldalin.WearableProfiles.IGattListener __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.WearableProfiles.IGattListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGatt p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGatt> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGattCharacteristic p1 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCharacteristic> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnCharacteristicChanged (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID cache for this instance; zero means onCharacteristicChanged has not been
		/// looked up yet.
		/// </summary>
		IntPtr id_onCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_;
		public unsafe void OnCharacteristicChanged (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattCharacteristic p1)
		{
			if (id_onCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_ == IntPtr.Zero)
				id_onCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_ = JNIEnv.GetMethodID (class_ref, "onCharacteristicChanged", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattCharacteristic;)V");
			// Two slots, gatt first and characteristic second, matching
			// (Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattCharacteristic;)V.
			JValue* __args = stackalloc JValue [2];
			// A null argument goes across as a zero handle, which Java sees as null.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_onCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_, __args);
		}

		/// <summary>
		/// Delegate cache for onCharacteristicRead; it stays null until the getter first runs.
		/// </summary>
		static Delegate cb_onCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I;
#pragma warning disable 0169
		/// <summary>
		/// _JniMarshal_PPLLI_V adds a trailing int to the two-handle shape, matching p2.
		/// </summary>
		static Delegate GetOnCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_IHandler ()
		{
			if (cb_onCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I == null)
				cb_onCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLI_V) n_OnCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I);
			return cb_onCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I;
		}

		/// <summary>
		/// Wraps gatt and characteristic the same way as the changed callback; the int p2 needs no
		/// conversion and is passed as is.
		/// </summary>
		static void n_OnCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2)
		{
			global::Com.Taldalin.WearableProfiles.IGattListener __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.WearableProfiles.IGattListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGatt p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGatt> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGattCharacteristic p1 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCharacteristic> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnCharacteristicRead (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Looked up lazily by name and signature; a signature that did not match the Java method
		/// would make the first call fail.
		/// </summary>
		IntPtr id_onCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I;
		public unsafe void OnCharacteristicRead (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattCharacteristic p1, int p2)
		{
			if (id_onCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I == IntPtr.Zero)
				id_onCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I = JNIEnv.GetMethodID (class_ref, "onCharacteristicRead", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattCharacteristic;I)V");
			// Three slots in signature order: gatt handle, characteristic handle, then p2 as a
			// Java int. Reordering them would send the wrong values to Java.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod  (Handle, id_onCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I, __args);
		}

		/// <summary>
		/// Same PPLLI_V shape as the read callback, but kept separately because it wraps a
		/// different n_ method.
		/// </summary>
		static Delegate cb_onCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I;
#pragma warning disable 0169
		static Delegate GetOnCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_IHandler ()
		{
			if (cb_onCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I == null)
				cb_onCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLI_V) n_OnCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I);
			return cb_onCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I;
		}

		/// <summary>
		/// Forwards gatt, characteristic and p2 to the managed OnCharacteristicWrite; either handle
		/// may arrive as zero and become null.
		/// </summary>
		static void n_OnCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2)
		{
			global::Com.Taldalin.WearableProfiles.IGattListener __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.WearableProfiles.IGattListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGatt p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGatt> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGattCharacteristic p1 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCharacteristic> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnCharacteristicWrite (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Cached independently of the read ID, because the two Java methods share a signature but
		/// not a name.
		/// </summary>
		IntPtr id_onCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I;
		public unsafe void OnCharacteristicWrite (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattCharacteristic p1, int p2)
		{
			if (id_onCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I == IntPtr.Zero)
				id_onCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I = JNIEnv.GetMethodID (class_ref, "onCharacteristicWrite", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattCharacteristic;I)V");
			// Same three-slot layout as OnCharacteristicRead: two handles, then the int.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod  (Handle, id_onCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I, __args);
		}

		/// <summary>
		/// Delegate cache for the connection-state entry; it is filled on the first call to the
		/// getter.
		/// </summary>
		static Delegate cb_onConnectionStateChange_Landroid_bluetooth_BluetoothGatt_II;
#pragma warning disable 0169
		/// <summary>
		/// _JniMarshal_PPLII_V: one object handle followed by two ints, void return.
		/// </summary>
		static Delegate GetOnConnectionStateChange_Landroid_bluetooth_BluetoothGatt_IIHandler ()
		{
			if (cb_onConnectionStateChange_Landroid_bluetooth_BluetoothGatt_II == null)
				cb_onConnectionStateChange_Landroid_bluetooth_BluetoothGatt_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLII_V) n_OnConnectionStateChange_Landroid_bluetooth_BluetoothGatt_II);
			return cb_onConnectionStateChange_Landroid_bluetooth_BluetoothGatt_II;
		}

		/// <summary>
		/// Only p0 needs wrapping; p1 and p2 arrive as plain ints and are passed on in the same
		/// order.
		/// </summary>
		static void n_OnConnectionStateChange_Landroid_bluetooth_BluetoothGatt_II (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2)
		{
			global::Com.Taldalin.WearableProfiles.IGattListener __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.WearableProfiles.IGattListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGatt p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGatt> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnConnectionStateChange (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Resolved against (Landroid/bluetooth/BluetoothGatt;II)V on the first call from this
		/// instance.
		/// </summary>
		IntPtr id_onConnectionStateChange_Landroid_bluetooth_BluetoothGatt_II;
		public unsafe void OnConnectionStateChange (global::Android.Bluetooth.BluetoothGatt p0, int p1, int p2)
		{
			if (id_onConnectionStateChange_Landroid_bluetooth_BluetoothGatt_II == IntPtr.Zero)
				id_onConnectionStateChange_Landroid_bluetooth_BluetoothGatt_II = JNIEnv.GetMethodID (class_ref, "onConnectionStateChange", "(Landroid/bluetooth/BluetoothGatt;II)V");
			// The gatt handle comes first, then p1 and p2. Swapping the two ints would swap the
			// values Java receives.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod  (Handle, id_onConnectionStateChange_Landroid_bluetooth_BluetoothGatt_II, __args);
		}

		/// <summary>
		/// Delegate cache for onDescriptorRead, separate from the characteristic callbacks even
		/// though it uses the same PPLLI_V shape.
		/// </summary>
		static Delegate cb_onDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I;
#pragma warning disable 0169
		/// <summary>
		/// Wraps the descriptor-read entry below; the second handle is typed as a descriptor, not a
		/// characteristic.
		/// </summary>
		static Delegate GetOnDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_IHandler ()
		{
			if (cb_onDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I == null)
				cb_onDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLI_V) n_OnDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I);
			return cb_onDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I;
		}

		/// <summary>
		/// The second handle is wrapped as a BluetoothGattDescriptor; a zero handle becomes null
		/// like the gatt argument.
		/// </summary>
		static void n_OnDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2)
		{
			global::Com.Taldalin.WearableProfiles.IGattListener __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.WearableProfiles.IGattListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGatt p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGatt> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGattDescriptor p1 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattDescriptor> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnDescriptorRead (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Looked up with a BluetoothGattDescriptor parameter in the signature, so it cannot
		/// resolve to onCharacteristicRead.
		/// </summary>
		IntPtr id_onDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I;
		public unsafe void OnDescriptorRead (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattDescriptor p1, int p2)
		{
			if (id_onDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I == IntPtr.Zero)
				id_onDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I = JNIEnv.GetMethodID (class_ref, "onDescriptorRead", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattDescriptor;I)V");
			// Three slots: gatt handle, descriptor handle, then p2.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod  (Handle, id_onDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I, __args);
		}

		/// <summary>
		/// Delegate cache for onDescriptorWrite; it is set once and then shared.
		/// </summary>
		static Delegate cb_onDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I;
#pragma warning disable 0169
		static Delegate GetOnDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_IHandler ()
		{
			if (cb_onDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I == null)
				cb_onDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLI_V) n_OnDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I);
			return cb_onDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I;
		}

		/// <summary>
		/// Mirrors the descriptor-read entry but forwards to OnDescriptorWrite.
		/// </summary>
		static void n_OnDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2)
		{
			global::Com.Taldalin.WearableProfiles.IGattListener __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.WearableProfiles.IGattListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGatt p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGatt> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGattDescriptor p1 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattDescriptor> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.OnDescriptorWrite (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance ID for onDescriptorWrite; zero until the first outgoing call.
		/// </summary>
		IntPtr id_onDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I;
		public unsafe void OnDescriptorWrite (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattDescriptor p1, int p2)
		{
			if (id_onDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I == IntPtr.Zero)
				id_onDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I = JNIEnv.GetMethodID (class_ref, "onDescriptorWrite", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattDescriptor;I)V");
			// Same layout as OnDescriptorRead: gatt, descriptor, int.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod  (Handle, id_onDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I, __args);
		}

		/// <summary>
		/// Delegate cache for onMtuChanged, using the PPLII_V shape like the connection-state
		/// callback.
		/// </summary>
		static Delegate cb_onMtuChanged_Landroid_bluetooth_BluetoothGatt_II;
#pragma warning disable 0169
		static Delegate GetOnMtuChanged_Landroid_bluetooth_BluetoothGatt_IIHandler ()
		{
			if (cb_onMtuChanged_Landroid_bluetooth_BluetoothGatt_II == null)
				cb_onMtuChanged_Landroid_bluetooth_BluetoothGatt_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLII_V) n_OnMtuChanged_Landroid_bluetooth_BluetoothGatt_II);
			return cb_onMtuChanged_Landroid_bluetooth_BluetoothGatt_II;
		}

		/// <summary>
		/// Wraps only the gatt handle; p1 and p2 go through as ints.
		/// </summary>
		static void n_OnMtuChanged_Landroid_bluetooth_BluetoothGatt_II (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2)
		{
			global::Com.Taldalin.WearableProfiles.IGattListener __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.WearableProfiles.IGattListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGatt p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGatt> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnMtuChanged (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Resolved by (Landroid/bluetooth/BluetoothGatt;II)V, the same signature as
		/// onConnectionStateChange, so only the method name tells them apart.
		/// </summary>
		IntPtr id_onMtuChanged_Landroid_bluetooth_BluetoothGatt_II;
		public unsafe void OnMtuChanged (global::Android.Bluetooth.BluetoothGatt p0, int p1, int p2)
		{
			if (id_onMtuChanged_Landroid_bluetooth_BluetoothGatt_II == IntPtr.Zero)
				id_onMtuChanged_Landroid_bluetooth_BluetoothGatt_II = JNIEnv.GetMethodID (class_ref, "onMtuChanged", "(Landroid/bluetooth/BluetoothGatt;II)V");
			// The gatt handle, then p1 and p2, in that order.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod  (Handle, id_onMtuChanged_Landroid_bluetooth_BluetoothGatt_II, __args);
		}

		/// <summary>
		/// Delegate cache for onReadRemoteRssi; it is built on the first call to the getter.
		/// </summary>
		static Delegate cb_onReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_II;
#pragma warning disable 0169
		static Delegate GetOnReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_IIHandler ()
		{
			if (cb_onReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_II == null)
				cb_onReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_II = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLII_V) n_OnReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_II);
			return cb_onReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_II;
		}

		/// <summary>
		/// Same conversion as the MTU entry: one wrapped handle, two plain ints.
		/// </summary>
		static void n_OnReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_II (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1, int p2)
		{
			global::Com.Taldalin.WearableProfiles.IGattListener __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.WearableProfiles.IGattListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGatt p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGatt> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnReadRemoteRssi (p0, p1, p2);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance ID for onReadRemoteRssi; it shares its signature with two other methods and
		/// differs only in name.
		/// </summary>
		IntPtr id_onReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_II;
		public unsafe void OnReadRemoteRssi (global::Android.Bluetooth.BluetoothGatt p0, int p1, int p2)
		{
			if (id_onReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_II == IntPtr.Zero)
				id_onReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_II = JNIEnv.GetMethodID (class_ref, "onReadRemoteRssi", "(Landroid/bluetooth/BluetoothGatt;II)V");
			// Three slots in the order gatt, p1, p2.
			JValue* __args = stackalloc JValue [3];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1);
			__args [2] = new JValue (p2);
			JNIEnv.CallVoidMethod  (Handle, id_onReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_II, __args);
		}

		/// <summary>
		/// Delegate cache for onReliableWriteCompleted; _JniMarshal_PPLI_V carries one handle and
		/// one int.
		/// </summary>
		static Delegate cb_onReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_I;
#pragma warning disable 0169
		static Delegate GetOnReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_IHandler ()
		{
			if (cb_onReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_I == null)
				cb_onReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_OnReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_I);
			return cb_onReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_I;
		}

		/// <summary>
		/// Wraps the gatt handle, a zero one becoming null, and passes p1 unchanged.
		/// </summary>
		static void n_OnReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::Com.Taldalin.WearableProfiles.IGattListener __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.WearableProfiles.IGattListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGatt p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGatt> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnReliableWriteCompleted (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Looked up by (Landroid/bluetooth/BluetoothGatt;I)V on this instance's first call.
		/// </summary>
		IntPtr id_onReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_I;
		public unsafe void OnReliableWriteCompleted (global::Android.Bluetooth.BluetoothGatt p0, int p1)
		{
			if (id_onReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_I == IntPtr.Zero)
				id_onReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_I = JNIEnv.GetMethodID (class_ref, "onReliableWriteCompleted", "(Landroid/bluetooth/BluetoothGatt;I)V");
			// Two slots: gatt handle, then p1.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_onReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_I, __args);
		}

		/// <summary>
		/// Delegate cache for onServicesDiscovered, using the same PPLI_V shape as the
		/// reliable-write callback.
		/// </summary>
		static Delegate cb_onServicesDiscovered_Landroid_bluetooth_BluetoothGatt_I;
#pragma warning disable 0169
		static Delegate GetOnServicesDiscovered_Landroid_bluetooth_BluetoothGatt_IHandler ()
		{
			if (cb_onServicesDiscovered_Landroid_bluetooth_BluetoothGatt_I == null)
				cb_onServicesDiscovered_Landroid_bluetooth_BluetoothGatt_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLI_V) n_OnServicesDiscovered_Landroid_bluetooth_BluetoothGatt_I);
			return cb_onServicesDiscovered_Landroid_bluetooth_BluetoothGatt_I;
		}

		/// <summary>
		/// Forwards the wrapped gatt and p1 to the managed OnServicesDiscovered.
		/// </summary>
		static void n_OnServicesDiscovered_Landroid_bluetooth_BluetoothGatt_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, int p1)
		{
			global::Com.Taldalin.WearableProfiles.IGattListener __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.WearableProfiles.IGattListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGatt p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGatt> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnServicesDiscovered (p0, p1);
		}
#pragma warning restore 0169

		/// <summary>
		/// Shares its signature with onReliableWriteCompleted, so the name passed to GetMethodID
		/// alone selects the method.
		/// </summary>
		IntPtr id_onServicesDiscovered_Landroid_bluetooth_BluetoothGatt_I;
		public unsafe void OnServicesDiscovered (global::Android.Bluetooth.BluetoothGatt p0, int p1)
		{
			if (id_onServicesDiscovered_Landroid_bluetooth_BluetoothGatt_I == IntPtr.Zero)
				id_onServicesDiscovered_Landroid_bluetooth_BluetoothGatt_I = JNIEnv.GetMethodID (class_ref, "onServicesDiscovered", "(Landroid/bluetooth/BluetoothGatt;I)V");
			// Two slots: gatt handle, then p1 as a Java int.
			JValue* __args = stackalloc JValue [2];
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			__args [1] = new JValue (p1);
			JNIEnv.CallVoidMethod  (Handle, id_onServicesDiscovered_Landroid_bluetooth_BluetoothGatt_I, __args);
		}

	}
}
