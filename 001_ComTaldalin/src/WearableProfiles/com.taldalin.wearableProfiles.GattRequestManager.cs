/*
 * Binds the Java class GattRequestManager to managed code over JNI. Each Java method gets a public
 * virtual member that calls it through the shared _members table, using an id made of the method
 * name and its JNI signature. Each of those members except Instance also has a static n_ callback,
 * which a Get...Handler method wraps once in a cached delegate. Java uses these callbacks to reach
 * the managed member: each looks up the managed peer for each incoming handle without taking
 * ownership, then calls the virtual member. Outgoing calls pass Java handles, with zero for null,
 * in a stack-allocated argument array and keep the managed arguments alive until the call returns.
 */
using System;
using Android.Runtime;

namespace Com.Taldalin.WearableProfiles {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.taldalin.wearableProfiles']/class[@name='GattRequestManager']"
	[global::Android.Runtime.Register ("com/taldalin/wearableProfiles/GattRequestManager", DoNotGenerateAcw=true)]
	public partial class GattRequestManager : global::Java.Lang.Object {
		/// <summary>
		/// Cached delegate for the getGattCallback callback; it stays null until
		/// GetGetGattCallbackHandler first runs, and that one instance is returned from then on.
		/// </summary>
		static Delegate cb_getGattCallback;
#pragma warning disable 0169
		/// <summary>
		/// Named as a string in the Register attribute on GattCallback, so renaming it means
		/// changing that attribute too. The cast fixes the native shape: two pointers in (JNI env
		/// and Java this) and one object handle out.
		/// </summary>
		static Delegate GetGetGattCallbackHandler ()
		{
			if (cb_getGattCallback == null)
				cb_getGattCallback = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_L) n_GetGattCallback);
			return cb_getGattCallback;
		}

		/// <summary>
		/// Java reaches the managed GattCallback getter through here. DoNotTransfer leaves
		/// native__this owned by the JNI caller, so the peer lookup neither frees nor keeps that
		/// handle.
		/// </summary>
		static IntPtr n_GetGattCallback (IntPtr jnienv, IntPtr native__this)
		{
			Com.Taldalin.WearableProfiles.GattRequestManager __this = global::Java.Lang.Object.GetObject<Com.Taldalin.WearableProfiles.GattRequestManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The result goes back to Java as a new local reference, which Java then owns; reading
			// the virtual property means a managed override of GattCallback is what Java sees.
			return JNIEnv.ToLocalJniHandle (__this.GattCallback);
		}
