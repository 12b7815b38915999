/*
 * Wraps a Java Bluetooth Low Energy client profile class so .NET code can create it, give it a
 * BluetoothGatt, register a TreeSet of identifiers, set up or tear down its message handler on a
 * Looper, switch signal-strength reporting on or off, and override its GATT callbacks. Calls from
 * .NET put their arguments in a stack array of JniArgumentValue and invoke the Java method through
 * the shared _members table, keeping reference arguments alive until the call returns. Callbacks
 * go the other way: Java calls a native entry point whose delegate a static connector builds once.
 * That entry point turns raw handles into managed wrappers and calls the virtual On... method,
 * whose base version forwards to the Java implementation.
 */
using System;
using Android.OS;
using Java.Util;
using Android.Bluetooth;
using Android.Util;
using Android.Content;
using Java.Lang.Reflect;
using Android.Bluetooth.LE;
using Android.Runtime;
using Java.Interop;

namespace Com.Taldalin.WearableProfiles
{
    /// <summary>
    /// DoNotGenerateAcw tells the runtime that the Java class already exists in the bundled
    /// library, so no Java wrapper is produced for this type itself; managed subclasses still get
    /// their own so their overrides can be called from Java.
    /// </summary>
    [Register("com/taldalin/wearableProfiles/WearableClientProfile", DoNotGenerateAcw = true)]
    public class WearableClientProfile : Java.Lang.Object
    {
        /// <summary>
        /// Caches the JNI class and the method IDs, looked up by the "name.signature" keys used
        /// throughout this class. Each key must match the Java method's name and signature exactly,
        /// or the lookup fails at run time on first use.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/taldalin/wearableProfiles/WearableClientProfile", typeof(WearableClientProfile));

        /// <summary>
        /// Raw JNI handle of the Java class, resolved through the same cached peer type that every
        /// instance shares.
        /// </summary>
        internal static IntPtr class_ref => _members.JniPeerType.PeerReference.Handle;

        public override JniPeerMembers JniPeerMembers => _members;

        /// <summary>
        /// ThresholdClass and ThresholdType report this binding's Java class and managed type to
        /// the Java.Lang.Object base, which uses them to tell a call on this class apart from a
        /// call on a managed subclass.
        /// </summary>
        protected override IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        protected override System.Type ThresholdType => _members.ManagedPeerType;

        /// <summary>
        /// Each constant's Register attribute names the matching Java static field, but the values
        /// are C# constants fixed at compile time and are never read from the Java class at run
        /// time.
        /// </summary>
        [Register("MSG_CONNECTION_STATE_CHANGE")]
        public const int MsgConnectionStateChange   = 1001;
        [Register("MSG_SERVICES_DISCOVERED")]
        public const int MsgServicesDiscovered      = 1002;
        [Register("MSG_CHARAC_CHANGED")]
        public const int MsgCharacChanged           = 2001;
        [Register("MSG_CHARAC_READ")]
        public const int MsgCharacRead              = 2002;
        [Register("MSG_CHARAC_WRITE")]
        public const int MsgCharacWrite             = 2003;
        [Register("MSG_DESCRIPTOR_READ")]
        public const int MsgDescriptorRead          = 2011;
        [Register("MSG_DESCRIPTOR_WRITE")]
        public const int MsgDescriptorWrite         = 2012;
        [Register("MSG_RSSI_READ")]
        public const int MsgRssiRead                = 3001;
        [Register("MSG_RELIABLE_WRITE_COMPLETED")]
        public const int MsgReliableWriteCompleted  = 4001;

        /// <summary>
        /// One cached delegate per overridable callback, filled lazily by the Get...Handler
        /// connectors. Because these fields are static, they keep the delegates that back the
        /// native entry points reachable, so the garbage collector does not reclaim them while Java
        /// can still call in.
        /// </summary>
        static Delegate cb_onCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_;
        static Delegate cb_onCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I;
        static Delegate cb_onCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I;
        static Delegate cb_onConnectionStateChange_Landroid_bluetooth_BluetoothGatt_II;
        static Delegate cb_onDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I;
        static Delegate cb_onDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I;
        static Delegate cb_onReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_II;
        static Delegate cb_onReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_I;
        static Delegate cb_onServicesDiscovered_Landroid_bluetooth_BluetoothGatt_I;

