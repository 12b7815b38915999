/*
 * Declares the managed face of the Java interface registered as
 * com/taldalin/wearable/leprofiles/LeServer, so .NET code can call or implement it across the JNI
 * bridge. Each member's Register attribute pairs a Java method name with its JNI signature and
 * names a handler on ILeServerInvoker in the BtNotifyBindingAndroid assembly. Two get-only
 * properties map the Java getters, and one method hands in an Android BluetoothGattServer.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Taldalin.Wearable.Leprofiles {

	// Metadata.xml XPath interface reference: path="/api/package[@name='com.taldalin.wearable.leprofiles']/interface[@name='LeServer']"
	[Register ("com/taldalin/wearable/leprofiles/LeServer", "", "Com.Taldalin.Wearable.Leprofiles.ILeServerInvoker")]
	public interface ILeServer : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
	{

		/// <summary>
		/// Maps getGattServerCallback, whose signature
		/// ()Landroid/bluetooth/BluetoothGattServerCallback; takes no arguments and returns one
		/// callback object; no setter is declared.
		/// </summary>
		global::Android.Bluetooth.BluetoothGattServerCallback GattServerCallback {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearable.leprofiles']/interface[@name='LeServer']/method[@name='getGattServerCallback' and count(parameter)=0]"
			[Register ("getGattServerCallback", "()Landroid/bluetooth/BluetoothGattServerCallback;", "GetGetGattServerCallbackHandler:Com.Taldalin.Wearable.Leprofiles.ILeServerInvoker, BtNotifyBindingAndroid")] get;
		}

		/// <summary>
		/// The JNI signature returns a raw java.util.List, so the BluetoothGattService element type
		/// is set only on the managed side.
		/// </summary>
		global::System.Collections.Generic.IList<Android.Bluetooth.BluetoothGattService> HardCodeProfileServices {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearable.leprofiles']/interface[@name='LeServer']/method[@name='getHardCodeProfileServices' and count(parameter)=0]"
			[Register ("getHardCodeProfileServices", "()Ljava/util/List;", "GetGetHardCodeProfileServicesHandler:Com.Taldalin.Wearable.Leprofiles.ILeServerInvoker, BtNotifyBindingAndroid")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.taldalin.wearable.leprofiles']/interface[@name='LeServer']/method[@name='setBluetoothGattServer' and count(parameter)=1 and parameter[1][@type='android.bluetooth.BluetoothGattServer']]"
		[Register ("setBluetoothGattServer", "(Landroid/bluetooth/BluetoothGattServer;)V", "GetSetBluetoothGattServer_Landroid_bluetooth_BluetoothGattServer_Handler:Com.Taldalin.Wearable.Leprofiles.ILeServerInvoker, BtNotifyBindingAndroid")]
		void SetBluetoothGattServer (global::Android.Bluetooth.BluetoothGattServer p0);

	}
}
