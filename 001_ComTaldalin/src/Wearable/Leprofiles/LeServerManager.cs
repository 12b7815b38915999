/*
 * Managed proxy for the Java LeServerManager class. Its two static methods hand Java a Context
 * together with a list of LeServer objects, and pass a boolean Bluetooth status change on to Java.
 * The public constructor creates a matching Java instance in two steps, while the protected
 * constructor wraps a Java object that already exists. Every call goes through the shared static
 * member table, which finds the Java methods by name and signature.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Taldalin.Wearable.Leprofiles {

	/// <java-name>com/taldalin/wearable/leprofiles/LeServerManager</java-name>
	[global::Android.Runtime.Register ("com/taldalin/wearable/leprofiles/LeServerManager", DoNotGenerateAcw=true)]
	public class LeServerManager : global::Java.Lang.Object {
		static readonly JniPeerMembers _members = new XAPeerMembers ("com/taldalin/wearable/leprofiles/LeServerManager", typeof (LeServerManager));

		/// <summary>
		/// The Java class handle from the shared member table; the property always reads it from
		/// there rather than holding its own reference.
		/// </summary>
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
		/// Wraps an existing Java object; transfer decides whether this wrapper takes ownership of
		/// the reference.
		/// </summary>
		protected LeServerManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe LeServerManager () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// When a Handle is already set, no second Java instance is created.
			if (Handle != IntPtr.Zero)
				return;

			// Creation has to happen in this order: start the instance, let SetHandle take
			// ownership of the local reference, then run the Java "()V" constructor on it.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearable.leprofiles']/class[@name='LeServerManager']/method[@name='addLeServers' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.util.List&lt;com.taldalin.wearable.leprofiles.LeServer&gt;']"
		[Register ("addLeServers", "(Landroid/content/Context;Ljava/util/List;)V", "")]
		public static unsafe void AddLeServers (global::Android.Content.Context p0, global::System.Collections.Generic.IList<global::Com.Taldalin.Wearable.Leprofiles.ILeServer> p1)
		{
			// The managed list is copied into a new local Java list before the call. The finally
			// block deletes that local reference even if the Java call throws.
			var native_p1 = JavaList<global::Com.Taldalin.Wearable.Leprofiles.ILeServer>.ToLocalJniHandle (p1);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
				__args [1] = new JniArgumentValue (native_p1);
				_members.StaticMethods.InvokeVoidMethod ("addLeServers.(Landroid/content/Context;Ljava/util/List;)V", __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p1);
				// Keeps p0 and p1 reachable until the Java call has returned, so their handles
				// stay valid while Java uses them.
				GC.KeepAlive (p0);
				GC.KeepAlive (p1);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearable.leprofiles']/class[@name='LeServerManager']/method[@name='onBluetoothStatusChange' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("onBluetoothStatusChange", "(Z)V", "")]
		public static unsafe void OnBluetoothStatusChange (bool p0)
		{
			// The boolean is the only JNI argument to the static "(Z)V" method; no managed object
			// needs to be kept alive here.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (p0);
			_members.StaticMethods.InvokeVoidMethod ("onBluetoothStatusChange.(Z)V", __args);
		}

	}
}
