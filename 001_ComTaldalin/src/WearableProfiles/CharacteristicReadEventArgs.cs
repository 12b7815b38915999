/*
 * Holds the three values of a characteristic read callback for event handlers.
 * IGattListenerImplementor.OnCharacteristicRead builds one per call and passes its arguments
 * unchanged into the read-only P0, P1 and P2.
 */
using System;
using Android.Bluetooth;
using Android.Runtime;

namespace Com.Taldalin.WearableProfiles
{
	public class CharacteristicReadEventArgs : EventArgs
	{
		private BluetoothGatt p0;
		private BluetoothGattCharacteristic p1;
		private int p2;

		public CharacteristicReadEventArgs (BluetoothGatt p0, BluetoothGattCharacteristic p1, int p2)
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
