/*
 * Holds the three values of a descriptor write callback for handlers.
 * IGattListenerImplementor.OnDescriptorWrite creates one per call, storing the descriptor and
 * integer unchanged behind read-only properties.
 */
using System;
using Android.Bluetooth;
using Android.Runtime;

namespace Com.Taldalin.WearableProfiles
{
	public class DescriptorWriteEventArgs : EventArgs
	{
		private BluetoothGatt p0;
		private BluetoothGattDescriptor p1;
		private int p2;

		public DescriptorWriteEventArgs (BluetoothGatt p0, BluetoothGattDescriptor p1, int p2)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
		}

		public BluetoothGatt P0
		{
			get { return p0; }
		}

		public BluetoothGattDescriptor P1
		{
			get { return p1; }
		}

		public int P2
		{
			get { return p2; }
		}
	}
}
