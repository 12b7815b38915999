/*
 * Wraps the two values of a reliable write completion callback.
 * IGattListenerImplementor.OnReliableWriteCompleted builds one per call, storing them unchanged.
 */
using System;
using Android.Bluetooth;
using Android.Runtime;

namespace Com.Taldalin.WearableProfiles
{
	public class ReliableWriteCompletedEventArgs : EventArgs
	{
		private BluetoothGatt p0;
		private int p1;

		public ReliableWriteCompletedEventArgs (BluetoothGatt p0, int p1)
		{
			this.p0 = p0;
			this.p1 = p1;
		}

		public BluetoothGatt P0
		{
			get { return p0; }
		}

		public int P1
		{
			get { return p1; }
		}
	}
}
