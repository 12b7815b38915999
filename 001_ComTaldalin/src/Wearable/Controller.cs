/*
 * Managed peer for the Java class com/taldalin/wearable/Controller. It binds no members, so it
 * only supplies the class handle and peer type that Java.Lang.Object needs to wrap such Java
 * objects.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Taldalin.Wearable {

	// Base of the data controllers a WearableManager sends through (addController); no member of its own is bound.
	[global::Android.Runtime.Register ("com/taldalin/wearable/Controller", DoNotGenerateAcw=true)]
	public class Controller : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/taldalin/wearable/Controller", typeof (Controller));

		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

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
		/// Wraps an existing Java reference; transfer decides whether this wrapper takes ownership
		/// of that reference.
		/// </summary>
		protected Controller (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
