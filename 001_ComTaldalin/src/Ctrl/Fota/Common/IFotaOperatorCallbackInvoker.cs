/*
 * Lets managed code hold a Java object that implements
 * com.taldalin.ctrl.fota.common.IFotaOperatorCallback and use it as the managed interface, in both
 * directions. Calls from managed code go through the public methods, which look up each Java
 * method ID once against class_ref and invoke it with JNIEnv.CallVoidMethod. Calls from Java land
 * in the static n_ methods, which find the managed peer of the Java object and forward to its
 * interface method; each Get...Handler builds that delegate on first use and caches it in a static
 * field. The constructor checks the instance type and pins its runtime class as a global
 * reference, which Dispose releases.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Taldalin.Ctrl.Fota.Common {

	[global::Android.Runtime.Register ("com/taldalin/ctrl/fota/common/IFotaOperatorCallback", DoNotGenerateAcw=true)]
	internal class IFotaOperatorCallbackInvoker : global::Java.Lang.Object, global::Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallback {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/taldalin/ctrl/fota/common/IFotaOperatorCallback", typeof (IFotaOperatorCallbackInvoker));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// The interface class itself, used only by Validate; class_ref below is the concrete class
		/// of the wrapped object.
		/// </summary>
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
		/// Global reference owned by this invoker: created in the constructor, deleted and zeroed
		/// in Dispose, and used for every method ID lookup.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Hides the base GetObject so callers get the peer typed as IFotaOperatorCallback.
		/// </summary>
		public static new global::Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallback GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallback> (handle, transfer);
		}

		/// <summary>
		/// Runs inside the base constructor call, so a handle whose object does not implement the
		/// interface fails with InvalidCastException before any field is set.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.taldalin.ctrl.fota.common.IFotaOperatorCallback"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			// Zeroed after deletion so a second Dispose does not delete the reference again.
			this.class_ref = IntPtr.Zero;
			base.Dispose (disposing);
		}

		public IFotaOperatorCallbackInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The local reference from GetObjectClass lasts only for the current JNI frame, so it
			// is promoted to a global one and the local one freed.
			IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
			this.class_ref = JNIEnv.NewGlobalRef (local_ref);
			JNIEnv.DeleteLocalRef (local_ref);
		}

		/// <summary>
		/// Shared by all instances; filled on the first request for the handler and reused
		/// afterwards.
		/// </summary>
		static Delegate cb_onConnectionStateChange_I;
#pragma warning disable 0169
		static Delegate GetOnConnectionStateChange_IHandler ()
		{
			if (cb_onConnectionStateChange_I == null)
				cb_onConnectionStateChange_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_OnConnectionStateChange_I);
			return cb_onConnectionStateChange_I;
		}

		/// <summary>
		/// Entry point for Java calling onConnectionStateChange: the handle is borrowed from the
		/// caller, hence DoNotTransfer, and the call is forwarded to the managed implementation.
		/// </summary>
		static void n_OnConnectionStateChange_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallback __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnConnectionStateChange (p0);
		}
#pragma warning restore 0169

		/// <summary>
		/// Per-instance cache of the method ID, resolved on the first call with signature (I)V: one
		/// int, no result.
		/// </summary>
		IntPtr id_onConnectionStateChange_I;
		public unsafe void OnConnectionStateChange (int p0)
		{
			if (id_onConnectionStateChange_I == IntPtr.Zero)
				id_onConnectionStateChange_I = JNIEnv.GetMethodID (class_ref, "onConnectionStateChange", "(I)V");
			// One JValue on the stack for the single int argument.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_onConnectionStateChange_I, __args);
		}

		static Delegate cb_onCustomerInfoReceived_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetOnCustomerInfoReceived_Ljava_lang_String_Handler ()
		{
			if (cb_onCustomerInfoReceived_Ljava_lang_String_ == null)
				cb_onCustomerInfoReceived_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnCustomerInfoReceived_Ljava_lang_String_);
			return cb_onCustomerInfoReceived_Ljava_lang_String_;
		}

		static void n_OnCustomerInfoReceived_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallback __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The Java string is copied into a managed string before forwarding.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnCustomerInfoReceived (p0);
		}
#pragma warning restore 0169

		IntPtr id_onCustomerInfoReceived_Ljava_lang_String_;
		public unsafe void OnCustomerInfoReceived (string p0)
		{
			if (id_onCustomerInfoReceived_Ljava_lang_String_ == IntPtr.Zero)
				id_onCustomerInfoReceived_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onCustomerInfoReceived", "(Ljava/lang/String;)V");
			// NewString creates a local reference that the finally block deletes even when the
			// Java call throws, so repeated calls do not pile up references.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				JNIEnv.CallVoidMethod  (Handle, id_onCustomerInfoReceived_Ljava_lang_String_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_onFotaVersionReceived_Lcom_taldalin_ctrl_fota_common_FotaVersion_;
#pragma warning disable 0169
		/// <summary>
		/// Same lazy caching, for the handler whose Java side passes one object argument.
		/// </summary>
		static Delegate GetOnFotaVersionReceived_Lcom_taldalin_ctrl_fota_common_FotaVersion_Handler ()
		{
			if (cb_onFotaVersionReceived_Lcom_taldalin_ctrl_fota_common_FotaVersion_ == null)
				cb_onFotaVersionReceived_Lcom_taldalin_ctrl_fota_common_FotaVersion_ = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPL_V) n_OnFotaVersionReceived_Lcom_taldalin_ctrl_fota_common_FotaVersion_);
			return cb_onFotaVersionReceived_Lcom_taldalin_ctrl_fota_common_FotaVersion_;
		}

		static void n_OnFotaVersionReceived_Lcom_taldalin_ctrl_fota_common_FotaVersion_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallback __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The FotaVersion argument is wrapped as a managed peer, again with DoNotTransfer.
			global::Com.Taldalin.Ctrl.Fota.Common.FotaVersion p0 = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Fota.Common.FotaVersion> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.OnFotaVersionReceived (p0);
		}
#pragma warning restore 0169

		IntPtr id_onFotaVersionReceived_Lcom_taldalin_ctrl_fota_common_FotaVersion_;
		public unsafe void OnFotaVersionReceived (global::Com.Taldalin.Ctrl.Fota.Common.FotaVersion p0)
		{
			if (id_onFotaVersionReceived_Lcom_taldalin_ctrl_fota_common_FotaVersion_ == IntPtr.Zero)
				id_onFotaVersionReceived_Lcom_taldalin_ctrl_fota_common_FotaVersion_ = JNIEnv.GetMethodID (class_ref, "onFotaVersionReceived", "(Lcom/taldalin/ctrl/fota/common/FotaVersion;)V");
			JValue* __args = stackalloc JValue [1];
			// A null version is passed to Java as a null reference.
			__args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
			JNIEnv.CallVoidMethod  (Handle, id_onFotaVersionReceived_Lcom_taldalin_ctrl_fota_common_FotaVersion_, __args);
		}

		static Delegate cb_onProgress_I;
#pragma warning disable 0169
		static Delegate GetOnProgress_IHandler ()
		{
			if (cb_onProgress_I == null)
				cb_onProgress_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_OnProgress_I);
			return cb_onProgress_I;
		}

		static void n_OnProgress_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallback __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnProgress (p0);
		}
#pragma warning restore 0169

		IntPtr id_onProgress_I;
		/// <summary>
		/// Calls onProgress on the Java object with the int passed in, using the same lazily cached
		/// method ID pattern.
		/// </summary>
		public unsafe void OnProgress (int p0)
		{
			if (id_onProgress_I == IntPtr.Zero)
				id_onProgress_I = JNIEnv.GetMethodID (class_ref, "onProgress", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_onProgress_I, __args);
		}

		static Delegate cb_onStatusReceived_I;
#pragma warning disable 0169
		static Delegate GetOnStatusReceived_IHandler ()
		{
			if (cb_onStatusReceived_I == null)
				cb_onStatusReceived_I = JNINativeWrapper.CreateDelegate ((_JniMarshal_PPI_V) n_OnStatusReceived_I);
			return cb_onStatusReceived_I;
		}

		static void n_OnStatusReceived_I (IntPtr jnienv, IntPtr native__this, int p0)
		{
			global::Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallback __this = global::Java.Lang.Object.GetObject<global::Com.Taldalin.Ctrl.Fota.Common.IFotaOperatorCallback> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnStatusReceived (p0);
		}
#pragma warning restore 0169

		IntPtr id_onStatusReceived_I;
		/// <summary>
		/// Same lazy lookup and single int argument as OnConnectionStateChange, for the (I)V method
		/// onStatusReceived.
		/// </summary>
		public unsafe void OnStatusReceived (int p0)
		{
			if (id_onStatusReceived_I == IntPtr.Zero)
				id_onStatusReceived_I = JNIEnv.GetMethodID (class_ref, "onStatusReceived", "(I)V");
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (p0);
			JNIEnv.CallVoidMethod  (Handle, id_onStatusReceived_I, __args);
		}

	}
}