#pragma warning restore 0169

		/// <summary>
		/// Calls Java getGattCallback with virtual dispatch, so an override in a Java subclass
		/// runs, and wraps the returned object as a BluetoothGattCallback.
		/// </summary>
		public virtual unsafe global::Android.Bluetooth.BluetoothGattCallback GattCallback {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearableProfiles']/class[@name='GattRequestManager']/method[@name='getGattCallback' and count(parameter)=0]"
			[Register ("getGattCallback", "()Landroid/bluetooth/BluetoothGattCallback;", "GetGetGattCallbackHandler")]
			get {
				// The id must match the Java method's name and JNI signature exactly; _members
				// finds the method by it at run time, and a mismatch only fails when the member is
				// used.
				const string __id = "getGattCallback.()Landroid/bluetooth/BluetoothGattCallback;";
				try {
					// getGattCallback takes no arguments, so null is passed instead of an argument
					// array.
					var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
					// TransferLocalRef hands the local reference from the call over to the
					// wrapper, so it is not left behind in the JNI frame.
					return global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCallback> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Each read makes a new static call to Java getInstance; the managed side keeps no copy.
		/// The empty third argument in Register means no callback is set up, so Java code cannot
		/// route this getter into managed code.
		/// </summary>
		public static unsafe global::Com.Taldalin.WearableProfiles.GattRequestManager Instance {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearableProfiles']/class[@name='GattRequestManager']/method[@name='getInstance' and count(parameter)=0]"
			[Register ("getInstance", "()Lcom/taldalin/wearableProfiles/GattRequestManager;", "")]
			get {
				const string __id = "getInstance.()Lcom/taldalin/wearableProfiles/GattRequestManager;";
				try {
					// A static call needs no Java this, only the class held by _members; null
					// means no arguments.
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
					return global::Java.Lang.Object.GetObject<global::Com.Taldalin.WearableProfiles.GattRequestManager> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Cached delegate for the clearAllRequests callback, filled on first use by
		/// GetClearAllRequestsHandler.
		/// </summary>
		static Delegate cb_clearAllRequests;
#pragma warning disable 0169
		static Delegate GetClearAllRequestsHandler ()
		{
			if (cb_clearAllRequests == null)
				cb_clearAllRequests = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_ClearAllRequests);
			return cb_clearAllRequests;
		}

		/// <summary>
		/// Resolves the Java this to its managed peer and calls the virtual ClearAllRequests, so a
		/// managed override runs when Java makes the call.
		/// </summary>
		static void n_ClearAllRequests (IntPtr jnienv, IntPtr native__this)
		{
			Com.Taldalin.WearableProfiles.GattRequestManager __this = global::Java.Lang.Object.GetObject<Com.Taldalin.WearableProfiles.GattRequestManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ClearAllRequests ();
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearableProfiles']/class[@name='GattRequestManager']/method[@name='clearAllRequests' and count(parameter)=0]"
		[Register ("clearAllRequests", "()V", "GetClearAllRequestsHandler")]
		public virtual unsafe void ClearAllRequests ()
		{
			const string __id = "clearAllRequests.()V";
			try {
				// Virtual invocation, so a Java subclass's clearAllRequests runs rather than the
				// base one.
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		/// <summary>
		/// Cached delegate for the readCharacteristic callback; the long name encodes the Java
		/// parameter types so overloads would not clash.
		/// </summary>
		static Delegate cb_readCharacteristic_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_;
#pragma warning disable 0169
		/// <summary>
		/// The _JniMarshal_PPLL_V shape is env, this and two object handles in, nothing out; it
		/// must match the argument count of readCharacteristic.
		/// </summary>
		static Delegate GetReadCharacteristic_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_Handler ()
		{
			if (cb_readCharacteristic_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_ == null)
				cb_readCharacteristic_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_ReadCharacteristic_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_);
			return cb_readCharacteristic_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_;
		}

		/// <summary>
		/// Turns the JNI caller's handles for the gatt object and the characteristic into managed
		/// peers. DoNotTransfer leaves all three handles owned by the caller, then the virtual
		/// ReadCharacteristic is called.
		/// </summary>
		static void n_ReadCharacteristic_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			Com.Taldalin.WearableProfiles.GattRequestManager __this = global::Java.Lang.Object.GetObject<Com.Taldalin.WearableProfiles.GattRequestManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGatt p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGatt> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGattCharacteristic p1 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCharacteristic> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.ReadCharacteristic (p0, p1);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearableProfiles']/class[@name='GattRequestManager']/method[@name='readCharacteristic' and count(parameter)=2 and parameter[1][@type='android.bluetooth.BluetoothGatt'] and parameter[2][@type='android.bluetooth.BluetoothGattCharacteristic']]"
		[Register ("readCharacteristic", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattCharacteristic;)V", "GetReadCharacteristic_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_Handler")]
		public virtual unsafe void ReadCharacteristic (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattCharacteristic p1)
		{
			// Id for readCharacteristic with a BluetoothGatt and a BluetoothGattCharacteristic; it
			// has to match the Register signature above.
			const string __id = "readCharacteristic.(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattCharacteristic;)V";
			try {
				// Two argument slots on the stack, one for each parameter in signature order; the
				// call is synchronous, so the memory only has to last until it returns.
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				// A null argument becomes IntPtr.Zero, which Java receives as null; nothing on
				// this side rejects null, so the Java method decides what happens.
				__args [0] = new global::Java.Interop.JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the managed wrappers reachable until after the JNI call, so they cannot be
				// collected and their Java handles released while Java still uses them. Because
				// this is in finally, it also runs when the call throws.
				GC.KeepAlive (p0);
				GC.KeepAlive (p1);
			}
		}

		/// <summary>
		/// Cached delegate for the readDescriptor callback, filled on first use.
		/// </summary>
		static Delegate cb_readDescriptor_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_;
#pragma warning disable 0169
		/// <summary>
		/// Same shape as the characteristic handler, but its callback turns the second handle into
		/// a BluetoothGattDescriptor.
		/// </summary>
		static Delegate GetReadDescriptor_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_Handler ()
		{
			if (cb_readDescriptor_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_ == null)
				cb_readDescriptor_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_ReadDescriptor_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_);
			return cb_readDescriptor_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_;
		}

		/// <summary>
		/// Java reaches the managed ReadDescriptor through here; the handles are looked up without
		/// taking ownership and passed on unchanged, including a null descriptor.
		/// </summary>
		static void n_ReadDescriptor_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			Com.Taldalin.WearableProfiles.GattRequestManager __this = global::Java.Lang.Object.GetObject<Com.Taldalin.WearableProfiles.GattRequestManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGatt p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGatt> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGattDescriptor p1 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattDescriptor> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.ReadDescriptor (p0, p1);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearableProfiles']/class[@name='GattRequestManager']/method[@name='readDescriptor' and count(parameter)=2 and parameter[1][@type='android.bluetooth.BluetoothGatt'] and parameter[2][@type='android.bluetooth.BluetoothGattDescriptor']]"
		[Register ("readDescriptor", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattDescriptor;)V", "GetReadDescriptor_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_Handler")]
		public virtual unsafe void ReadDescriptor (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattDescriptor p1)
		{
			// Differs from the readCharacteristic id only by the second parameter type, which is
			// how JNI tells the two methods apart.
			const string __id = "readDescriptor.(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattDescriptor;)V";
			try {
				// Slot 0 holds the gatt object and slot 1 the descriptor, matching the signature
				// order.
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Same reason as in ReadCharacteristic: both wrappers must outlive the native
				// call.
				GC.KeepAlive (p0);
				GC.KeepAlive (p1);
			}
		}

		/// <summary>
		/// Cached delegate for the registerListener callback, created on first use.
		/// </summary>
		static Delegate cb_registerListener_Lcom_taldalin_wearableProfiles_GattListener_;
#pragma warning disable 0169
		/// <summary>
		/// _JniMarshal_PPL_V: env, this and a single object handle, with no return value.
		/// </summary>
		static Delegate GetRegisterListener_Lcom_taldalin_wearableProfiles_GattListener_Handler ()
		{
			if (cb_registerListener_Lcom_taldalin_wearableProfiles_GattListener_ == null)
				cb_registerListener_Lcom_taldalin_wearableProfiles_GattListener_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_RegisterListener_Lcom_taldalin_wearableProfiles_GattListener_);
			return cb_registerListener_Lcom_taldalin_wearableProfiles_GattListener_;
		}

		/// <summary>
		/// Java reaches the managed RegisterListener through here; the listener handle is resolved
		/// to an IGattListener while ownership stays with the caller.
		/// </summary>
		static void n_RegisterListener_Lcom_taldalin_wearableProfiles_GattListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			Com.Taldalin.WearableProfiles.GattRequestManager __this = global::Java.Lang.Object.GetObject<Com.Taldalin.WearableProfiles.GattRequestManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			Com.Taldalin.WearableProfiles.IGattListener p0 = global::Java.Lang.Object.GetObject<Com.Taldalin.WearableProfiles.IGattListener> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RegisterListener (p0);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearableProfiles']/class[@name='GattRequestManager']/method[@name='registerListener' and count(parameter)=1 and parameter[1][@type='com.taldalin.wearableProfiles.GattListener']]"
		[Register ("registerListener", "(Lcom/taldalin/wearableProfiles/GattListener;)V", "GetRegisterListener_Lcom_taldalin_wearableProfiles_GattListener_Handler")]
		public virtual unsafe void RegisterListener (global::Com.Taldalin.WearableProfiles.IGattListener p0)
		{
			// The parameter type in the signature is the Java interface GattListener, which
			// IGattListener stands for on the managed side.
			const string __id = "registerListener.(Lcom/taldalin/wearableProfiles/GattListener;)V";
			try {
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// The listener is cast to Java.Lang.Object to get its handle, so a non-null
				// listener must also be a Java.Lang.Object or the cast throws InvalidCastException
				// before Java is called.
				__args [0] = new global::Java.Interop.JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps the listener's wrapper alive for the length of the call.
				GC.KeepAlive (p0);
			}
		}

		/// <summary>
		/// Cached delegate for the writeCharacteristic callback, created on first use.
		/// </summary>
		static Delegate cb_writeCharacteristic_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_;
#pragma warning disable 0169
		static Delegate GetWriteCharacteristic_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_Handler ()
		{
			if (cb_writeCharacteristic_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_ == null)
				cb_writeCharacteristic_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_WriteCharacteristic_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_);
			return cb_writeCharacteristic_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_;
		}

		/// <summary>
		/// Java reaches the managed WriteCharacteristic through here, in the same way as the read
		/// callback: both handles stay with the JNI caller.
		/// </summary>
		static void n_WriteCharacteristic_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			Com.Taldalin.WearableProfiles.GattRequestManager __this = global::Java.Lang.Object.GetObject<Com.Taldalin.WearableProfiles.GattRequestManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGatt p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGatt> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGattCharacteristic p1 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattCharacteristic> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.WriteCharacteristic (p0, p1);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearableProfiles']/class[@name='GattRequestManager']/method[@name='writeCharacteristic' and count(parameter)=2 and parameter[1][@type='android.bluetooth.BluetoothGatt'] and parameter[2][@type='android.bluetooth.BluetoothGattCharacteristic']]"
		[Register ("writeCharacteristic", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattCharacteristic;)V", "GetWriteCharacteristic_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_Handler")]
		public virtual unsafe void WriteCharacteristic (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattCharacteristic p1)
		{
			// Has the same signature as readCharacteristic, so only the method name in this id
			// chooses which Java method runs.
			const string __id = "writeCharacteristic.(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattCharacteristic;)V";
			try {
				// One stack slot for the gatt object and one for the characteristic, in signature
				// order.
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// The wrappers stay reachable through the call and are released to the collector
				// only afterward, even on an exception.
				GC.KeepAlive (p0);
				GC.KeepAlive (p1);
			}
		}

		/// <summary>
		/// Cached delegate for the writeDescriptor callback, created on first use.
		/// </summary>
		static Delegate cb_writeDescriptor_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_;
#pragma warning disable 0169
		static Delegate GetWriteDescriptor_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_Handler ()
		{
			if (cb_writeDescriptor_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_ == null)
				cb_writeDescriptor_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_WriteDescriptor_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_);
			return cb_writeDescriptor_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_;
		}

		/// <summary>
		/// Java reaches the managed WriteDescriptor through here; the gatt and descriptor handles
		/// are resolved without taking ownership.
		/// </summary>
		static void n_WriteDescriptor_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			Com.Taldalin.WearableProfiles.GattRequestManager __this = global::Java.Lang.Object.GetObject<Com.Taldalin.WearableProfiles.GattRequestManager> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGatt p0 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGatt> (native_p0, JniHandleOwnership.DoNotTransfer);
			global::Android.Bluetooth.BluetoothGattDescriptor p1 = global::Java.Lang.Object.GetObject<global::Android.Bluetooth.BluetoothGattDescriptor> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.WriteDescriptor (p0, p1);
		}
#pragma warning restore 0169

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearableProfiles']/class[@name='GattRequestManager']/method[@name='writeDescriptor' and count(parameter)=2 and parameter[1][@type='android.bluetooth.BluetoothGatt'] and parameter[2][@type='android.bluetooth.BluetoothGattDescriptor']]"
		[Register ("writeDescriptor", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattDescriptor;)V", "GetWriteDescriptor_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_Handler")]
		public virtual unsafe void WriteDescriptor (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattDescriptor p1)
		{
			// Same signature as readDescriptor; the method name alone tells the two apart.
			const string __id = "writeDescriptor.(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattDescriptor;)V";
			try {
				// Slot 0 is the gatt object and slot 1 the descriptor, as the JNI signature
				// requires.
				global::Java.Interop.JniArgumentValue* __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new global::Java.Interop.JniArgumentValue ((p0 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new global::Java.Interop.JniArgumentValue ((p1 == null) ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
				_members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
			} finally {
				// Keeps both wrappers alive until Java has returned.
				GC.KeepAlive (p0);
				GC.KeepAlive (p1);
			}
		}

		/// <summary>
		/// Member table for the Java class, shared by every member above; it resolves each id
		/// string to a Java method and holds the class reference. `new` hides the base table, so
		/// lookups go against this Java class rather than java.lang.Object.
		/// </summary>
		private static new readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/taldalin/wearableProfiles/GattRequestManager", typeof (GattRequestManager));
		/// <summary>
		/// Exposes the table to the base Java.Lang.Object code so that code works against this
		/// class's members.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Raw JNI handle of the Java class, read from the same member table.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Reports this binding's Java class to the base Java.Lang.Object code.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// The managed type paired with the Java class in _members; here that is
		/// GattRequestManager.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer says whether the new wrapper takes ownership
		/// of javaReference. The GetObject calls above can build instances of this type from a
		/// handle, including the one returned by Instance.
		/// </summary>
		protected GattRequestManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