        /// <summary>
        /// Used by the runtime to wrap a Java object that already exists; transfer says whether
        /// this wrapper takes ownership of the JNI reference it is given.
        /// </summary>
        protected WearableClientProfile(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        [Register(".ctor", "()V", "")]
        public unsafe WearableClientProfile() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A non-zero handle means the runtime has already bound this managed object to a Java
            // instance, for example when Java code constructed a managed subclass. Returning here
            // avoids creating a second Java object.
            if (Handle != IntPtr.Zero)
                return;

            // The instance is created for GetType(), not for this class, so a managed subclass
            // gets its own Java class and Java callbacks reach its overrides. The Start, SetHandle
            // and Finish order binds the handle to this peer before the Java constructor finishes
            // running.
            JniObjectReference instance = _members.InstanceMethods.StartCreateInstance("()V", GetType(), null);
            // TransferLocalRef hands the local reference to this object, which keeps its own
            // reference and frees the local one, so the handle outlives the current JNI frame.
            SetHandle(instance.Handle, JniHandleOwnership.TransferLocalRef);
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }

        public unsafe BluetoothGatt BluetoothGatt
        {
            [Register("getBluetoothGatt", "()Landroid/bluetooth/BluetoothGatt;", "")]
            get
            {
                // Called nonvirtually, so a Java subclass cannot change what this getter returns.
                JniObjectReference result = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getBluetoothGatt.()Landroid/bluetooth/BluetoothGatt;", this, null);
                // The wrapper takes over the returned local reference; when Java returns null the
                // handle is zero and the property yields null.
                return GetObject<BluetoothGatt>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setBluetoothGatt", "(Landroid/bluetooth/BluetoothGatt;)V", "")]
            set
            {
                try
                {
                    JniArgumentValue* args = stackalloc JniArgumentValue[1];
                    // A null value is sent as a zero handle, which Java receives as null.
                    args[0] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
                    _members.InstanceMethods.InvokeNonvirtualVoidMethod("setBluetoothGatt.(Landroid/bluetooth/BluetoothGatt;)V", this, args);
                }
                finally
                {
                    // After value.Handle is read, nothing else in the method uses value, so
                    // without KeepAlive the garbage collector could finalize the wrapper and free
                    // its reference while Java is still using it.
                    GC.KeepAlive(value);
                }
            }
        }

        /// <summary>
        /// Only a getter is exposed, so managed code can read the Java handler but cannot replace
        /// it through this property.
        /// </summary>
        public unsafe Handler MsgHandler
        {
            [Register("getMsgHandler", "()Landroid/os/Handler;", "")]
            get
            {
                JniObjectReference result = _members.InstanceMethods.InvokeNonvirtualObjectMethod("getMsgHandler.()Landroid/os/Handler;", this, null);
                return GetObject<Handler>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// The argument must be a Java TreeSet wrapper, so a .NET collection has to be put into one
        /// before calling. Null is sent as a Java null.
        /// </summary>
        [Register("addUuids", "(Ljava/util/TreeSet;)V", "")]
        public unsafe void AddUuids(TreeSet uuids)
        {
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(uuids == null ? IntPtr.Zero : uuids.Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod("addUuids.(Ljava/util/TreeSet;)V", this, args);
            }
            finally
            {
                GC.KeepAlive(uuids);
            }
        }

        [Register("uninitMsgHandler", "()V", "")]
        public unsafe void UninitMsgHandler()
        {
            // No arguments are passed, so no argument array or KeepAlive is needed.
            _members.InstanceMethods.InvokeNonvirtualVoidMethod("uninitMsgHandler.()V", this, null);
        }

        /// <summary>
        /// The Looper is passed as a JNI reference and kept alive until the Java call returns; null
        /// is sent as a Java null.
        /// </summary>
        [Register("initMessageHandler", "(Landroid/os/Looper;)V", "")]
        public unsafe void InitMessageHandler(Looper l)
        {
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(l == null ? IntPtr.Zero : l.Handle);
                _members.InstanceMethods.InvokeNonvirtualVoidMethod("initMessageHandler.(Landroid/os/Looper;)V", this, args);
            }
            finally
            {
                GC.KeepAlive(l);
            }
        }

        [Register("enableRssi", "(Z)V", "")]
        public unsafe void EnableRssi(bool abEnableRssi)
        {
            // The bool is passed as a JNI boolean value with no object reference, so unlike the
            // other setters this one needs no try/finally.
            JniArgumentValue* args = stackalloc JniArgumentValue[1];
            args[0] = new JniArgumentValue(abEnableRssi);
            _members.InstanceMethods.InvokeNonvirtualVoidMethod("enableRssi.(Z)V", this, args);
        }

        /// <summary>
        /// Named as the third argument of OnCharacteristicChanged's Register attribute. The runtime
        /// calls it when it registers native methods for a managed subclass that overrides the
        /// callback. It builds the wrapped delegate only on the first call and returns the cached
        /// one afterwards.
        /// </summary>
        static Delegate GetOnCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_Handler()
        {
            if (cb_onCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_ == null)
                cb_onCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_ = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr, IntPtr>)n_OnCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_);
            return cb_onCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_;
        }

