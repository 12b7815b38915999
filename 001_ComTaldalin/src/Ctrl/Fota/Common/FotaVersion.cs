/*
 * Managed peer for the Java class com/taldalin/ctrl/fota/common/FotaVersion: _members ties it to
 * that JNI type, and ThresholdClass and ThresholdType report that type to the Java.Lang.Object
 * base.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Taldalin.Ctrl.Fota.Common {

	// The firmware version a FOTA operator reports (IFotaOperatorCallback.OnFotaVersionReceived); no member of its own is bound.
	[global::Android.Runtime.Register ("com/taldalin/ctrl/fota/common/FotaVersion", DoNotGenerateAcw=true)]
	public class FotaVersion : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/taldalin/ctrl/fota/common/FotaVersion", typeof (FotaVersion));

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java instance, as the FOTA callback invoker does for the argument of
		/// onFotaVersionReceived.
		/// </summary>
		protected FotaVersion (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
