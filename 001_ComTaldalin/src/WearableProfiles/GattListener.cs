using System;
using Android.Runtime;

namespace Com.Taldalin.WearableProfiles {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.taldalin.wearableProfiles']/interface[@name='GattListener']"
	[Register ("com/taldalin/wearableProfiles/GattListener", "", "Com.Taldalin.WearableProfiles.IGattListenerInvoker")]
	public interface IGattListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
	{

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearableProfiles']/interface[@name='GattListener']/method[@name='onCharacteristicChanged' and count(parameter)=2 and parameter[1][@type='android.bluetooth.BluetoothGatt'] and parameter[2][@type='android.bluetooth.BluetoothGattCharacteristic']]"
		[Register ("onCharacteristicChanged", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattCharacteristic;)V", "GetOnCharacteristicChanged_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_Handler:Com.Taldalin.WearableProfiles.IGattListenerInvoker, BtNotifyBindingAndroid")]
		void OnCharacteristicChanged (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattCharacteristic p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearableProfiles']/interface[@name='GattListener']/method[@name='onCharacteristicRead' and count(parameter)=3 and parameter[1][@type='android.bluetooth.BluetoothGatt'] and parameter[2][@type='android.bluetooth.BluetoothGattCharacteristic'] and parameter[3][@type='int']]"
		[Register ("onCharacteristicRead", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattCharacteristic;I)V", "GetOnCharacteristicRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_IHandler:Com.Taldalin.WearableProfiles.IGattListenerInvoker, BtNotifyBindingAndroid")]
		void OnCharacteristicRead (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattCharacteristic p1, int p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearableProfiles']/interface[@name='GattListener']/method[@name='onCharacteristicWrite' and count(parameter)=3 and parameter[1][@type='android.bluetooth.BluetoothGatt'] and parameter[2][@type='android.bluetooth.BluetoothGattCharacteristic'] and parameter[3][@type='int']]"
		[Register ("onCharacteristicWrite", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattCharacteristic;I)V", "GetOnCharacteristicWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattCharacteristic_IHandler:Com.Taldalin.WearableProfiles.IGattListenerInvoker, BtNotifyBindingAndroid")]
		void OnCharacteristicWrite (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattCharacteristic p1, int p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearableProfiles']/interface[@name='GattListener']/method[@name='onConnectionStateChange' and count(parameter)=3 and parameter[1][@type='android.bluetooth.BluetoothGatt'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("onConnectionStateChange", "(Landroid/bluetooth/BluetoothGatt;II)V", "GetOnConnectionStateChange_Landroid_bluetooth_BluetoothGatt_IIHandler:Com.Taldalin.WearableProfiles.IGattListenerInvoker, BtNotifyBindingAndroid")]
		void OnConnectionStateChange (global::Android.Bluetooth.BluetoothGatt p0, int p1, int p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearableProfiles']/interface[@name='GattListener']/method[@name='onDescriptorRead' and count(parameter)=3 and parameter[1][@type='android.bluetooth.BluetoothGatt'] and parameter[2][@type='android.bluetooth.BluetoothGattDescriptor'] and parameter[3][@type='int']]"
		[Register ("onDescriptorRead", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattDescriptor;I)V", "GetOnDescriptorRead_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_IHandler:Com.Taldalin.WearableProfiles.IGattListenerInvoker, BtNotifyBindingAndroid")]
		void OnDescriptorRead (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattDescriptor p1, int p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearableProfiles']/interface[@name='GattListener']/method[@name='onDescriptorWrite' and count(parameter)=3 and parameter[1][@type='android.bluetooth.BluetoothGatt'] and parameter[2][@type='android.bluetooth.BluetoothGattDescriptor'] and parameter[3][@type='int']]"
		[Register ("onDescriptorWrite", "(Landroid/bluetooth/BluetoothGatt;Landroid/bluetooth/BluetoothGattDescriptor;I)V", "GetOnDescriptorWrite_Landroid_bluetooth_BluetoothGatt_Landroid_bluetooth_BluetoothGattDescriptor_IHandler:Com.Taldalin.WearableProfiles.IGattListenerInvoker, BtNotifyBindingAndroid")]
		void OnDescriptorWrite (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattDescriptor p1, int p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearableProfiles']/interface[@name='GattListener']/method[@name='onMtuChanged' and count(parameter)=3 and parameter[1][@type='android.bluetooth.BluetoothGatt'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("onMtuChanged", "(Landroid/bluetooth/BluetoothGatt;II)V", "GetOnMtuChanged_Landroid_bluetooth_BluetoothGatt_IIHandler:Com.Taldalin.WearableProfiles.IGattListenerInvoker, BtNotifyBindingAndroid")]
		void OnMtuChanged (global::Android.Bluetooth.BluetoothGatt p0, int p1, int p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearableProfiles']/interface[@name='GattListener']/method[@name='onReadRemoteRssi' and count(parameter)=3 and parameter[1][@type='android.bluetooth.BluetoothGatt'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("onReadRemoteRssi", "(Landroid/bluetooth/BluetoothGatt;II)V", "GetOnReadRemoteRssi_Landroid_bluetooth_BluetoothGatt_IIHandler:Com.Taldalin.WearableProfiles.IGattListenerInvoker, BtNotifyBindingAndroid")]
		void OnReadRemoteRssi (global::Android.Bluetooth.BluetoothGatt p0, int p1, int p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearableProfiles']/interface[@name='GattListener']/method[@name='onReliableWriteCompleted' and count(parameter)=2 and parameter[1][@type='android.bluetooth.BluetoothGatt'] and parameter[2][@type='int']]"
		[Register ("onReliableWriteCompleted", "(Landroid/bluetooth/BluetoothGatt;I)V", "GetOnReliableWriteCompleted_Landroid_bluetooth_BluetoothGatt_IHandler:Com.Taldalin.WearableProfiles.IGattListenerInvoker, BtNotifyBindingAndroid")]
		void OnReliableWriteCompleted (global::Android.Bluetooth.BluetoothGatt p0, int p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearableProfiles']/interface[@name='GattListener']/method[@name='onServicesDiscovered' and count(parameter)=2 and parameter[1][@type='android.bluetooth.BluetoothGatt'] and parameter[2][@type='int']]"
		[Register ("onServicesDiscovered", "(Landroid/bluetooth/BluetoothGatt;I)V", "GetOnServicesDiscovered_Landroid_bluetooth_BluetoothGatt_IHandler:Com.Taldalin.WearableProfiles.IGattListenerInvoker, BtNotifyBindingAndroid")]
		void OnServicesDiscovered (global::Android.Bluetooth.BluetoothGatt p0, int p1);

	}
}