        /// <summary>
        /// Java calls this entry point with the JNI environment first and the receiving Java object
        /// second, followed by the callback's own arguments in the order of the Java signature.
        /// </summary>
        static void n_OnCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_(IntPtr jnienv, IntPtr native__this, IntPtr native_gatt, IntPtr native_characteristic)
        {
            // Finds the existing managed peer for the Java object, so the virtual call below
            // reaches the subclass override. DoNotTransfer is used because these references belong
            // to the Java caller's frame and must not be freed here.
            var profile = GetObject<WearableClientProfile>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var gatt = GetObject<BluetoothGatt>(native_gatt, JniHandleOwnership.DoNotTransfer);
            // If Java passes a null characteristic, the handle is zero and the override receives
            // null.
            var characteristic = GetObject<BluetoothGattCharacteristic>(native_characteristic, JniHandleOwnership.DoNotTransfer);
            profile.OnCharacteristicChanged(gatt, characteristic);
        }

        /// <summary>
        /// Override this to receive characteristic-change notifications. The base version calls the
        /// Java method; when this is a managed subclass, InvokeVirtualVoidMethod makes a nonvirtual
        /// call to the declared Java method, so calling base from an override reaches Java's
        /// implementation and does not call back into the override.
        /// </summary>
        [Register("onCharacteristicChanged", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattCharacteristic;)V", "GetOnCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_Handler")]
        public virtual unsafe void OnCharacteristicChanged(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic)
        {
            try
            {
                // The array is filled in the order of the Java signature: args[0] is the gatt
                // handle and args[1] the characteristic handle.
                JniArgumentValue* args = stackalloc JniArgumentValue[2];
                args[0] = new JniArgumentValue(gatt == null ? IntPtr.Zero : gatt.Handle);
                args[1] = new JniArgumentValue(characteristic == null ? IntPtr.Zero : characteristic.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("onCharacteristicChanged.(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattCharacteristic;)V", this, args);
            }
            finally
            {
                // Both reference arguments are kept alive until the Java call returns, for the
                // same reason as in the BluetoothGatt setter.
                GC.KeepAlive(gatt);
                GC.KeepAlive(characteristic);
            }
        }

        /// <summary>
        /// Builds and caches the delegate for onCharacteristicRead the first time the runtime asks;
        /// later calls return the same delegate.
        /// </summary>
        static Delegate GetOnCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_IHandler()
        {
            if (cb_onCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I == null)
                cb_onCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr, IntPtr, int>)n_OnCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I);
            return cb_onCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I;
        }

