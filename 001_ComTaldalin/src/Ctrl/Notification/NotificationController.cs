/*
 * Exposes a Java notification controller to managed code as a peer class. Outgoing calls marshal
 * their arguments into JNI values and invoke the Java method by its "name.signature" key through
 * the shared static _members table. Calls from Java into overridden methods come back through
 * cached delegates and the static n_ methods, which rebuild managed values and dispatch to the
 * virtual members. Instances come only from GetInstance or from Java, and the static Listener
 * property reads or replaces one listener held on the Java class. Strings, char sequences and
 * arrays become JNI local references that are deleted in finally blocks, and GC.KeepAlive keeps
 * managed wrappers reachable until each Java call returns.
 */
using System;
using Android.Runtime;
using Com.Taldalin.Wearable;
using Java.Interop;
using Java.Lang;
using Android.Content;

namespace Com.Taldalin.Ctrl.Notification
{
    /// <summary>
    /// The Register attribute binds this type to the named Java class; DoNotGenerateAcw=true means
    /// no Android callable wrapper is emitted for it, so the Java class must already exist in the
    /// app.
    /// </summary>
    [global::Android.Runtime.Register ("com/taldalin/ctrl/notification/NotificationController", DoNotGenerateAcw=true)]
    public partial class NotificationController : global::Com.Taldalin.Wearable.Controller {
        /// <summary>
        /// All static and instance invocations resolve through this one per-type cache of the Java
        /// class and its method IDs, so every "name.signature" key string below must match the Java
        /// declaration exactly, or the lookup fails at run time.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers ("com/taldalin/ctrl/notification/NotificationController", typeof (NotificationController));

