/*
 * Carries the BluetoothGatt and BluetoothGattCharacteristic of a characteristic-changed callback
 * to CharacteristicChanged handlers, stored exactly as given, null included.
 */
using System;
using Android.Bluetooth;
using Android.Runtime;

namespace Com.Taldalin.WearableProfiles
{
	public class CharacteristicChangedEventArgs : EventArgs
	{
		private BluetoothGatt p0;
		private BluetoothGattCharacteristic p1;

		public CharacteristicChangedEventArgs (BluetoothGatt p0, BluetoothGattCharacteristic p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		public BluetoothGatt P0
		{
			get { return p0; }
		}

		public BluetoothGattCharacteristic P1
		{
			get { return p1; }
		}
	}
}