        static void n_OnCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I(IntPtr jnienv, IntPtr native__this, IntPtr native_gatt, IntPtr native_characteristic, int status)
        {
            // The status int arrives by value and goes to the override unchanged; only the two
            // object arguments need wrapping.
            var profile = GetObject<WearableClientProfile>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var gatt = GetObject<BluetoothGatt>(native_gatt, JniHandleOwnership.DoNotTransfer);
            var characteristic = GetObject<BluetoothGattCharacteristic>(native_characteristic, JniHandleOwnership.DoNotTransfer);
            profile.OnCharacteristicRead(gatt, characteristic, status);
        }

        /**
        * Callback indicating the result of a characteristic read operation.
        */
        [Register("onCharacteristicRead", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattCharacteristic;I)V", "GetOnCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_IHandler")]
        public virtual unsafe void OnCharacteristicRead(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, int status)
        {
            try
            {
                // Three slots in signature order: with gatt g, characteristic c and status 0 the
                // array holds g's handle, then c's handle, then 0.
                JniArgumentValue* args = stackalloc JniArgumentValue[3];
                args[0] = new JniArgumentValue(gatt == null ? IntPtr.Zero : gatt.Handle);
                args[1] = new JniArgumentValue(characteristic == null ? IntPtr.Zero : characteristic.Handle);
                args[2] = new JniArgumentValue(status);
                _members.InstanceMethods.InvokeVirtualVoidMethod("onCharacteristicRead.(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattCharacteristic;I)V", this, args);
            }
            finally
            {
                GC.KeepAlive(gatt);
                // The status needs no KeepAlive because it is a plain int with no JNI reference.
                GC.KeepAlive(characteristic);
            }
        }

        /// <summary>
        /// Same lazy, cached connector pattern, for onCharacteristicWrite; its Action type lists
        /// the JNI environment, this, gatt, characteristic and the int status.
        /// </summary>
        static Delegate GetOnCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_IHandler()
        {
            if (cb_onCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I == null)
                cb_onCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr, IntPtr, int>)n_OnCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I);
            return cb_onCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I;
        }

        static void n_OnCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_I(IntPtr jnienv, IntPtr native__this, IntPtr native_gatt, IntPtr native_characteristic, int status)
        {
            // Takes the existing peer for the Java object, so a subclass override of
            // OnCharacteristicWrite receives the callback.
            var profile = GetObject<WearableClientProfile>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var gatt = GetObject<BluetoothGatt>(native_gatt, JniHandleOwnership.DoNotTransfer);
            var characteristic = GetObject<BluetoothGattCharacteristic>(native_characteristic, JniHandleOwnership.DoNotTransfer);
            profile.OnCharacteristicWrite(gatt, characteristic, status);
        }