        /// <summary>
        /// Raw JNI handle of the Java class, taken from the same _members cache so it always names
        /// the class that the method keys are resolved against.
        /// </summary>
        internal static IntPtr class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Returning the shared table makes base-class invocation logic resolve against this Java
        /// class rather than against the Controller base.
        /// </summary>
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType let the Android runtime tell whether an object is
        /// exactly this binding type or a managed subclass of it, which decides how virtual
        /// invocations are dispatched.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// The runtime uses this constructor to wrap an existing Java object; transfer states
        /// whether the wrapper takes over the incoming reference. There is no public constructor.
        /// </summary>
        protected NotificationController (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

        /// <summary>
        /// Each delegate is created on first request by its Get...Handler method and then reused,
        /// so each override path builds only one marshalling delegate.
        /// </summary>
        static Delegate cb_sendActionOperateResult_IZ;
        static Delegate cb_sendCallMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_I;
        static Delegate cb_sendDelNotfications_I;
        static Delegate cb_sendLowBatteryMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
        static Delegate cb_sendNotfications_Lcom_taldalin_ctrl_notification_NotificationData_;
        static Delegate cb_sendNotfications_Ljava_lang_String_Ljava_lang_CharSequence_Ljava_lang_CharSequence_JarrayLjava_lang_String_;
        static Delegate cb_sendReadMissedCallData;
        static Delegate cb_sendSmsMessage_Ljava_lang_String_Ljava_lang_String_;
        /// <summary>
        /// Static on the Java side, so one listener serves the whole class rather than each
        /// controller instance.
        /// </summary>
        public static unsafe global::Com.Taldalin.Ctrl.Notification.INotificationEventListener Listener {
            [Register ("getListener", "()Lcom/taldalin/ctrl/notification/NotificationEventListener;", "")]
            get {
                // A null argument array is passed because getListener takes no parameters.
                JniObjectReference __ret = _members.StaticMethods.InvokeObjectMethod ("getListener.()Lcom/taldalin/ctrl/notification/NotificationEventListener;", null);
                // TransferLocalRef hands the returned local reference to the wrapper, so the
                // reference is neither leaked nor freed twice.
                return global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.INotificationEventListener> (__ret.Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register ("setListener", "(Lcom/taldalin/ctrl/notification/NotificationEventListener;)V", "")]
            set {
                try {
                    JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                    // Null becomes IntPtr.Zero, which passes a Java null to setListener. A
                    // non-null value must be a Java.Lang.Object subclass, or the cast throws
                    // InvalidCastException before any Java call is made.
                    __args [0] = new JniArgumentValue (value == null ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
                    _members.StaticMethods.InvokeVoidMethod ("setListener.(Lcom/taldalin/ctrl/notification/NotificationEventListener;)V", __args);
                } finally {
                    // Keeps the listener wrapper alive until setListener returns, so its handle
                    // cannot be collected while Java is still reading it.
                    GC.KeepAlive (value);
                }
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationController']/method[@name='genMessageId' and count(parameter)=0]"
        [Register ("genMessageId", "()I", "")]
        public static unsafe int GenMessageId ()
        {
            // The Java int is returned unchanged; no managed state is kept between calls.
            int __ret = _members.StaticMethods.InvokeInt32Method ("genMessageId.()I", null);
            return __ret;
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationController']/method[@name='getInstance' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
        [Register ("getInstance", "(Landroid/content/Context;)Lcom/taldalin/ctrl/notification/NotificationController;", "")]
        public static unsafe global::Com.Taldalin.Ctrl.Notification.NotificationController GetInstance (global::Android.Content.Context p0)
        {
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // A null context is passed to Java as a null reference; whatever getInstance does
                // with it is decided on the Java side.
                __args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                JniObjectReference __ret = _members.StaticMethods.InvokeObjectMethod ("getInstance.(Landroid/content/Context;)Lcom/taldalin/ctrl/notification/NotificationController;", __args);
                // GetObject takes ownership of the local reference and may hand back an existing
                // managed wrapper for the same Java object.
                return global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.NotificationController> (__ret.Handle, JniHandleOwnership.TransferLocalRef);
            } finally {
                GC.KeepAlive (p0);
            }
        }

        /// <summary>
        /// The third Register argument names this method, and the runtime calls it when a managed
        /// subclass overrides SendActionOperateResult, so Java calls are routed to that override.
        /// </summary>
        private static Delegate GetSendActionOperateResult_IZHandler ()
        {
            if (cb_sendActionOperateResult_IZ == null)
                cb_sendActionOperateResult_IZ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPIZ_V) n_SendActionOperateResult_IZ);
            return cb_sendActionOperateResult_IZ;
        }

        /// <summary>
        /// Entry point for calls from Java. DoNotTransfer is used because the incoming references
        /// belong to the caller's JNI frame and must not be released here.
        /// </summary>
        private static void n_SendActionOperateResult_IZ (IntPtr jnienv, IntPtr native__this, int p0, bool p1)
        {
            global::Com.Taldalin.Ctrl.Notification.NotificationController __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.NotificationController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Dispatches virtually, so a managed override runs instead of the Java implementation.
            __this.SendActionOperateResult (p0, p1);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationController']/method[@name='sendActionOperateResult' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='boolean']]"
        [Register ("sendActionOperateResult", "(IZ)V", "GetSendActionOperateResult_IZHandler")]
        public virtual unsafe void SendActionOperateResult (int p0, bool p1)
        {
            const string __id = "sendActionOperateResult.(IZ)V";
            // Stack space for the two JNI arguments; it lives only for this call, so nothing is
            // allocated on the managed heap.
            JniArgumentValue* __args = stackalloc JniArgumentValue [2];
            __args [0] = new JniArgumentValue (p0);
            __args [1] = new JniArgumentValue (p1);
            // InvokeVirtualVoidMethod uses the threshold members to choose between a virtual call
            // and a non-virtual call on this class.
            _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
        }

        private static Delegate GetSendCallMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_IHandler ()
        {
            if (cb_sendCallMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_I == null)
                cb_sendCallMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLLI_V) n_SendCallMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_I);
            return cb_sendCallMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_I;
        }

        /// <summary>
        /// Each incoming jstring is copied into a managed string before dispatch, and a null
        /// jstring yields null.
        /// </summary>
        private static void n_SendCallMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, int p3)
        {
            global::Com.Taldalin.Ctrl.Notification.NotificationController __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.NotificationController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
            __this.SendCallMessage (p0, p1, p2, p3);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationController']/method[@name='sendCallMessage' and count(parameter)=4 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='int']]"
        [Register ("sendCallMessage", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;I)V", "GetSendCallMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_IHandler")]
        public virtual unsafe void SendCallMessage (string p0, string p1, string p2, int p3)
        {
            // Every string becomes a JNI local reference, and all of them are deleted in the
            // finally block whether or not the Java call throws.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            IntPtr native_p2 = JNIEnv.NewString (p2);
            const string __id = "sendCallMessage.(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;I)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [4];
                __args [0] = new JniArgumentValue (native_p0);
                __args [1] = new JniArgumentValue (native_p1);
                __args [2] = new JniArgumentValue (native_p2);
                __args [3] = new JniArgumentValue (p3);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                // Deleting at once keeps local references from piling up when this is called many
                // times from one native frame.
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p1);
                JNIEnv.DeleteLocalRef (native_p2);
            }
        }

        private static Delegate GetSendDelNotfications_IHandler ()
        {
            if (cb_sendDelNotfications_I == null)
                cb_sendDelNotfications_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_SendDelNotfications_I);
            return cb_sendDelNotfications_I;
        }

