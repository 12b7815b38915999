/*
 * Carries the values of an MTU change callback. IGattListenerImplementor.OnMtuChanged builds one
 * per call, keeping both integers in argument order as P1 and P2.
 */
using System;
using Android.Bluetooth;
using Android.Runtime;

namespace Com.Taldalin.WearableProfiles
{
	public class MtuChangedEventArgs : EventArgs
	{
		private BluetoothGatt p0;
		private int p1;
		private int p2;

		public MtuChangedEventArgs (BluetoothGatt p0, int p1, int p2)
		{
			this.p0 = p0;
			this.p1 = p1;
			this.p2 = p2;
		}

		public BluetoothGatt P0
		{
			get { return p0; }
		}

		public int P1
		{
			get { return p1; }
		}

		public int P2
		{
			get { return p2; }
		}
	}
}
