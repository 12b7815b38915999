/*
 * Holds the three values of a characteristic write callback for handlers.
 * IGattListenerImplementor.OnCharacteristicWrite creates one per call, and the constructor stores
 * each argument as is, exposed only through getters.
 */
using System;
using Android.Bluetooth;
using Android.Runtime;

namespace Com.Taldalin.WearableProfiles
{
	public class CharacteristicWriteEventArgs : EventArgs
	{
		private BluetoothGatt p0;
		private BluetoothGattCharacteristic p1;
		private int p2;

		public CharacteristicWriteEventArgs (BluetoothGatt p0, BluetoothGattCharacteristic p1, int p2)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
		}

		public BluetoothGatt P0
		{
			get { return p0; }
		}

		public BluetoothGattCharacteristic P1
		{
			get { return p1; }
		}

		public int P2
		{
			get { return p2; }
		}
	}
}