        [Register("onCharacteristicWrite", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattCharacteristic;I)V", "GetOnCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_IHandler")]
        public virtual unsafe void OnCharacteristicWrite(BluetoothGatt gatt, BluetoothGattCharacteristic characteristic, int status)
        {
            try
            {
                // Argument order must match
                // "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattCharacteristic;I)V";
                // swapping slots would pass handles where Java expects an int.
                JniArgumentValue* args = stackalloc JniArgumentValue[3];
                args[0] = new JniArgumentValue(gatt == null ? IntPtr.Zero : gatt.Handle);
                args[1] = new JniArgumentValue(characteristic == null ? IntPtr.Zero : characteristic.Handle);
                args[2] = new JniArgumentValue(status);
                _members.InstanceMethods.InvokeVirtualVoidMethod("onCharacteristicWrite.(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattCharacteristic;I)V", this, args);
            }
            finally
            {
                GC.KeepAlive(gatt);
                GC.KeepAlive(characteristic);
            }
        }

        /// <summary>
        /// The connector for onConnectionStateChange; its delegate takes two ints after the gatt
        /// handle and no second object.
        /// </summary>
        static Delegate GetOnConnectionStateChange_Landroid_bluetooth_BluetoothGatt_IIHandler()
        {
            if (cb_onConnectionStateChange_Landroid_bluetooth_BluetoothGatt_II == null)
                cb_onConnectionStateChange_Landroid_bluetooth_BluetoothGatt_II = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr, int, int>)n_OnConnectionStateChange_Landroid_bluetooth_BluetoothGatt_II);
            return cb_onConnectionStateChange_Landroid_bluetooth_BluetoothGatt_II;
        }

        /// <summary>
        /// status and newState arrive in that order and are passed to the override in the same
        /// order; only gatt needs a managed wrapper.
        /// </summary>
        static void n_OnConnectionStateChange_Landroid_bluetooth_BluetoothGatt_II(IntPtr jnienv, IntPtr native__this, IntPtr native_gatt, int status, int newState)
        {
            var profile = GetObject<WearableClientProfile>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var gatt = GetObject<BluetoothGatt>(native_gatt, JniHandleOwnership.DoNotTransfer);
            profile.OnConnectionStateChange(gatt, status, newState);
        }

        [Register("onConnectionStateChange", "(Landroid/bluetooth/BluetoothGatt;II)V", "GetOnConnectionStateChange_Landroid_bluetooth_BluetoothGatt_IIHandler")]
        public virtual unsafe void OnConnectionStateChange(BluetoothGatt gatt, int status, int newState)
        {
            try
            {
                // For a call with gatt g, status 0 and newState 2, the array holds g's handle,
                // then 0, then 2, matching the (BluetoothGatt, int, int) signature.
                JniArgumentValue* args = stackalloc JniArgumentValue[3];
                args[0] = new JniArgumentValue(gatt == null ? IntPtr.Zero : gatt.Handle);
                args[1] = new JniArgumentValue(status);
                args[2] = new JniArgumentValue(newState);
                _members.InstanceMethods.InvokeVirtualVoidMethod("onConnectionStateChange.(Landroid/bluetooth/BluetoothGatt;II)V", this, args);
            }
            finally
            {
                // Only gatt is a reference here, so it is the only argument kept alive.
                GC.KeepAlive(gatt);
            }
        }

        /// <summary>
        /// The connector for onDescriptorRead; it is cached the same way as the characteristic
        /// connectors but marshals a BluetoothGattDescriptor handle in place of a characteristic.
        /// </summary>
        static Delegate GetOnDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_IHandler()
        {
            if (cb_onDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I == null)
                cb_onDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr, IntPtr, int>)n_OnDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I);
            return cb_onDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I;
        }

        static void n_OnDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I(IntPtr jnienv, IntPtr native__this, IntPtr native_gatt, IntPtr native_descriptor, int status)
        {
            var profile = GetObject<WearableClientProfile>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var gatt = GetObject<BluetoothGatt>(native_gatt, JniHandleOwnership.DoNotTransfer);
            // Wraps the descriptor handle without taking ownership; a null descriptor from Java
            // becomes a null argument.
            var descriptor = GetObject<BluetoothGattDescriptor>(native_descriptor, JniHandleOwnership.DoNotTransfer);
            profile.OnDescriptorRead(gatt, descriptor, status);
        }

        [Register("onDescriptorRead", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattDescriptor;I)V", "GetOnDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_IHandler")]
        public virtual unsafe void OnDescriptorRead(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, int status)
        {
            try
            {
                // Slots follow the signature: gatt, then descriptor, then the int status.
                JniArgumentValue* args = stackalloc JniArgumentValue[3];
                args[0] = new JniArgumentValue(gatt == null ? IntPtr.Zero : gatt.Handle);
                args[1] = new JniArgumentValue(descriptor == null ? IntPtr.Zero : descriptor.Handle);
                args[2] = new JniArgumentValue(status);
                _members.InstanceMethods.InvokeVirtualVoidMethod("onDescriptorRead.(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattDescriptor;I)V", this, args);
            }
            finally
            {
                // Both the gatt and descriptor wrappers are kept alive until the Java call
                // returns.
                GC.KeepAlive(gatt);
                GC.KeepAlive(descriptor);
            }
        }

        /// <summary>
        /// The connector for onDescriptorWrite, built once on first request and reused afterwards.
        /// </summary>
        static Delegate GetOnDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_IHandler()
        {
            if (cb_onDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I == null)
                cb_onDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr, IntPtr, int>)n_OnDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I);
            return cb_onDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I;
        }

        static void n_OnDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_I(IntPtr jnienv, IntPtr native__this, IntPtr native_gatt, IntPtr native_descriptor, int status)
        {
            // Resolves the managed peer with DoNotTransfer, as in every entry point here, because
            // the caller's frame still owns the reference.
            var profile = GetObject<WearableClientProfile>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var gatt = GetObject<BluetoothGatt>(native_gatt, JniHandleOwnership.DoNotTransfer);
            var descriptor = GetObject<BluetoothGattDescriptor>(native_descriptor, JniHandleOwnership.DoNotTransfer);
            profile.OnDescriptorWrite(gatt, descriptor, status);
        }

        [Register("onDescriptorWrite", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattDescriptor;I)V", "GetOnDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_IHandler")]
        public virtual unsafe void OnDescriptorWrite(BluetoothGatt gatt, BluetoothGattDescriptor descriptor, int status)
        {
            try
            {
                // A descriptor handle of zero is sent when descriptor is null, which Java sees as
                // null.
                JniArgumentValue* args = stackalloc JniArgumentValue[3];
                args[0] = new JniArgumentValue(gatt == null ? IntPtr.Zero : gatt.Handle);
                args[1] = new JniArgumentValue(descriptor == null ? IntPtr.Zero : descriptor.Handle);
                args[2] = new JniArgumentValue(status);
                _members.InstanceMethods.InvokeVirtualVoidMethod("onDescriptorWrite.(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattDescriptor;I)V", this, args);
            }
            finally
            {
                GC.KeepAlive(gatt);
                GC.KeepAlive(descriptor);
            }
        }

        /// <summary>
        /// The connector for onReadRemoteRssi; its Action has two int parameters, rssi and status,
        /// after the gatt handle.
        /// </summary>
        static Delegate GetOnReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_IIHandler()
        {
            if (cb_onReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_II == null)
                cb_onReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_II = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr, int, int>)n_OnReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_II);
            return cb_onReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_II;
        }

        /// <summary>
        /// rssi comes before status in this entry point's parameter list, following the Java
        /// signature; reordering them here would swap the values the override sees.
        /// </summary>
        static void n_OnReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_II(IntPtr jnienv, IntPtr native__this, IntPtr native_gatt, int rssi, int status)
        {
            var profile = GetObject<WearableClientProfile>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var gatt = GetObject<BluetoothGatt>(native_gatt, JniHandleOwnership.DoNotTransfer);
            profile.OnReadRemoteRssi(gatt, rssi, status);
        }

        [Register("onReadRemoteRssi", "(Landroid/bluetooth/BluetoothGatt;II)V", "GetOnReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_IIHandler")]
        public virtual unsafe void OnReadRemoteRssi(BluetoothGatt gatt, int rssi, int status)
        {
            try
            {
                // For gatt g, rssi -60 and status 0 the array holds g's handle, then -60, then 0;
                // the order matches "(Landroid/bluetooth/BluetoothGatt;II)V".
                JniArgumentValue* args = stackalloc JniArgumentValue[3];
                args[0] = new JniArgumentValue(gatt == null ? IntPtr.Zero : gatt.Handle);
                args[1] = new JniArgumentValue(rssi);
                args[2] = new JniArgumentValue(status);
                _members.InstanceMethods.InvokeVirtualVoidMethod("onReadRemoteRssi.(Landroid/bluetooth/BluetoothGatt;II)V", this, args);
            }
            finally
            {
                GC.KeepAlive(gatt);
            }
        }

        /// <summary>
        /// The connector for onReliableWriteCompleted, whose delegate takes a single int after the
        /// gatt handle.
        /// </summary>
        static Delegate GetOnReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_IHandler()
        {
            if (cb_onReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_I == null)
                cb_onReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr, int>)n_OnReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_I);
            return cb_onReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_I;
        }

        static void n_OnReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_I(IntPtr jnienv, IntPtr native__this, IntPtr native_gatt, int status)
        {
            // Only gatt is wrapped; status goes to OnReliableWriteCompleted unchanged.
            var profile = GetObject<WearableClientProfile>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var gatt = GetObject<BluetoothGatt>(native_gatt, JniHandleOwnership.DoNotTransfer);
            profile.OnReliableWriteCompleted(gatt, status);
        }

        [Register("onReliableWriteCompleted", "(Landroid/bluetooth/BluetoothGatt;I)V", "GetOnReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_IHandler")]
        public virtual unsafe void OnReliableWriteCompleted(BluetoothGatt gatt, int status)
        {
            try
            {
                // Two slots are enough because the signature has just the gatt reference and one
                // int.
                JniArgumentValue* args = stackalloc JniArgumentValue[2];
                args[0] = new JniArgumentValue(gatt == null ? IntPtr.Zero : gatt.Handle);
                args[1] = new JniArgumentValue(status);
                _members.InstanceMethods.InvokeVirtualVoidMethod("onReliableWriteCompleted.(Landroid/bluetooth/BluetoothGatt;I)V", this, args);
            }
            finally
            {
                GC.KeepAlive(gatt);
            }
        }

        /// <summary>
        /// The connector for onServicesDiscovered, built lazily and cached in its static field like
        /// the others.
        /// </summary>
        static Delegate GetOnServicesDiscovered_Landroid_bluetooth_BluetoothGatt_IHandler()
        {
            if (cb_onServicesDiscovered_Landroid_bluetooth_BluetoothGatt_I == null)
                cb_onServicesDiscovered_Landroid_bluetooth_BluetoothGatt_I = JNINativeWrapper.CreateDelegate((Action<IntPtr, IntPtr, IntPtr, int>)n_OnServicesDiscovered_Landroid_bluetooth_BluetoothGatt_I);
            return cb_onServicesDiscovered_Landroid_bluetooth_BluetoothGatt_I;
        }

        static void n_OnServicesDiscovered_Landroid_bluetooth_BluetoothGatt_I(IntPtr jnienv, IntPtr native__this, IntPtr native_gatt, int status)
        {
            // Takes the managed peer of the Java object that received the callback, so the
            // subclass's OnServicesDiscovered runs.
            var profile = GetObject<WearableClientProfile>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var gatt = GetObject<BluetoothGatt>(native_gatt, JniHandleOwnership.DoNotTransfer);
            profile.OnServicesDiscovered(gatt, status);
        }

        [Register("onServicesDiscovered", "(Landroid/bluetooth/BluetoothGatt;I)V", "GetOnServicesDiscovered_Landroid_bluetooth_BluetoothGatt_IHandler")]
        public virtual unsafe void OnServicesDiscovered(BluetoothGatt gatt, int status)
        {
            try
            {
                // Slots hold the gatt handle (zero for null) and the status, in signature order.
                JniArgumentValue* args = stackalloc JniArgumentValue[2];
                args[0] = new JniArgumentValue(gatt == null ? IntPtr.Zero : gatt.Handle);
                args[1] = new JniArgumentValue(status);
                _members.InstanceMethods.InvokeVirtualVoidMethod("onServicesDiscovered.(Landroid/bluetooth/BluetoothGatt;I)V", this, args);
            }
            finally
            {
                // Keeps the gatt wrapper reachable until the Java call returns, as in every method
                // here that passes a reference.
                GC.KeepAlive(gatt);
            }
        }
    }
}