        /// <summary>
        /// Java-to-managed path for SendDelNotfications; the int arrives already unboxed.
        /// </summary>
        private static void n_SendDelNotfications_I (IntPtr jnienv, IntPtr native__this, int p0)
        {
            global::Com.Taldalin.Ctrl.Notification.NotificationController __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.NotificationController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SendDelNotfications (p0);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationController']/method[@name='sendDelNotfications' and count(parameter)=1 and parameter[1][@type='int']]"
        [Register ("sendDelNotfications", "(I)V", "GetSendDelNotfications_IHandler")]
        public virtual unsafe void SendDelNotfications (int p0)
        {
            // The int goes straight into one JNI argument slot with no conversion.
            const string __id = "sendDelNotfications.(I)V";
            JniArgumentValue* __args = stackalloc JniArgumentValue [1];
            __args [0] = new JniArgumentValue (p0);
            _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
        }

        private static Delegate GetSendLowBatteryMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
        {
            if (cb_sendLowBatteryMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
                cb_sendLowBatteryMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLLL_V) n_SendLowBatteryMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
            return cb_sendLowBatteryMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
        }

        /// <summary>
        /// Same pattern as the call path, with four strings copied to managed form before the
        /// virtual dispatch.
        /// </summary>
        private static void n_SendLowBatteryMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3)
        {
            global::Com.Taldalin.Ctrl.Notification.NotificationController __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.NotificationController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
            string p3 = JNIEnv.GetString (native_p3, JniHandleOwnership.DoNotTransfer);
            __this.SendLowBatteryMessage (p0, p1, p2, p3);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationController']/method[@name='sendLowBatteryMessage' and count(parameter)=4 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='java.lang.String']]"
        [Register ("sendLowBatteryMessage", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "GetSendLowBatteryMessage_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler")]
        public virtual unsafe void SendLowBatteryMessage (string p0, string p1, string p2, string p3)
        {
            // Four local references are made here and released in the same order in the finally
            // block.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            IntPtr native_p2 = JNIEnv.NewString (p2);
            IntPtr native_p3 = JNIEnv.NewString (p3);
            const string __id = "sendLowBatteryMessage.(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [4];
                __args [0] = new JniArgumentValue (native_p0);
                __args [1] = new JniArgumentValue (native_p1);
                __args [2] = new JniArgumentValue (native_p2);
                __args [3] = new JniArgumentValue (native_p3);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p1);
                JNIEnv.DeleteLocalRef (native_p2);
                JNIEnv.DeleteLocalRef (native_p3);
            }
        }

