/*
 * Wraps a Java notification record so .NET code can read and write its fields through JNI, and
 * lets Java calls reach .NET subclasses that override its members. Each property accessor or
 * method calls the matching Java virtual method through the shared _members table. Along the way
 * it converts strings, string arrays and lists to and from JNI handles and frees any local
 * reference it creates. In the other direction, each Register attribute names a handler factory
 * that builds one cached delegate. That delegate's static n_ method finds the managed object for
 * the Java this pointer and forwards to the virtual .NET member, so an override runs whether the
 * call starts in Java or in .NET. Every member depends on the static _members instance declared at
 * the end.
 */
using System;
using Android.Runtime;
using Java.Interop;
using System.Collections.Generic;
using Object = Java.Lang.Object;
using Java.IO;


namespace Com.Taldalin.Ctrl.Notification
{
    [Register("com/taldalin/ctrl/notification/NotificationData", DoNotGenerateAcw = true)]
    public partial class NotificationData : Object, ISerializable
    {
        /// <summary>
        /// The new modifier hides the inherited class_ref, so code using this type gets the JNI
        /// class handle for this Java class, resolved from the same _members table every other
        /// member uses.
        /// </summary>
        internal static new IntPtr class_ref
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Returning the shared table makes the base Object operations resolve method and field
        /// lookups against this Java class rather than java.lang.Object.
        /// </summary>
        public override JniPeerMembers JniPeerMembers
        {
            get
            {
                return _members;
            }
        }

        /// <summary>
        /// ThresholdClass and ThresholdType together mark this binding's place in the hierarchy, so
        /// the binding runtime can tell a direct instance from a .NET subclass when it dispatches
        /// calls.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get
            {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }

        /// <summary>
        /// Reports the managed type that _members was built for, which is NotificationData itself,
        /// not the runtime type of a subclass.
        /// </summary>
        protected override global::System.Type ThresholdType
        {
            get
            {
                return _members.ManagedPeerType;
            }
        }

        /// <summary>
        /// Used when the runtime wraps a Java object that already exists. The transfer value
        /// decides whether this wrapper takes over the incoming reference; with TransferLocalRef,
        /// for example, the local reference is released once the wrapper holds its own.
        /// </summary>
        protected NotificationData(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Creates a new Java object with the no-argument constructor and binds it to this managed
        /// instance.
        /// </summary>
        [Register(".ctor", "()V", "")]
        public unsafe NotificationData() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A nonzero Handle means a Java object is already bound to this instance, so returning
            // here avoids allocating a second Java object for the same .NET object.
            if (Handle != IntPtr.Zero)
                return;

            // Passing the runtime type lets a .NET subclass get an instance of its own Java class
            // instead of the base one. TransferLocalRef hands the returned local reference to
            // SetHandle to manage.
            SetHandle(_members.InstanceMethods.StartCreateInstance("()V", ((object)this).GetType(), null).Handle, JniHandleOwnership.TransferLocalRef);
            // Runs only after SetHandle, so the handle is already bound when the Java constructor
            // runs; this completes the two-step creation begun by StartCreateInstance.
            _members.InstanceMethods.FinishCreateInstance("()V", this, null);
        }

        /// <summary>
        /// Stays null until Java first asks for the getActionsList handler; after that it holds the
        /// one delegate reused for every call.
        /// </summary>
        private static Delegate cb_getActionsList;
#pragma warning disable 0169
        /// <summary>
        /// The getter's Register attribute names this factory. It builds the delegate only on the
        /// first call and returns the cached one afterwards, so Java always gets the same callback
        /// object.
        /// </summary>
        private static Delegate GetGetActionsListHandler()
        {
            if (cb_getActionsList == null)
                cb_getActionsList = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetActionsList);
            return cb_getActionsList;
        }

        /// <summary>
        /// Runs when Java calls getActionsList on an object whose managed type overrides
        /// ActionsList. DoNotTransfer is used because the this reference belongs to the Java
        /// caller. The result goes back as a new local reference to a Java list built from the
        /// managed list.
        /// </summary>
        private static IntPtr n_GetActionsList(IntPtr jnienv, IntPtr native__this)
        {
            NotificationData __this = GetObject<NotificationData>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return global::Android.Runtime.JavaList<NotificationActions>.ToLocalJniHandle(__this.ActionsList);
        }
#pragma warning restore 0169

