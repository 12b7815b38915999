/*
 * Wraps a Java manager class so managed code can call its methods, and so a managed subclass can
 * override them and still be called from Java. Every outward call goes through the shared _members
 * table. It finds a Java method by its name plus JNI signature and invokes it on this object's
 * Java peer. The return path runs through three pieces: the static cb_ delegate caches, the
 * Get…Handler factories named in each Register attribute, and the n_ entry points. The entry
 * points turn raw JNI handles back into managed objects and call the virtual member. Managed code
 * gets an object through Instance, because the only constructor is protected and only wraps an
 * existing Java handle.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Bluetooth;
using Android.Content;
using Java.Interop;
using Java.Lang;
using Java.Util;
using Android.Runtime;

namespace Com.Taldalin.Wearable
{
    /// <summary>
    /// Binds this type to the named Java class. DoNotGenerateAcw stops the build from emitting a
    /// Java wrapper class for it, since the Java class already exists in the library and this type
    /// only wraps instances of it.
    /// </summary>
    [Register("com/taldalin/wearable/WearableManager", DoNotGenerateAcw = true)]
    public class WearableManager : Java.Lang.Object
    {
        /// <summary>
        /// Each Register attribute names the Java static field a constant mirrors. As C# const
        /// values, they are copied into a calling assembly when it compiles, so the Java fields are
        /// never read at runtime and the two sides must be kept equal by hand. DefaultVersion has
        /// the same value as Version340.
        /// </summary>
        [Register("DEFAULT_VERSION")]
        public const int DefaultVersion = 340;

        [Register("LIB_VERSION")]
        public const string LibVersion = "1.2.0";

        [Register("MODE_DOGP")]
        public const int ModeDogp = 1;

        [Register("MODE_SPP")]
        public const int ModeSpp = 0;

        /// <summary>
        /// The seven State constants cover every value from 0 to 6 once, with no gaps or
        /// duplicates.
        /// </summary>
        [Register("STATE_CONNECTED")]
        public const int StateConnected = 3;

        [Register("STATE_CONNECTING")]
        public const int StateConnecting = 2;

        [Register("STATE_CONNECT_FAIL")]
        public const int StateConnectFail = 4;

        [Register("STATE_CONNECT_LOST")]
        public const int StateConnectLost = 5;

        [Register("STATE_DISCONNECTING")]
        public const int StateDisconnecting = 6;

        [Register("STATE_LISTEN")]
        public const int StateListen = 1;

        [Register("STATE_NONE")]
        public const int StateNone = 0;

        [Register("VERSION_32")]
        public const int Version32 = 210;

        [Register("VERSION_330")]
        public const int Version330 = 330;

        [Register("VERSION_331")]
        public const int Version331 = 331;

        [Register("VERSION_340")]
        public const int Version340 = 340;

        [Register("VERSION_35")]
        public const int Version35 = 310;

        [Register("VERSION_38")]
        public const int Version38 = 320;

        /// <summary>
        /// One table per class, shared by every instance. It resolves the Java class by its JNI
        /// name and caches the method lookups keyed by the name.signature strings used below, so a
        /// Java method is not looked up again on every call.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/taldalin/wearable/WearableManager", typeof(WearableManager));

        /// <summary>
        /// Raw JNI handle of the Java class, for code elsewhere in this assembly that needs the
        /// class reference itself rather than an instance.
        /// </summary>
        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        /// <summary>
        /// Gives the base object this class's member table, so the Invoke calls below resolve
        /// methods against this Java class even when the object is a managed subclass.
        /// </summary>
        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        /// <summary>
        /// Both threshold overrides return values held by _members, so a managed subclass still
        /// reports this Java class and this managed type as the point where its own overrides
        /// begin.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override System.Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Used by the runtime to wrap an existing Java object from its handle. transfer says
        /// whether the wrapper takes over the passed reference or leaves it with the caller.
        /// </summary>
        protected WearableManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Holds the delegate Java calls to reach a managed override of getConnectState. It starts
        /// null and is built on first request, and every other cb_ field below follows the same
        /// pattern.
        /// </summary>
        static Delegate cb_getConnectState;

        /// <summary>
        /// Named as the third Register argument on ConnectState, so the runtime calls it when a
        /// managed subclass overrides the property. Keeping the result in a static field keeps the
        /// delegate reachable for as long as Java may call through it.
        /// </summary>
        static Delegate GetGetConnectStateHandler()
        {
            if (cb_getConnectState == null)
                cb_getConnectState = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_I(n_GetConnectState));
            return cb_getConnectState;
        }

        /// <summary>
        /// Entry point Java calls. It finds the managed wrapper for the raw this handle and reads
        /// the virtual property, so a subclass override supplies the value returned to Java.
        /// </summary>
        static int n_GetConnectState(IntPtr jnienv, IntPtr native__this)
        {
            // DoNotTransfer, because the handle is a reference borrowed from the Java caller for
            // this call only; the wrapper must not release it.
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.ConnectState;
        }

        /// <summary>
        /// The Java int is returned as is; nothing here maps it to the State constants or checks
        /// its range.
        /// </summary>
        public virtual unsafe int ConnectState
        {
            [Register("getConnectState", "()I", "GetGetConnectStateHandler")]
            get
            {
                // If this object's managed type is exactly WearableManager, the Java method is
                // called virtually. For a managed subclass it is called non-virtually on this
                // class, so an override that calls base does not loop back into itself through
                // Java.
                return _members.InstanceMethods.InvokeVirtualInt32Method("getConnectState.()I", this, null);
            }
        }

        /// <summary>
        /// Callback cache for getControllers, built lazily like cb_getConnectState.
        /// </summary>
        static Delegate cb_getControllers;

        static Delegate GetGetControllersHandler()
        {
            if (cb_getControllers == null)
                cb_getControllers = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetControllers));
            return cb_getControllers;
        }

        static IntPtr n_GetControllers(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Hands Java a new local reference to the set. JNI frees it when the native call
            // returns, and a null set becomes IntPtr.Zero, which Java sees as null.
            return JNIEnv.ToLocalJniHandle(__this.Controllers);
        }

        /// <summary>
        /// Returns a managed wrapper around a Java HashSet, so each operation on the set from
        /// managed code is itself a JNI call.
        /// </summary>
        public virtual unsafe Java.Util.HashSet Controllers
        {
            [Register("getControllers", "()Ljava/util/HashSet;", "GetGetControllersHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getControllers.()Ljava/util/HashSet;", this, null);
                // TransferLocalRef gives the returned local reference to the wrapper, which
                // releases it. If Java returned null, the handle is zero and the property returns
                // null.
                return Java.Lang.Object.GetObject<Java.Util.HashSet>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Callback cache for getGATTMTU.
        /// </summary>
        static Delegate cb_getGATTMTU;

        static Delegate GetGetGATTMTUHandler()
        {
            if (cb_getGATTMTU == null)
                cb_getGATTMTU = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_I(n_GetGATTMTU));
            return cb_getGATTMTU;
        }

        static int n_GetGATTMTU(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.GATTMTU;
        }

        /// <summary>
        /// The GATT values come straight from the Java getters, with no conversion or range check
        /// on the managed side.
        /// </summary>
        public virtual unsafe int GATTMTU
        {
            [Register("getGATTMTU", "()I", "GetGetGATTMTUHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualInt32Method("getGATTMTU.()I", this, null);
            }
        }

        /// <summary>
        /// Callback cache for getGATTWriteType.
        /// </summary>
        static Delegate cb_getGATTWriteType;

        static Delegate GetGetGATTWriteTypeHandler()
        {
            if (cb_getGATTWriteType == null)
                cb_getGATTWriteType = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_I(n_GetGATTWriteType));
            return cb_getGATTWriteType;
        }

        static int n_GetGATTWriteType(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.GATTWriteType;
        }

        public virtual unsafe int GATTWriteType
        {
            [Register("getGATTWriteType", "()I", "GetGetGATTWriteTypeHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualInt32Method("getGATTWriteType.()I", this, null);
            }
        }

        /// <summary>
        /// Static, so the Register attribute names no handler, and the property cannot be
        /// overridden. Each read calls getInstance again and wraps the result, so keep it in a
        /// local when it is used many times in a row.
        /// </summary>
        public static unsafe WearableManager Instance
        {
            [Register("getInstance", "()Lcom/taldalin/wearable/WearableManager;", "")]
            get
            {
                // The static call needs no argument array, so null is passed for the arguments.
                var __rm = _members.StaticMethods.InvokeObjectMethod("getInstance.()Lcom/taldalin/wearable/WearableManager;", null);
                return Java.Lang.Object.GetObject<WearableManager>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Callback cache for isAvailable; the delegate returns a bool to Java.
        /// </summary>
        static Delegate cb_isAvailable;

        static Delegate GetIsAvailableHandler()
        {
            if (cb_isAvailable == null)
                cb_isAvailable = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_Z(n_IsAvailable));
            return cb_isAvailable;
        }

        static bool n_IsAvailable(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.IsAvailable;
        }

        /// <summary>
        /// A single Java call, so the answer can change straight after it is read.
        /// </summary>
        public virtual unsafe bool IsAvailable
        {
            [Register("isAvailable", "()Z", "GetIsAvailableHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualBooleanMethod("isAvailable.()Z", this, null);
            }
        }

        /// <summary>
        /// Callback cache for isConnecting.
        /// </summary>
        static Delegate cb_isConnecting;

        static Delegate GetIsConnectingHandler()
        {
            if (cb_isConnecting == null)
                cb_isConnecting = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_Z(n_IsConnecting));
            return cb_isConnecting;
        }

        static bool n_IsConnecting(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.IsConnecting;
        }

        /// <summary>
        /// IsConnecting and IsReConnecting are separate Java calls, so reading both in turn can see
        /// the state change between them.
        /// </summary>
        public virtual unsafe bool IsConnecting
        {
            [Register("isConnecting", "()Z", "GetIsConnectingHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualBooleanMethod("isConnecting.()Z", this, null);
            }
        }

        /// <summary>
        /// Callback cache for isReConnecting.
        /// </summary>
        static Delegate cb_isReConnecting;

        static Delegate GetIsReConnectingHandler()
        {
            if (cb_isReConnecting == null)
                cb_isReConnecting = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_Z(n_IsReConnecting));
            return cb_isReConnecting;
        }

        static bool n_IsReConnecting(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.IsReConnecting;
        }

        public virtual unsafe bool IsReConnecting
        {
            [Register("isReConnecting", "()Z", "GetIsReConnectingHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualBooleanMethod("isReConnecting.()Z", this, null);
            }
        }

        /// <summary>
        /// Callback cache for getLERemoteDevice.
        /// </summary>
        static Delegate cb_getLERemoteDevice;

        static Delegate GetGetLERemoteDeviceHandler()
        {
            if (cb_getLERemoteDevice == null)
                cb_getLERemoteDevice = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetLERemoteDevice));
            return cb_getLERemoteDevice;
        }

        static IntPtr n_GetLERemoteDevice(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // A new local reference is made for Java; a null device goes back as a null reference.
            return JNIEnv.ToLocalJniHandle(__this.LERemoteDevice);
        }

        /// <summary>
        /// Read-only and separate from RemoteDevice: it calls a different Java getter, and setting
        /// RemoteDevice does not go through this property.
        /// </summary>
        public virtual unsafe BluetoothDevice LERemoteDevice
        {
            [Register("getLERemoteDevice", "()Landroid/bluetooth/BluetoothDevice;", "GetGetLERemoteDeviceHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getLERemoteDevice.()Landroid/bluetooth/BluetoothDevice;", this, null);
                return Java.Lang.Object.GetObject<BluetoothDevice>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }

        /// <summary>
        /// Callback cache for the getter half of RemoteDevice; the setter half has its own cache
        /// below.
        /// </summary>
        static Delegate cb_getRemoteDevice;

        static Delegate GetGetRemoteDeviceHandler()
        {
            if (cb_getRemoteDevice == null)
                cb_getRemoteDevice = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_L(n_GetRemoteDevice));
            return cb_getRemoteDevice;
        }

        static IntPtr n_GetRemoteDevice(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return JNIEnv.ToLocalJniHandle(__this.RemoteDevice);
        }

        /// <summary>
        /// Separate cache for setRemoteDevice, because Java registers getter and setter as two
        /// methods, each with its own handler.
        /// </summary>
        static Delegate cb_setRemoteDevice_Landroid_bluetooth_BluetoothDevice_;

        static Delegate GetSetRemoteDevice_Landroid_bluetooth_BluetoothDevice_Handler()
        {
            if (cb_setRemoteDevice_Landroid_bluetooth_BluetoothDevice_ == null)
                cb_setRemoteDevice_Landroid_bluetooth_BluetoothDevice_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_SetRemoteDevice_Landroid_bluetooth_BluetoothDevice_));
            return cb_setRemoteDevice_Landroid_bluetooth_BluetoothDevice_;
        }

        static void n_SetRemoteDevice_Landroid_bluetooth_BluetoothDevice_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The device handle is borrowed from Java, hence DoNotTransfer. A null handle yields a
            // null device, which is passed on to the setter unchanged.
            var device = Java.Lang.Object.GetObject<BluetoothDevice>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.RemoteDevice = device;
        }

        /// <summary>
        /// Both accessors go to Java, so a value set here is read back through getRemoteDevice
        /// rather than from a managed field.
        /// </summary>
        public virtual unsafe BluetoothDevice RemoteDevice
        {
            [Register("getRemoteDevice", "()Landroid/bluetooth/BluetoothDevice;", "GetGetRemoteDeviceHandler")]
            get
            {
                var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod("getRemoteDevice.()Landroid/bluetooth/BluetoothDevice;", this, null);
                return Java.Lang.Object.GetObject<BluetoothDevice>(__rm.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setRemoteDevice", "(Landroid/bluetooth/BluetoothDevice;)V", "GetSetRemoteDevice_Landroid_bluetooth_BluetoothDevice_Handler")]
            set
            {
                try
                {
                    // stackalloc keeps the one-slot argument array on the stack, and its size
                    // matches the single parameter in the JNI signature.
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    // A null device is sent to Java as a null reference instead of being rejected
                    // here.
                    __args[0] = new JniArgumentValue(value == null ? IntPtr.Zero : value.Handle);
                    _members.InstanceMethods.InvokeVirtualVoidMethod("setRemoteDevice.(Landroid/bluetooth/BluetoothDevice;)V", this, __args);
                }
                finally
                {
                    // Keeps value reachable until the Java call returns. Without it, the collector
                    // could finalize the wrapper and release the Java reference behind its Handle
                    // while the call is still using it.
                    GC.KeepAlive(value);
                }
            }
        }

        /// <summary>
        /// Callback cache for getRemoteDeviceVersion.
        /// </summary>
        static Delegate cb_getRemoteDeviceVersion;

        static Delegate GetGetRemoteDeviceVersionHandler()
        {
            if (cb_getRemoteDeviceVersion == null)
                cb_getRemoteDeviceVersion = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_I(n_GetRemoteDeviceVersion));
            return cb_getRemoteDeviceVersion;
        }

        static int n_GetRemoteDeviceVersion(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.RemoteDeviceVersion;
        }

        /// <summary>
        /// Returned as the Java int, with no check against the Version constants.
        /// </summary>
        public virtual unsafe int RemoteDeviceVersion
        {
            [Register("getRemoteDeviceVersion", "()I", "GetGetRemoteDeviceVersionHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualInt32Method("getRemoteDeviceVersion.()I", this, null);
            }
        }

        /// <summary>
        /// Callback cache for getWorkingMode.
        /// </summary>
        static Delegate cb_getWorkingMode;

        static Delegate GetGetWorkingModeHandler()
        {
            if (cb_getWorkingMode == null)
                cb_getWorkingMode = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_I(n_GetWorkingMode));
            return cb_getWorkingMode;
        }

        static int n_GetWorkingMode(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.WorkingMode;
        }

        /// <summary>
        /// Returned as the Java int; nothing here checks it against ModeSpp or ModeDogp.
        /// </summary>
        public virtual unsafe int WorkingMode
        {
            [Register("getWorkingMode", "()I", "GetGetWorkingModeHandler")]
            get
            {
                return _members.InstanceMethods.InvokeVirtualInt32Method("getWorkingMode.()I", this, null);
            }
        }

        /// <summary>
        /// Callback cache for addController.
        /// </summary>
        static Delegate cb_addController_Lcom_taldalin_wearable_Controller_;

        static Delegate GetAddController_Lcom_taldalin_wearable_Controller_Handler()
        {
            if (cb_addController_Lcom_taldalin_wearable_Controller_ == null)
                cb_addController_Lcom_taldalin_wearable_Controller_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_AddController_Lcom_taldalin_wearable_Controller_));
            return cb_addController_Lcom_taldalin_wearable_Controller_;
        }

        static void n_AddController_Lcom_taldalin_wearable_Controller_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The controller handle is borrowed from Java, so the wrapper must not release it.
            var controller = Java.Lang.Object.GetObject<Controller>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.AddController(controller);
        }

        /// <summary>
        /// Forwards the controller to Java's addController. A null p0 is passed as a null
        /// reference, so how null or repeat additions are handled is up to the Java method.
        /// </summary>
        [Register("addController", "(Lcom/taldalin/wearable/Controller;)V", "GetAddController_Lcom_taldalin_wearable_Controller_Handler")]
        public virtual unsafe void AddController(Controller p0)
        {
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(p0 == null ? IntPtr.Zero : p0.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("addController.(Lcom/taldalin/wearable/Controller;)V", this, __args);
            }
            finally
            {
                // Holds p0 alive across the call for the same reason as in the RemoteDevice
                // setter.
                GC.KeepAlive(p0);
            }
        }

        /// <summary>
        /// Callback cache for clearSendList.
        /// </summary>
        static Delegate cb_clearSendList_Ljava_lang_String_;

        static Delegate GetClearSendList_Ljava_lang_String_Handler()
        {
            if (cb_clearSendList_Ljava_lang_String_ == null)
                cb_clearSendList_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_ClearSendList_Ljava_lang_String_));
            return cb_clearSendList_Ljava_lang_String_;
        }

        static void n_ClearSendList_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Copies the borrowed Java string into a managed string; a null handle yields null.
            var tag = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.ClearSendList(tag);
        }

        [Register("clearSendList", "(Ljava/lang/String;)V", "GetClearSendList_Ljava_lang_String_Handler")]
        public virtual unsafe void ClearSendList(string p0)
        {
            // Creates a Java string as a local reference before the try, so the finally only
            // deletes a reference that exists. A null p0 gives IntPtr.Zero, which Java sees as
            // null.
            IntPtr native_p0 = JNIEnv.NewString(p0);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_p0);
                _members.InstanceMethods.InvokeVirtualVoidMethod("clearSendList.(Ljava/lang/String;)V", this, __args);
            }
            finally
            {
                // Freed in finally, even when the Java call throws. Local references are limited
                // per thread, so leaking one on every call could overflow the table on a
                // long-lived thread.
                JNIEnv.DeleteLocalRef(native_p0);
            }
        }

        /// <summary>
        /// Callback cache for connect.
        /// </summary>
        static Delegate cb_connect;

        static Delegate GetConnectHandler()
        {
            if (cb_connect == null)
                cb_connect = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_V(n_Connect));
            return cb_connect;
        }

        static void n_Connect(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.Connect();
        }

        /// <summary>
        /// Returns nothing, so any outcome of the request has to be observed another way, such as
        /// through ConnectState or IsConnecting.
        /// </summary>
        [Register("connect", "()V", "GetConnectHandler")]
        public virtual unsafe void Connect()
        {
            // No arguments, so null stands for the argument array.
            _members.InstanceMethods.InvokeVirtualVoidMethod("connect.()V", this, null);
        }

        /// <summary>
        /// Callback cache for destroy.
        /// </summary>
        static Delegate cb_destroy;

        static Delegate GetDestroyHandler()
        {
            if (cb_destroy == null)
                cb_destroy = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_V(n_Destroy));
            return cb_destroy;
        }

        static void n_Destroy(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.Destroy();
        }

        /// <summary>
        /// Only calls the Java destroy method. It does not dispose this managed wrapper or release
        /// its handle, which still happens through Dispose or collection.
        /// </summary>
        [Register("destroy", "()V", "GetDestroyHandler")]
        public virtual unsafe void Destroy()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod("destroy.()V", this, null);
        }

        /// <summary>
        /// Callback cache for disconnect.
        /// </summary>
        static Delegate cb_disconnect;

        static Delegate GetDisconnectHandler()
        {
            if (cb_disconnect == null)
                cb_disconnect = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_V(n_Disconnect));
            return cb_disconnect;
        }

        static void n_Disconnect(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.Disconnect();
        }

        /// <summary>
        /// Like Connect, it returns nothing, and any change shows up only through the state
        /// members.
        /// </summary>
        [Register("disconnect", "()V", "GetDisconnectHandler")]
        public virtual unsafe void Disconnect()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod("disconnect.()V", this, null);
        }

        /// <summary>
        /// Callback cache for the three-argument init. The field name carries the full signature to
        /// keep it apart from the four-argument overload's cache.
        /// </summary>
        static Delegate cb_init_Ljava_lang_Boolean_Landroid_content_Context_Ljava_lang_String_;

        static Delegate GetInit_Ljava_lang_Boolean_Landroid_content_Context_Ljava_lang_String_Handler()
        {
            if (cb_init_Ljava_lang_Boolean_Landroid_content_Context_Ljava_lang_String_ == null)
                cb_init_Ljava_lang_Boolean_Landroid_content_Context_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLLL_Z(n_Init_Ljava_lang_Boolean_Landroid_content_Context_Ljava_lang_String_));
            return cb_init_Ljava_lang_Boolean_Landroid_content_Context_Ljava_lang_String_;
        }

        static bool n_Init_Ljava_lang_Boolean_Landroid_content_Context_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // p0 arrives as a boxed Java Boolean handle, so the flag can be null as well as true
            // or false.
            var flag = Java.Lang.Object.GetObject<Java.Lang.Boolean>(native_p0, JniHandleOwnership.DoNotTransfer);
            var context = Java.Lang.Object.GetObject<Context>(native_p1, JniHandleOwnership.DoNotTransfer);
            var text = JNIEnv.GetString(native_p2, JniHandleOwnership.DoNotTransfer);
            return __this.Init(flag, context, text);
        }

        /// <summary>
        /// All three arguments pass straight to Java, and its boolean result is returned unchanged.
        /// A null Boolean, Context or string is sent as a Java null.
        /// </summary>
        [Register("init", "(Ljava/lang/Boolean;Landroid/content/Context;Ljava/lang/String;)Z", "GetInit_Ljava_lang_Boolean_Landroid_content_Context_Ljava_lang_String_Handler")]
        public virtual unsafe bool Init(Java.Lang.Boolean p0, Context p1, string p2)
        {
            // Only the string needs a new Java object, made before the try so the finally deletes
            // just what was created. The Boolean and Context already have handles.
            IntPtr native_p2 = JNIEnv.NewString(p2);
            try
            {
                // Three slots, one for each object parameter in the JNI signature, filled in the
                // same order.
                JniArgumentValue* __args = stackalloc JniArgumentValue[3];
                __args[0] = new JniArgumentValue(p0 == null ? IntPtr.Zero : p0.Handle);
                __args[1] = new JniArgumentValue(p1 == null ? IntPtr.Zero : p1.Handle);
                __args[2] = new JniArgumentValue(native_p2);
                return _members.InstanceMethods.InvokeVirtualBooleanMethod("init.(Ljava/lang/Boolean;Landroid/content/Context;Ljava/lang/String;)Z", this, __args);
            }
            finally
            {
                // Deletes the string's local reference, then keeps p0 and p1 reachable up to this
                // point so their handles stayed valid for the whole call.
                JNIEnv.DeleteLocalRef(native_p2);
                GC.KeepAlive(p0);
                GC.KeepAlive(p1);
            }
        }

        static Delegate cb_init_Ljava_lang_Boolean_Landroid_content_Context_Ljava_lang_String_I;

        static Delegate GetInit_Ljava_lang_Boolean_Landroid_content_Context_Ljava_lang_String_IHandler()
        {
            if (cb_init_Ljava_lang_Boolean_Landroid_content_Context_Ljava_lang_String_I == null)
                cb_init_Ljava_lang_Boolean_Landroid_content_Context_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPLLLI_Z(n_Init_Ljava_lang_Boolean_Landroid_content_Context_Ljava_lang_String_I));
            return cb_init_Ljava_lang_Boolean_Landroid_content_Context_Ljava_lang_String_I;
        }

        /// <summary>
        /// Same as the three-argument entry point, plus an int that Java passes by value and needs
        /// no conversion.
        /// </summary>
        static bool n_Init_Ljava_lang_Boolean_Landroid_content_Context_Ljava_lang_String_I(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, int p3)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var flag = Java.Lang.Object.GetObject<Java.Lang.Boolean>(native_p0, JniHandleOwnership.DoNotTransfer);
            var context = Java.Lang.Object.GetObject<Context>(native_p1, JniHandleOwnership.DoNotTransfer);
            var text = JNIEnv.GetString(native_p2, JniHandleOwnership.DoNotTransfer);
            return __this.Init(flag, context, text, p3);
        }

        /// <summary>
        /// Same steps as the three-argument Init, with p3 added as a fourth argument. The overloads
        /// call two different Java methods, so which one runs depends only on whether p3 is
        /// supplied.
        /// </summary>
        [Register("init", "(Ljava/lang/Boolean;Landroid/content/Context;Ljava/lang/String;I)Z", "GetInit_Ljava_lang_Boolean_Landroid_content_Context_Ljava_lang_String_IHandler")]
        public virtual unsafe bool Init(Java.Lang.Boolean p0, Context p1, string p2, int p3)
        {
            IntPtr native_p2 = JNIEnv.NewString(p2);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[4];
                __args[0] = new JniArgumentValue(p0 == null ? IntPtr.Zero : p0.Handle);
                __args[1] = new JniArgumentValue(p1 == null ? IntPtr.Zero : p1.Handle);
                __args[2] = new JniArgumentValue(native_p2);
                // The int is stored directly in the argument slot; unlike p2, it needs no
                // reference to be created or deleted.
                __args[3] = new JniArgumentValue(p3);
                return _members.InstanceMethods.InvokeVirtualBooleanMethod("init.(Ljava/lang/Boolean;Landroid/content/Context;Ljava/lang/String;I)Z", this, __args);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(native_p2);
                GC.KeepAlive(p0);
                GC.KeepAlive(p1);
            }
        }

        /// <summary>
        /// Callback cache for registerWearableListener.
        /// </summary>
        static Delegate cb_registerWearableListener_Lcom_taldalin_wearable_WearableListener_;

        static Delegate GetRegisterWearableListener_Lcom_taldalin_wearable_WearableListener_Handler()
        {
            if (cb_registerWearableListener_Lcom_taldalin_wearable_WearableListener_ == null)
                cb_registerWearableListener_Lcom_taldalin_wearable_WearableListener_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_RegisterWearableListener_Lcom_taldalin_wearable_WearableListener_));
            return cb_registerWearableListener_Lcom_taldalin_wearable_WearableListener_;
        }

        static void n_RegisterWearableListener_Lcom_taldalin_wearable_WearableListener_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Resolves the Java listener to the managed interface type; the handle is borrowed, so
            // DoNotTransfer.
            var listener = Java.Lang.Object.GetObject<IWearableListener>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.RegisterWearableListener(listener);
        }

        [Register("registerWearableListener", "(Lcom/taldalin/wearable/WearableListener;)V", "GetRegisterWearableListener_Lcom_taldalin_wearable_WearableListener_Handler")]
        public virtual unsafe void RegisterWearableListener(IWearableListener p0)
        {
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // The listener is cast to Java.Lang.Object to reach its Handle, which the
                // interface does not expose. An implementation not derived from Java.Lang.Object
                // would throw InvalidCastException here.
                __args[0] = new JniArgumentValue(p0 == null ? IntPtr.Zero : ((Java.Lang.Object)p0).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("registerWearableListener.(Lcom/taldalin/wearable/WearableListener;)V", this, __args);
            }
            finally
            {
                // Keeps the listener wrapper alive through the call. Java may keep its own
                // reference afterwards, but that does not depend on this line.
                GC.KeepAlive(p0);
            }
        }

        /// <summary>
        /// Callback cache for removeController.
        /// </summary>
        static Delegate cb_removeController_Lcom_taldalin_wearable_Controller_;

        static Delegate GetRemoveController_Lcom_taldalin_wearable_Controller_Handler()
        {
            if (cb_removeController_Lcom_taldalin_wearable_Controller_ == null)
                cb_removeController_Lcom_taldalin_wearable_Controller_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_RemoveController_Lcom_taldalin_wearable_Controller_));
            return cb_removeController_Lcom_taldalin_wearable_Controller_;
        }

        static void n_RemoveController_Lcom_taldalin_wearable_Controller_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var controller = Java.Lang.Object.GetObject<Controller>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.RemoveController(controller);
        }

        /// <summary>
        /// Follows the same steps as AddController, including sending null as a Java null
        /// reference.
        /// </summary>
        [Register("removeController", "(Lcom/taldalin/wearable/Controller;)V", "GetRemoveController_Lcom_taldalin_wearable_Controller_Handler")]
        public virtual unsafe void RemoveController(Controller p0)
        {
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(p0 == null ? IntPtr.Zero : p0.Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("removeController.(Lcom/taldalin/wearable/Controller;)V", this, __args);
            }
            finally
            {
                GC.KeepAlive(p0);
            }
        }

        /// <summary>
        /// Callback cache for requestConnectionPriority; the delegate takes an int and returns a
        /// bool.
        /// </summary>
        static Delegate cb_requestConnectionPriority_I;

        static Delegate GetRequestConnectionPriority_IHandler()
        {
            if (cb_requestConnectionPriority_I == null)
                cb_requestConnectionPriority_I = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPI_Z(n_RequestConnectionPriority_I));
            return cb_requestConnectionPriority_I;
        }

        static bool n_RequestConnectionPriority_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.RequestConnectionPriority(p0);
        }

        /// <summary>
        /// p0 is passed to Java untranslated, and the boolean Java returns is handed back as is.
        /// </summary>
        [Register("requestConnectionPriority", "(I)Z", "GetRequestConnectionPriority_IHandler")]
        public virtual unsafe bool RequestConnectionPriority(int p0)
        {
            // No try or finally here, because an int creates no references to release and there is
            // no wrapper to keep alive.
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            return _members.InstanceMethods.InvokeVirtualBooleanMethod("requestConnectionPriority.(I)Z", this, __args);
        }

        /// <summary>
        /// Callback cache for scanDevice.
        /// </summary>
        static Delegate cb_scanDevice_Z;

        static Delegate GetScanDevice_ZHandler()
        {
            if (cb_scanDevice_Z == null)
                cb_scanDevice_Z = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPZ_V(n_ScanDevice_Z));
            return cb_scanDevice_Z;
        }

        static void n_ScanDevice_Z(IntPtr jnienv, IntPtr native__this, bool p0)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.ScanDevice(p0);
        }

        /// <summary>
        /// The bool goes to Java as a JNI boolean. As with RequestConnectionPriority, no cleanup is
        /// needed.
        /// </summary>
        [Register("scanDevice", "(Z)V", "GetScanDevice_ZHandler")]
        public virtual unsafe void ScanDevice(bool p0)
        {
            JniArgumentValue* __args = stackalloc JniArgumentValue[1];
            __args[0] = new JniArgumentValue(p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod("scanDevice.(Z)V", this, __args);
        }

        /// <summary>
        /// Callback cache for switchMode.
        /// </summary>
        static Delegate cb_switchMode;

        static Delegate GetSwitchModeHandler()
        {
            if (cb_switchMode == null)
                cb_switchMode = JNINativeWrapper.CreateDelegate(new _JniMarshal_PP_V(n_SwitchMode));
            return cb_switchMode;
        }

        static void n_SwitchMode(IntPtr jnienv, IntPtr native__this)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SwitchMode();
        }

        /// <summary>
        /// Takes no argument, so the mode it moves to is decided on the Java side; read WorkingMode
        /// afterwards to see the result.
        /// </summary>
        [Register("switchMode", "()V", "GetSwitchModeHandler")]
        public virtual unsafe void SwitchMode()
        {
            _members.InstanceMethods.InvokeVirtualVoidMethod("switchMode.()V", this, null);
        }

        /// <summary>
        /// Callback cache for unregisterWearableListener.
        /// </summary>
        static Delegate cb_unregisterWearableListener_Lcom_taldalin_wearable_WearableListener_;

        static Delegate GetUnregisterWearableListener_Lcom_taldalin_wearable_WearableListener_Handler()
        {
            if (cb_unregisterWearableListener_Lcom_taldalin_wearable_WearableListener_ == null)
                cb_unregisterWearableListener_Lcom_taldalin_wearable_WearableListener_ = JNINativeWrapper.CreateDelegate(new _JniMarshal_PPL_V(n_UnregisterWearableListener_Lcom_taldalin_wearable_WearableListener_));
            return cb_unregisterWearableListener_Lcom_taldalin_wearable_WearableListener_;
        }

        static void n_UnregisterWearableListener_Lcom_taldalin_wearable_WearableListener_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            var __this = Java.Lang.Object.GetObject<WearableManager>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            var listener = Java.Lang.Object.GetObject<IWearableListener>(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.UnregisterWearableListener(listener);
        }

        /// <summary>
        /// Mirrors RegisterWearableListener: the same cast, null handling and KeepAlive.
        /// </summary>
        [Register("unregisterWearableListener", "(Lcom/taldalin/wearable/WearableListener;)V", "GetUnregisterWearableListener_Lcom_taldalin_wearable_WearableListener_Handler")]
        public virtual unsafe void UnregisterWearableListener(IWearableListener p0)
        {
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                // This cast has the same requirement as in RegisterWearableListener: the listener
                // must derive from Java.Lang.Object or the cast throws.
                __args[0] = new JniArgumentValue(p0 == null ? IntPtr.Zero : ((Java.Lang.Object)p0).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod("unregisterWearableListener.(Lcom/taldalin/wearable/WearableListener;)V", this, __args);
            }
            finally
            {
                GC.KeepAlive(p0);
            }
        }
    }
}