        private static Delegate GetSendNotfications_Lcom_taldalin_ctrl_notification_NotificationData_Handler ()
        {
            if (cb_sendNotfications_Lcom_taldalin_ctrl_notification_NotificationData_ == null)
                cb_sendNotfications_Lcom_taldalin_ctrl_notification_NotificationData_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_SendNotfications_Lcom_taldalin_ctrl_notification_NotificationData_);
            return cb_sendNotfications_Lcom_taldalin_ctrl_notification_NotificationData_;
        }

        /// <summary>
        /// The NotificationData argument is wrapped, or an existing wrapper is reused, without
        /// taking ownership of the caller's reference.
        /// </summary>
        private static void n_SendNotfications_Lcom_taldalin_ctrl_notification_NotificationData_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Taldalin.Ctrl.Notification.NotificationController __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.NotificationController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Com.Taldalin.Ctrl.Notification.NotificationData p0 = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.NotificationData> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.SendNotfications (p0);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationController']/method[@name='sendNotfications' and count(parameter)=1 and parameter[1][@type='com.taldalin.ctrl.notification.NotificationData']]"
        [Register ("sendNotfications", "(Lcom/taldalin/ctrl/notification/NotificationData;)V", "GetSendNotfications_Lcom_taldalin_ctrl_notification_NotificationData_Handler")]
        public virtual unsafe void SendNotfications (global::Com.Taldalin.Ctrl.Notification.NotificationData p0)
        {
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [1];
                // A null argument is sent to Java as a null reference.
                __args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
                _members.InstanceMethods.InvokeVirtualVoidMethod ("sendNotfications.(Lcom/taldalin/ctrl/notification/NotificationData;)V", this, __args);
            } finally {
                // Keeps the NotificationData wrapper reachable until the Java call returns, so its
                // handle stays valid.
                GC.KeepAlive (p0);
            }
        }

        private static Delegate GetSendNotfications_Ljava_lang_String_Ljava_lang_CharSequence_Ljava_lang_CharSequence_JarrayLjava_lang_String_Handler ()
        {
            if (cb_sendNotfications_Ljava_lang_String_Ljava_lang_CharSequence_Ljava_lang_CharSequence_JarrayLjava_lang_String_ == null)
                cb_sendNotfications_Ljava_lang_String_Ljava_lang_CharSequence_Ljava_lang_CharSequence_JarrayLjava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLLLJL_V) n_SendNotfications_Ljava_lang_String_Ljava_lang_CharSequence_Ljava_lang_CharSequence_JarrayLjava_lang_String_);
            return cb_sendNotfications_Ljava_lang_String_Ljava_lang_CharSequence_Ljava_lang_CharSequence_JarrayLjava_lang_String_;
        }

        /// <summary>
        /// The J in the signature is a Java long, matching the C# long p3; the final array arrives
        /// as a reference.
        /// </summary>
        private static void n_SendNotfications_Ljava_lang_String_Ljava_lang_CharSequence_Ljava_lang_CharSequence_JarrayLjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, long p3, IntPtr native_p4)
        {
            global::Com.Taldalin.Ctrl.Notification.NotificationController __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.NotificationController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            // CharSequence arguments are wrapped as ICharSequence objects, not turned into
            // strings, so the override receives Java objects.
            global::Java.Lang.ICharSequence p1 = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (native_p1, JniHandleOwnership.DoNotTransfer);
            global::Java.Lang.ICharSequence p2 = global::Java.Lang.Object.GetObject<global::Java.Lang.ICharSequence> (native_p2, JniHandleOwnership.DoNotTransfer);
            // GetArray copies the Java String[] into a new managed array; a null Java array yields
            // null.
            string[] p4 = (string[]) JNIEnv.GetArray (native_p4, JniHandleOwnership.DoNotTransfer, typeof (string));
            __this.SendNotfications (p0, p1, p2, p3, p4);
            // Copying back after the override writes any element changes made in managed code into
            // the Java array the caller passed. For example, if the override sets p4[0], the Java
            // caller sees the new value at index 0.
            if (p4 != null)
                JNIEnv.CopyArray (p4, native_p4);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationController']/method[@name='sendNotfications' and count(parameter)=5 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.CharSequence'] and parameter[3][@type='java.lang.CharSequence'] and parameter[4][@type='long'] and parameter[5][@type='java.lang.String[]']]"
        [Register ("sendNotfications", "(Ljava/lang/String;Ljava/lang/CharSequence;Ljava/lang/CharSequence;J[Ljava/lang/String;)V", "GetSendNotfications_Ljava_lang_String_Ljava_lang_CharSequence_Ljava_lang_CharSequence_JarrayLjava_lang_String_Handler")]
        public virtual unsafe void SendNotfications (string p0, global::Java.Lang.ICharSequence p1, global::Java.Lang.ICharSequence p2, long p3, string[] p4)
        {
            IntPtr native_p0 = JNIEnv.NewString (p0);
            // Each char sequence becomes a local reference for the call and is deleted in the
            // finally block.
            IntPtr native_p1 = global::Android.Runtime.CharSequence.ToLocalJniHandle (p1);
            IntPtr native_p2 = global::Android.Runtime.CharSequence.ToLocalJniHandle (p2);
            // NewArray copies the managed strings into a new Java String[], which is a separate
            // array from p4.
            IntPtr native_p4 = JNIEnv.NewArray (p4);
            const string __id = "sendNotfications.(Ljava/lang/String;Ljava/lang/CharSequence;Ljava/lang/CharSequence;J[Ljava/lang/String;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [5];
                __args [0] = new JniArgumentValue (native_p0);
                __args [1] = new JniArgumentValue (native_p1);
                __args [2] = new JniArgumentValue (native_p2);
                __args [3] = new JniArgumentValue (p3);
                __args [4] = new JniArgumentValue (native_p4);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p1);
                JNIEnv.DeleteLocalRef (native_p2);
                // CopyArray writes back element changes the Java method made, so p4 shows them
                // after return. A null p4 made no Java array, so there is nothing to copy or
                // delete.
                if (p4 != null) {
                    JNIEnv.CopyArray (native_p4, p4);
                    JNIEnv.DeleteLocalRef (native_p4);
                }
                // The wrappers must outlive the JNI call, because their handles were passed as
                // arguments.
                GC.KeepAlive (p1);
                GC.KeepAlive (p2);
                GC.KeepAlive (p4);
            }
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationController']/method[@name='sendNotfications' and count(parameter)=5 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.CharSequence'] and parameter[3][@type='java.lang.CharSequence'] and parameter[4][@type='long'] and parameter[5][@type='java.lang.String[]']]"
        public void SendNotfications (string p0, string p1, string p2, long p3, string[] p4)
        {
            // Wraps plain strings as Java.Lang.String so they fit the ICharSequence overload; null
            // stays null.
            Java.Lang.String jls_p1 = p1 == null ? null : new Java.Lang.String (p1);
            Java.Lang.String jls_p2 = p2 == null ? null : new Java.Lang.String (p2);
            // This overload is not virtual and forwards to the virtual one, so overriding that
            // overload changes the behaviour of both.
            SendNotfications (p0, jls_p1, jls_p2, p3, p4);
            // Disposing releases the temporary Java strings right away instead of waiting for
            // garbage collection.
            jls_p1?.Dispose ();
            jls_p2?.Dispose ();
        }

        private static Delegate GetSendReadMissedCallDataHandler ()
        {
            if (cb_sendReadMissedCallData == null)
                cb_sendReadMissedCallData = JNINativeWrapper.CreateDelegate ((_JniMarshal_PP_V) n_SendReadMissedCallData);
            return cb_sendReadMissedCallData;
        }

        /// <summary>
        /// Takes no arguments beyond the environment and the target, so only the target object is
        /// rebuilt before the virtual call.
        /// </summary>
        private static void n_SendReadMissedCallData (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Taldalin.Ctrl.Notification.NotificationController __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.NotificationController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SendReadMissedCallData ();
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationController']/method[@name='sendReadMissedCallData' and count(parameter)=0]"
        [Register ("sendReadMissedCallData", "()V", "GetSendReadMissedCallDataHandler")]
        public virtual unsafe void SendReadMissedCallData ()
        {
            const string __id = "sendReadMissedCallData.()V";
            // Null is passed for the arguments because the Java method has none.
            _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, null);
        }

        private static Delegate GetSendSmsMessage_Ljava_lang_String_Ljava_lang_String_Handler ()
        {
            if (cb_sendSmsMessage_Ljava_lang_String_Ljava_lang_String_ == null)
                cb_sendSmsMessage_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPLL_V) n_SendSmsMessage_Ljava_lang_String_Ljava_lang_String_);
            return cb_sendSmsMessage_Ljava_lang_String_Ljava_lang_String_;
        }

        /// <summary>
        /// Both jstrings are copied to managed strings before SendSmsMessage is dispatched.
        /// </summary>
        private static void n_SendSmsMessage_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Taldalin.Ctrl.Notification.NotificationController __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Notification.NotificationController> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            __this.SendSmsMessage (p0, p1);
        }

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationController']/method[@name='sendSmsMessage' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
        [Register ("sendSmsMessage", "(Ljava/lang/String;Ljava/lang/String;)V", "GetSendSmsMessage_Ljava_lang_String_Ljava_lang_String_Handler")]
        public virtual unsafe void SendSmsMessage (string p0, string p1)
        {
            // Both local references are made before the try block and are always released after
            // the Java call.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            const string __id = "sendSmsMessage.(Ljava/lang/String;Ljava/lang/String;)V";
            try {
                JniArgumentValue* __args = stackalloc JniArgumentValue [2];
                __args [0] = new JniArgumentValue (native_p0);
                __args [1] = new JniArgumentValue (native_p1);
                _members.InstanceMethods.InvokeVirtualVoidMethod (__id, this, __args);
            } finally {
                JNIEnv.DeleteLocalRef (native_p0);
                JNIEnv.DeleteLocalRef (native_p1);
            }
        }

        /// <summary>
        /// Builds an INotificationEventListenerImplementor and passes this controller to its
        /// constructor.
        /// </summary>
        private INotificationEventListenerImplementor __CreateINotificationEventListenerImplementor ()
        {
            return new INotificationEventListenerImplementor (this);
        }

    }
}
