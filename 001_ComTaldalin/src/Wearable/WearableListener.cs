using System;
using Android.Runtime;

namespace Com.Taldalin.Wearable {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.taldalin.wearable']/interface[@name='WearableListener']"
	[Register ("com/taldalin/wearable/WearableListener", "", "Com.Taldalin.Wearable.IWearableListenerInvoker")]
	public interface IWearableListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
	{

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearable']/interface[@name='WearableListener']/method[@name='onConnectChange' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='int']]"
		[Register ("onConnectChange", "(II)V", "GetOnConnectChange_IIHandler:Com.Taldalin.Wearable.IWearableListenerInvoker, BtNotifyBindingAndroid")]
		void OnConnectChange (int p0, int p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearable']/interface[@name='WearableListener']/method[@name='onDeviceChange' and count(parameter)=1 and parameter[1][@type='android.bluetooth.BluetoothDevice']]"
		[Register ("onDeviceChange", "(Landroid/bluetooth/BluetoothDevice;)V", "GetOnDeviceChange_Landroid_bluetooth_BluetoothDevice_Handler:Com.Taldalin.Wearable.IWearableListenerInvoker, BtNotifyBindingAndroid")]
		void OnDeviceChange (global::Android.Bluetooth.BluetoothDevice p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearable']/interface[@name='WearableListener']/method[@name='onDeviceScan' and count(parameter)=1 and parameter[1][@type='android.bluetooth.BluetoothDevice']]"
		[Register ("onDeviceScan", "(Landroid/bluetooth/BluetoothDevice;)V", "GetOnDeviceScan_Landroid_bluetooth_BluetoothDevice_Handler:Com.Taldalin.Wearable.IWearableListenerInvoker, BtNotifyBindingAndroid")]
		void OnDeviceScan (global::Android.Bluetooth.BluetoothDevice p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearable']/interface[@name='WearableListener']/method[@name='onModeSwitch' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("onModeSwitch", "(I)V", "GetOnModeSwitch_IHandler:Com.Taldalin.Wearable.IWearableListenerInvoker, BtNotifyBindingAndroid")]
		void OnModeSwitch (int p0);

	}
}
