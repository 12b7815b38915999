/*
 * Bridges a Java-side GATT listener to .NET delegates. Each listener callback checks its matching
 * public delegate field. If the field is set, the callback wraps its arguments in a new EventArgs
 * object and invokes the delegate with the sender given at construction. Callbacks whose field is
 * null do nothing. The constructor creates the paired Java instance through JNI before storing the
 * sender. __IsEmpty reports whether all ten delegate fields are null.
 */
using System;
using Android.Runtime;

namespace Com.Taldalin.WearableProfiles
{
	/// <summary>
	/// The same Java type name is passed to StartCreateInstance in the constructor, so the native
	/// object created there is of this registered type.
	/// </summary>
	[Register ("mono/com/taldalin/wearableProfiles/GattListenerImplementor")]
	sealed class IGattListenerImplementor : global::Java.Lang.Object, IGattListener {
		/// <summary>
		/// Passed as the sender to every handler invocation in place of this listener object; it
		/// may be any object, including null.
		/// </summary>
		object sender;

		/// <summary>
		/// StartCreateInstance makes the Java object for the no-argument signature "()V", and the
		/// base takes ownership of the returned local reference. FinishCreateInstance then
		/// completes creation on that handle. The sender is assigned only after both steps.
		/// </summary>
		public IGattListenerImplementor (object sender)
			: base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/taldalin/wearableProfiles/GattListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
		{
			global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
			this.sender = sender;
		}

		/// <summary>
		/// A public field rather than an event, so callers assign, combine or clear handlers
		/// directly. A null value makes the matching callback a no-op.
		/// </summary>
		public EventHandler<CharacteristicChangedEventArgs> OnCharacteristicChangedHandler;
		public void OnCharacteristicChanged (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattCharacteristic p1)
		{
			if (OnCharacteristicChangedHandler != null)
				OnCharacteristicChangedHandler (this.sender, new CharacteristicChangedEventArgs (p0, p1));
		}


		public EventHandler<CharacteristicReadEventArgs> OnCharacteristicReadHandler;
		/// <summary>
		/// The integer p2 passes through untouched and reaches handlers as P2 of the event args.
		/// </summary>
		public void OnCharacteristicRead (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattCharacteristic p1, int p2)
		{
			if (OnCharacteristicReadHandler != null)
				OnCharacteristicReadHandler (this.sender, new CharacteristicReadEventArgs (p0, p1, p2));
		}


		public EventHandler<CharacteristicWriteEventArgs> OnCharacteristicWriteHandler;
		public void OnCharacteristicWrite (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattCharacteristic p1, int p2)
		{
			if (OnCharacteristicWriteHandler != null)
				OnCharacteristicWriteHandler (this.sender, new CharacteristicWriteEventArgs (p0, p1, p2));
		}


		public EventHandler<ConnectionStateChangeEventArgs> OnConnectionStateChangeHandler;
		/// <summary>
		/// Both integers keep their order: p1 becomes P1 and p2 becomes P2 of the event args.
		/// </summary>
		public void OnConnectionStateChange (global::Android.Bluetooth.BluetoothGatt p0, int p1, int p2)
		{
			if (OnConnectionStateChangeHandler != null)
				OnConnectionStateChangeHandler (this.sender, new ConnectionStateChangeEventArgs (p0, p1, p2));
		}


		public EventHandler<DescriptorReadEventArgs> OnDescriptorReadHandler;
		public void OnDescriptorRead (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattDescriptor p1, int p2)
		{
			if (OnDescriptorReadHandler != null)
				OnDescriptorReadHandler (this.sender, new DescriptorReadEventArgs (p0, p1, p2));
		}


		public EventHandler<DescriptorWriteEventArgs> OnDescriptorWriteHandler;
		public void OnDescriptorWrite (global::Android.Bluetooth.BluetoothGatt p0, global::Android.Bluetooth.BluetoothGattDescriptor p1, int p2)
		{
			if (OnDescriptorWriteHandler != null)
				OnDescriptorWriteHandler (this.sender, new DescriptorWriteEventArgs (p0, p1, p2));
		}


		public EventHandler<MtuChangedEventArgs> OnMtuChangedHandler;
		public void OnMtuChanged (global::Android.Bluetooth.BluetoothGatt p0, int p1, int p2)
		{
			if (OnMtuChangedHandler != null)
				OnMtuChangedHandler (this.sender, new MtuChangedEventArgs (p0, p1, p2));
		}


		public EventHandler<ReadRemoteRssiEventArgs> OnReadRemoteRssiHandler;
		public void OnReadRemoteRssi (global::Android.Bluetooth.BluetoothGatt p0, int p1, int p2)
		{
			if (OnReadRemoteRssiHandler != null)
				OnReadRemoteRssiHandler (this.sender, new ReadRemoteRssiEventArgs (p0, p1, p2));
		}


		public EventHandler<ReliableWriteCompletedEventArgs> OnReliableWriteCompletedHandler;
		/// <summary>
		/// A two-argument callback, so its event args carry only P0 and P1.
		/// </summary>
		public void OnReliableWriteCompleted (global::Android.Bluetooth.BluetoothGatt p0, int p1)
		{
			if (OnReliableWriteCompletedHandler != null)
				OnReliableWriteCompletedHandler (this.sender, new ReliableWriteCompletedEventArgs (p0, p1));
		}


		public EventHandler<ServicesDiscoveredEventArgs> OnServicesDiscoveredHandler;
		public void OnServicesDiscovered (global::Android.Bluetooth.BluetoothGatt p0, int p1)
		{
			if (OnServicesDiscoveredHandler != null)
				OnServicesDiscoveredHandler (this.sender, new ServicesDiscoveredEventArgs (p0, p1));
		}

		/// <summary>
		/// Returns true only when all ten handler fields are null; assigning any one of them makes
		/// it false. The value must not be null, since its fields are read directly and a null
		/// reference would throw.
		/// </summary>
		internal static bool __IsEmpty (IGattListenerImplementor value)
		{
			return value.OnCharacteristicChangedHandler == null && value.OnCharacteristicReadHandler == null && value.OnCharacteristicWriteHandler == null && value.OnConnectionStateChangeHandler == null && value.OnDescriptorReadHandler == null && value.OnDescriptorWriteHandler == null && value.OnMtuChangedHandler == null && value.OnReadRemoteRssiHandler == null && value.OnReliableWriteCompletedHandler == null && value.OnServicesDiscoveredHandler == null;
		}
	}

}
