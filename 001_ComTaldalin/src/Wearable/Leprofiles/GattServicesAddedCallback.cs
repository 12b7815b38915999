using System;
using Android.Runtime;

namespace Com.Taldalin.Wearable.Leprofiles {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.taldalin.wearable.leprofiles']/interface[@name='GattServicesAddedCallback']"
	[Register ("com/taldalin/wearable/leprofiles/GattServicesAddedCallback", "", "Com.Taldalin.Wearable.Leprofiles.IGattServicesAddedCallbackInvoker")]
	public interface IGattServicesAddedCallback : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
	{

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearable.leprofiles']/interface[@name='GattServicesAddedCallback']/method[@name='onAllServicesChanged' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("onAllServicesChanged", "(Z)V", "GetOnAllServicesChanged_ZHandler:Com.Taldalin.Wearable.Leprofiles.IGattServicesAddedCallbackInvoker, BtNotifyBindingAndroid")]
		void OnAllServicesChanged (bool p0);

	}
}