        private static Delegate cb_setActionsList_Ljava_util_ArrayList_;
#pragma warning disable 0169
        private static Delegate GetSetActionsList_Ljava_util_ArrayList_Handler()
        {
            if (cb_setActionsList_Ljava_util_ArrayList_ == null)
                cb_setActionsList_Ljava_util_ArrayList_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_SetActionsList_Ljava_util_ArrayList_);
            return cb_setActionsList_Ljava_util_ArrayList_;
        }

        /// <summary>
        /// Receives Java's setActionsList call. It wraps the incoming ArrayList as an IList without
        /// taking ownership of the caller's reference, then assigns it through the virtual setter
        /// so any override sees it.
        /// </summary>
        private static void n_SetActionsList_Ljava_util_ArrayList_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            NotificationData __this = GetObject<NotificationData>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::System.Collections.Generic.IList<NotificationActions> p0 = global::Android.Runtime.JavaList<NotificationActions>.FromJniHandle(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.ActionsList = p0;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationData']/method[@name='getActionsList' and count(parameter)=0]"
        public virtual unsafe global::System.Collections.Generic.IList<NotificationActions> ActionsList
        {
            // The third Register argument names the handler factory above, which links this getter
            // to its Java-to-.NET callback.
            [Register("getActionsList", "()Ljava/util/ArrayList;", "GetGetActionsListHandler")]
            get
            {
                // InvokeVirtualObjectMethod returns a local reference. TransferLocalRef gives it
                // to the list wrapper, so nothing here deletes it by hand.
                return global::Android.Runtime.JavaList<NotificationActions>.FromJniHandle(_members.InstanceMethods.InvokeVirtualObjectMethod("getActionsList.()Ljava/util/ArrayList;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setActionsList", "(Ljava/util/ArrayList;)V", "GetSetActionsList_Ljava_util_ArrayList_Handler")]
            set
            {
                // Converts the managed list into a Java list local reference. This happens before
                // the try block, so the finally block always has a handle to release.
                IntPtr native_value = global::Android.Runtime.JavaList<NotificationActions>.ToLocalJniHandle(value);
                try
                {
                    // A single argument slot on the stack avoids a heap allocation per call; this
                    // is why the property is marked unsafe.
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(native_value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod("setActionsList.(Ljava/util/ArrayList;)V", this, __args);
                }
                finally
                {
                    // The local reference is deleted even if the Java call throws, so repeated
                    // sets do not fill the JNI local reference table.
                    JNIEnv.DeleteLocalRef(native_value);
                    // Keeps value reachable until the Java call returns, so the managed list the
                    // handle came from is not collected while the call is still running.
                    global::System.GC.KeepAlive(value);
                }
            }
        }

        /// <summary>
        /// Cached callback for Java's getAppID; it is filled by the factory below on first request.
        /// </summary>
        private static Delegate cb_getAppID;
#pragma warning disable 0169
        private static Delegate GetGetAppIDHandler()
        {
            if (cb_getAppID == null)
                cb_getAppID = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetAppID);
            return cb_getAppID;
        }

        private static IntPtr n_GetAppID(IntPtr jnienv, IntPtr native__this)
        {
            NotificationData __this = GetObject<NotificationData>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // NewString creates a fresh Java string from the managed value, and the JNI caller
            // receives it as the return value.
            return JNIEnv.NewString(__this.AppID);
        }
#pragma warning restore 0169

        private static Delegate cb_setAppID_Ljava_lang_String_;
#pragma warning disable 0169
        private static Delegate GetSetAppID_Ljava_lang_String_Handler()
        {
            if (cb_setAppID_Ljava_lang_String_ == null)
                cb_setAppID_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_SetAppID_Ljava_lang_String_);
            return cb_setAppID_Ljava_lang_String_;
        }

        /// <summary>
        /// Copies the Java string argument into a managed string without taking the caller's
        /// reference, then routes it through the virtual AppID setter.
        /// </summary>
        private static void n_SetAppID_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            NotificationData __this = GetObject<NotificationData>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.AppID = p0;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationData']/method[@name='getAppID' and count(parameter)=0]"
        public virtual unsafe string AppID
        {
            [Register("getAppID", "()Ljava/lang/String;", "GetGetAppIDHandler")]
            get
            {
                // The string handle returned by Java is a local reference. TransferLocalRef lets
                // GetString release it after copying the characters into a .NET string.
                return JNIEnv.GetString(_members.InstanceMethods.InvokeVirtualObjectMethod("getAppID.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setAppID", "(Ljava/lang/String;)V", "GetSetAppID_Ljava_lang_String_Handler")]
            set
            {
                // Each set creates a new Java string, which the finally block below deletes after
                // the call.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(native_value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod("setAppID.(Ljava/lang/String;)V", this, __args);
                }
                finally
                {
                    // The Java side keeps its own reference if it stores the string, so this local
                    // one can be dropped once the call returns.
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Cached callback for Java's getGroupKey, built lazily like the other handler fields.
        /// </summary>
        private static Delegate cb_getGroupKey;
#pragma warning disable 0169
        private static Delegate GetGetGroupKeyHandler()
        {
            if (cb_getGroupKey == null)
                cb_getGroupKey = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetGroupKey);
            return cb_getGroupKey;
        }

        private static IntPtr n_GetGroupKey(IntPtr jnienv, IntPtr native__this)
        {
            NotificationData __this = GetObject<NotificationData>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Reads GroupKey through the virtual property, so a .NET override supplies the value
            // Java receives.
            return JNIEnv.NewString(__this.GroupKey);
        }
#pragma warning restore 0169

        private static Delegate cb_setGroupKey_Ljava_lang_String_;
#pragma warning disable 0169
        private static Delegate GetSetGroupKey_Ljava_lang_String_Handler()
        {
            if (cb_setGroupKey_Ljava_lang_String_ == null)
                cb_setGroupKey_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_SetGroupKey_Ljava_lang_String_);
            return cb_setGroupKey_Ljava_lang_String_;
        }

        /// <summary>
        /// Java's setGroupKey enters here; the argument is copied to a .NET string before the
        /// virtual setter runs.
        /// </summary>
        private static void n_SetGroupKey_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            NotificationData __this = GetObject<NotificationData>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.GroupKey = p0;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationData']/method[@name='getGroupKey' and count(parameter)=0]"
        public virtual unsafe string GroupKey
        {
            [Register("getGroupKey", "()Ljava/lang/String;", "GetGetGroupKeyHandler")]
            get
            {
                // Same string round trip as AppID. Java returns a local reference that GetString
                // copies and releases.
                return JNIEnv.GetString(_members.InstanceMethods.InvokeVirtualObjectMethod("getGroupKey.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setGroupKey", "(Ljava/lang/String;)V", "GetSetGroupKey_Ljava_lang_String_Handler")]
            set
            {
                // The new Java string lives only for the duration of the setGroupKey call.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(native_value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod("setGroupKey.(Ljava/lang/String;)V", this, __args);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Cached callback for Java's getMsgId. Its delegate type returns an int, so no JNI
        /// reference is involved.
        /// </summary>
        private static Delegate cb_getMsgId;
#pragma warning disable 0169
        private static Delegate GetGetMsgIdHandler()
        {
            if (cb_getMsgId == null)
                cb_getMsgId = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_I)n_GetMsgId);
            return cb_getMsgId;
        }

        private static int n_GetMsgId(IntPtr jnienv, IntPtr native__this)
        {
            NotificationData __this = GetObject<NotificationData>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // An int passes straight back to Java, so nothing has to be converted or freed here.
            return __this.MsgId;
        }
#pragma warning restore 0169

        private static Delegate cb_setMsgId_I;
#pragma warning disable 0169
        private static Delegate GetSetMsgId_IHandler()
        {
            if (cb_setMsgId_I == null)
                cb_setMsgId_I = JNINativeWrapper.CreateDelegate((_JniMarshal_PPI_V)n_SetMsgId_I);
            return cb_setMsgId_I;
        }

        /// <summary>
        /// The int argument arrives by value, so it goes directly to the virtual MsgId setter.
        /// </summary>
        private static void n_SetMsgId_I(IntPtr jnienv, IntPtr native__this, int p0)
        {
            NotificationData __this = GetObject<NotificationData>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.MsgId = p0;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationData']/method[@name='getMsgId' and count(parameter)=0]"
        public virtual unsafe int MsgId
        {
            [Register("getMsgId", "()I", "GetGetMsgIdHandler")]
            get
            {
                // A primitive return needs no handle cleanup, unlike the string and list getters.
                int __ret = _members.InstanceMethods.InvokeVirtualInt32Method("getMsgId.()I", this, null);
                return __ret;
            }
            [Register("setMsgId", "(I)V", "GetSetMsgId_IHandler")]
            set
            {
                // A primitive argument creates no local reference, which is why this setter has no
                // try/finally block.
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setMsgId.(I)V", this, __args);
            }
        }

        /// <summary>
        /// Cached callback for Java's getPackageName.
        /// </summary>
        private static Delegate cb_getPackageName;
#pragma warning disable 0169
        private static Delegate GetGetPackageNameHandler()
        {
            if (cb_getPackageName == null)
                cb_getPackageName = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetPackageName);
            return cb_getPackageName;
        }

        private static IntPtr n_GetPackageName(IntPtr jnienv, IntPtr native__this)
        {
            NotificationData __this = GetObject<NotificationData>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // The value comes from the virtual PackageName getter and is returned to Java as a new
            // string.
            return JNIEnv.NewString(__this.PackageName);
        }
#pragma warning restore 0169

        private static Delegate cb_setPackageName_Ljava_lang_String_;
#pragma warning disable 0169
        private static Delegate GetSetPackageName_Ljava_lang_String_Handler()
        {
            if (cb_setPackageName_Ljava_lang_String_ == null)
                cb_setPackageName_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_SetPackageName_Ljava_lang_String_);
            return cb_setPackageName_Ljava_lang_String_;
        }

        /// <summary>
        /// Copies the Java argument to a .NET string and passes it through the overridable setter.
        /// </summary>
        private static void n_SetPackageName_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            NotificationData __this = GetObject<NotificationData>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.PackageName = p0;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationData']/method[@name='getPackageName' and count(parameter)=0]"
        public virtual unsafe string PackageName
        {
            [Register("getPackageName", "()Ljava/lang/String;", "GetGetPackageNameHandler")]
            get
            {
                // The "name.signature" key must match the Java method exactly, or the lookup
                // through _members fails when the getter is first used.
                return JNIEnv.GetString(_members.InstanceMethods.InvokeVirtualObjectMethod("getPackageName.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setPackageName", "(Ljava/lang/String;)V", "GetSetPackageName_Ljava_lang_String_Handler")]
            set
            {
                // Each set creates a new Java string from value, and the finally block deletes it
                // after setPackageName returns.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(native_value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod("setPackageName.(Ljava/lang/String;)V", this, __args);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Cached callback for Java's getTag.
        /// </summary>
        private static Delegate cb_getTag;
#pragma warning disable 0169
        private static Delegate GetGetTagHandler()
        {
            if (cb_getTag == null)
                cb_getTag = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetTag);
            return cb_getTag;
        }

        private static IntPtr n_GetTag(IntPtr jnienv, IntPtr native__this)
        {
            NotificationData __this = GetObject<NotificationData>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Wraps the managed Tag value in a new Java string for the caller.
            return JNIEnv.NewString(__this.Tag);
        }
#pragma warning restore 0169

        private static Delegate cb_setTag_Ljava_lang_String_;
#pragma warning disable 0169
        private static Delegate GetSetTag_Ljava_lang_String_Handler()
        {
            if (cb_setTag_Ljava_lang_String_ == null)
                cb_setTag_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_SetTag_Ljava_lang_String_);
            return cb_setTag_Ljava_lang_String_;
        }

        /// <summary>
        /// Forwards Java's setTag to the virtual Tag setter after copying the argument.
        /// </summary>
        private static void n_SetTag_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            NotificationData __this = GetObject<NotificationData>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.Tag = p0;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationData']/method[@name='getTag' and count(parameter)=0]"
        public virtual unsafe string Tag
        {
            [Register("getTag", "()Ljava/lang/String;", "GetGetTagHandler")]
            get
            {
                // Java returns a local string reference, and GetString both converts and releases
                // it.
                return JNIEnv.GetString(_members.InstanceMethods.InvokeVirtualObjectMethod("getTag.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setTag", "(Ljava/lang/String;)V", "GetSetTag_Ljava_lang_String_Handler")]
            set
            {
                // Each set allocates a new Java string, which is freed in the finally block below.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(native_value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod("setTag.(Ljava/lang/String;)V", this, __args);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Cached callback for Java's getTickerText.
        /// </summary>
        private static Delegate cb_getTickerText;
#pragma warning disable 0169
        private static Delegate GetGetTickerTextHandler()
        {
            if (cb_getTickerText == null)
                cb_getTickerText = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetTickerText);
            return cb_getTickerText;
        }

        private static IntPtr n_GetTickerText(IntPtr jnienv, IntPtr native__this)
        {
            NotificationData __this = GetObject<NotificationData>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Returns the managed TickerText to Java as a newly created string.
            return JNIEnv.NewString(__this.TickerText);
        }
#pragma warning restore 0169

        private static Delegate cb_setTickerText_Ljava_lang_String_;
#pragma warning disable 0169
        private static Delegate GetSetTickerText_Ljava_lang_String_Handler()
        {
            if (cb_setTickerText_Ljava_lang_String_ == null)
                cb_setTickerText_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_SetTickerText_Ljava_lang_String_);
            return cb_setTickerText_Ljava_lang_String_;
        }

        /// <summary>
        /// Java's setTickerText reaches the .NET setter here with a copied string.
        /// </summary>
        private static void n_SetTickerText_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            NotificationData __this = GetObject<NotificationData>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            __this.TickerText = p0;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationData']/method[@name='getTickerText' and count(parameter)=0]"
        public virtual unsafe string TickerText
        {
            [Register("getTickerText", "()Ljava/lang/String;", "GetGetTickerTextHandler")]
            get
            {
                // Reads the ticker text through a single virtual JNI call. The local reference is
                // released by GetString.
                return JNIEnv.GetString(_members.InstanceMethods.InvokeVirtualObjectMethod("getTickerText.()Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef);
            }
            [Register("setTickerText", "(Ljava/lang/String;)V", "GetSetTickerText_Ljava_lang_String_Handler")]
            set
            {
                // A new Java string exists only for the duration of the setTickerText call.
                IntPtr native_value = JNIEnv.NewString(value);
                try
                {
                    JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                    __args[0] = new JniArgumentValue(native_value);
                    _members.InstanceMethods.InvokeVirtualVoidMethod("setTickerText.(Ljava/lang/String;)V", this, __args);
                }
                finally
                {
                    JNIEnv.DeleteLocalRef(native_value);
                }
            }
        }

        /// <summary>
        /// Cached callback for Java's getWhen. Its delegate type returns a long, matching the J
        /// signature.
        /// </summary>
        private static Delegate cb_getWhen;
#pragma warning disable 0169
        private static Delegate GetGetWhenHandler()
        {
            if (cb_getWhen == null)
                cb_getWhen = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_J)n_GetWhen);
            return cb_getWhen;
        }

        private static long n_GetWhen(IntPtr jnienv, IntPtr native__this)
        {
            NotificationData __this = GetObject<NotificationData>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // A Java long and a C# long are both 64-bit, so the value passes back unchanged.
            return __this.When;
        }
#pragma warning restore 0169

        private static Delegate cb_setWhen_J;
#pragma warning disable 0169
        private static Delegate GetSetWhen_JHandler()
        {
            if (cb_setWhen_J == null)
                cb_setWhen_J = JNINativeWrapper.CreateDelegate((_JniMarshal_PPJ_V)n_SetWhen_J);
            return cb_setWhen_J;
        }

        /// <summary>
        /// The 64-bit argument goes straight into the virtual When setter.
        /// </summary>
        private static void n_SetWhen_J(IntPtr jnienv, IntPtr native__this, long p0)
        {
            NotificationData __this = GetObject<NotificationData>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.When = p0;
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationData']/method[@name='getWhen' and count(parameter)=0]"
        public virtual unsafe long When
        {
            [Register("getWhen", "()J", "GetGetWhenHandler")]
            get
            {
                // InvokeVirtualInt64Method matches the ()J signature. A primitive result needs no
                // reference cleanup.
                long __ret = _members.InstanceMethods.InvokeVirtualInt64Method("getWhen.()J", this, null);
                return __ret;
            }
            [Register("setWhen", "(J)V", "GetSetWhen_JHandler")]
            set
            {
                // A primitive argument creates no local reference, so there is nothing to free
                // afterwards.
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(value);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setWhen.(J)V", this, __args);
            }
        }

        /// <summary>
        /// Cached callback for Java's getTextList.
        /// </summary>
        private static Delegate cb_getTextList;
#pragma warning disable 0169
        private static Delegate GetGetTextListHandler()
        {
            if (cb_getTextList == null)
                cb_getTextList = JNINativeWrapper.CreateDelegate((_JniMarshal_PP_L)n_GetTextList);
            return cb_getTextList;
        }

        private static IntPtr n_GetTextList(IntPtr jnienv, IntPtr native__this)
        {
            NotificationData __this = GetObject<NotificationData>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // NewArray copies the managed string array into a new Java String[] that is returned
            // to the caller. Later changes to either array do not affect the other.
            return JNIEnv.NewArray(__this.GetTextList());
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationData']/method[@name='getTextList' and count(parameter)=0]"
        [Register("getTextList", "()[Ljava/lang/String;", "GetGetTextListHandler")]
        public virtual unsafe string[] GetTextList()
        {
            // GetArray copies the returned Java String[] into a new managed array and releases the
            // local reference; the cast is needed because GetArray returns a plain Array.
            return (string[]) JNIEnv.GetArray(_members.InstanceMethods.InvokeVirtualObjectMethod("getTextList.()[Ljava/lang/String;", this, null).Handle, JniHandleOwnership.TransferLocalRef, typeof(string));
        }

        private static Delegate cb_setTextList_arrayLjava_lang_String_;
#pragma warning disable 0169
        private static Delegate GetSetTextList_arrayLjava_lang_String_Handler()
        {
            if (cb_setTextList_arrayLjava_lang_String_ == null)
                cb_setTextList_arrayLjava_lang_String_ = JNINativeWrapper.CreateDelegate((_JniMarshal_PPL_V)n_SetTextList_arrayLjava_lang_String_);
            return cb_setTextList_arrayLjava_lang_String_;
        }

        /// <summary>
        /// Java's setTextList enters here. The Java array is copied into a managed string[] before
        /// the virtual SetTextList runs.
        /// </summary>
        private static void n_SetTextList_arrayLjava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            NotificationData __this = GetObject<NotificationData>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string[] p0 = (string[]) JNIEnv.GetArray(native_p0, JniHandleOwnership.DoNotTransfer, typeof(string));
            __this.SetTextList(p0);
            // p0 is null when Java passed a null array, and there is then nothing to copy back.
            if (p0 != null)
            {
                // Writes the managed elements back into the Java array, so changes an override
                // makes reach the Java caller. For example, if an override sets p0[0] to "x", the
                // Java array's first element also becomes "x".
                JNIEnv.CopyArray(p0, native_p0);
            }
        }
#pragma warning restore 0169

        // Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.ctrl.notification']/class[@name='NotificationData']/method[@name='setTextList' and count(parameter)=1 and parameter[1][@type='java.lang.String[]']]"
        [Register("setTextList", "([Ljava/lang/String;)V", "GetSetTextList_arrayLjava_lang_String_Handler")]
        public virtual unsafe void SetTextList(string[] p0)
        {
            // Copies the managed array into a new Java String[] before the call, because Java
            // cannot read managed memory.
            IntPtr native_p0 = JNIEnv.NewArray(p0);
            try
            {
                JniArgumentValue* __args = stackalloc JniArgumentValue[1];
                __args[0] = new JniArgumentValue(native_p0);
                _members.InstanceMethods.InvokeVirtualVoidMethod("setTextList.([Ljava/lang/String;)V", this, __args);
            }
            finally
            {
                // The copy-back and deletion depend on p0 being non-null, so the null branch skips
                // both.
                if (p0 != null)
                {
                    // Copies the Java array back into p0 after the call, so element changes made
                    // by the Java setTextList show up in the caller's array. For example, if Java
                    // replaces element 1 with "b", p0[1] is "b" afterwards.
                    JNIEnv.CopyArray(native_p0, p0);
                    JNIEnv.DeleteLocalRef(native_p0);
                }
                // Keeps p0 reachable until the Java call and the copy-back have both finished.
                global::System.GC.KeepAlive(p0);
            }
        }

        /// <summary>
        /// One shared lookup table for the whole class, keyed by the JNI class name. It resolves
        /// and caches the methods named by the "name.signature" strings used in every accessor
        /// above, so a misspelled key only fails when that member is first used.
        /// </summary>
        static readonly JniPeerMembers _members = new XAPeerMembers("com/taldalin/ctrl/notification/NotificationData", typeof(NotificationData));
    }
}
