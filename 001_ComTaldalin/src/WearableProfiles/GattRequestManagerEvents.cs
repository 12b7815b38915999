/*
 * Exposes the GattListener callbacks as ten .NET events on GattRequestManager, all backed by one
 * implementor held through a weak reference. Adding a handler first checks that reference. Only
 * when it is empty or its target is gone does EventHelper create an IGattListenerImplementor,
 * store it and pass it to RegisterListener. After that the handler is appended to the
 * implementor's matching delegate field. Removing a handler takes it off that field and then
 * consults __IsEmpty.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Taldalin.WearableProfiles {

	// The GattListener methods as events: the first handler added registers an implementor with RegisterListener.
	// GattRequestManager has no unregister method, so an implementor left without handlers stays registered and does nothing.
	public partial class GattRequestManager {

		/// <summary>
		/// Shared by every event below, so handlers on different events end up on the same
		/// implementor.
		/// </summary>
		WeakReference weak_implementor_RegisterListener;

		/// <summary>
		/// Factory handed to EventHelper; it gives each new implementor this manager as its
		/// constructor argument.
		/// </summary>
		IGattListenerImplementor __CreateIGattListenerImplementor ()
		{
			return new IGattListenerImplementor (this);
		}

		/// <summary>
		/// RegisterListener runs only if no live implementor exists yet, which can be the case for
		/// a first handler here or on any other event. After that, this add only appends value to
		/// OnCharacteristicChangedHandler.
		/// </summary>
		public event EventHandler<CharacteristicChangedEventArgs> CharacteristicChanged {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						__CreateIGattListenerImplementor,
						RegisterListener,
						__h => __h.OnCharacteristicChangedHandler += value);
			}
			remove {
				// Has no effect when no live implementor exists. Removing a handler that was never
				// added changes nothing, as delegate subtraction allows.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						global::Com.Taldalin.WearableProfiles.IGattListenerImplementor.__IsEmpty,
						__v => { },
						__h => __h.OnCharacteristicChangedHandler -= value);
			}
		}

		/// <summary>
		/// Subscribing here after another event reuses the registered implementor instead of
		/// registering a second one.
		/// </summary>
		public event EventHandler<CharacteristicReadEventArgs> CharacteristicRead {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						__CreateIGattListenerImplementor,
						RegisterListener,
						__h => __h.OnCharacteristicReadHandler += value);
			}
			remove {
				// Only OnCharacteristicReadHandler changes; handlers on the other events stay
				// attached.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						global::Com.Taldalin.WearableProfiles.IGattListenerImplementor.__IsEmpty,
						__v => { },
						__h => __h.OnCharacteristicReadHandler -= value);
			}
		}

		/// <summary>
		/// If the weak reference holds no live implementor, a fresh one is created and passed to
		/// RegisterListener before value is appended to OnCharacteristicWriteHandler.
		/// </summary>
		public event EventHandler<CharacteristicWriteEventArgs> CharacteristicWrite {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						__CreateIGattListenerImplementor,
						RegisterListener,
						__h => __h.OnCharacteristicWriteHandler += value);
			}
			remove {
				// After removal, __IsEmpty is asked about the implementor; the action it can
				// trigger is the empty lambda, so no call reaches the manager.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						global::Com.Taldalin.WearableProfiles.IGattListenerImplementor.__IsEmpty,
						__v => { },
						__h => __h.OnCharacteristicWriteHandler -= value);
			}
		}

		/// <summary>
		/// Appends value to OnConnectionStateChangeHandler on the shared implementor.
		/// </summary>
		public event EventHandler<ConnectionStateChangeEventArgs> ConnectionStateChange {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						__CreateIGattListenerImplementor,
						RegisterListener,
						__h => __h.OnConnectionStateChangeHandler += value);
			}
			remove {
				// Detaching a connection-state handler leaves the weak reference and the
				// registration as they were whenever the unset step does nothing.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						global::Com.Taldalin.WearableProfiles.IGattListenerImplementor.__IsEmpty,
						__v => { },
						__h => __h.OnConnectionStateChangeHandler -= value);
			}
		}

		/// <summary>
		/// Descriptor reads share the same creation path as characteristic reads: one implementor,
		/// one registration.
		/// </summary>
		public event EventHandler<DescriptorReadEventArgs> DescriptorRead {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						__CreateIGattListenerImplementor,
						RegisterListener,
						__h => __h.OnDescriptorReadHandler += value);
			}
			remove {
				// Subtracts value from OnDescriptorReadHandler only.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						global::Com.Taldalin.WearableProfiles.IGattListenerImplementor.__IsEmpty,
						__v => { },
						__h => __h.OnDescriptorReadHandler -= value);
			}
		}

		/// <summary>
		/// Appends to OnDescriptorWriteHandler; the implementor's creation and registration happen
		/// at most once while the weak reference still has a live target.
		/// </summary>
		public event EventHandler<DescriptorWriteEventArgs> DescriptorWrite {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						__CreateIGattListenerImplementor,
						RegisterListener,
						__h => __h.OnDescriptorWriteHandler += value);
			}
			remove {
				// The remove path never calls RegisterListener, so removing and re-adding a
				// handler does not register a new implementor while the old one is alive.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						global::Com.Taldalin.WearableProfiles.IGattListenerImplementor.__IsEmpty,
						__v => { },
						__h => __h.OnDescriptorWriteHandler -= value);
			}
		}

		/// <summary>
		/// Appends value to OnMtuChangedHandler on the shared implementor.
		/// </summary>
		public event EventHandler<MtuChangedEventArgs> MtuChanged {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						__CreateIGattListenerImplementor,
						RegisterListener,
						__h => __h.OnMtuChangedHandler += value);
			}
			remove {
				// Detaches value from OnMtuChangedHandler; other MTU handlers keep receiving
				// callbacks.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						global::Com.Taldalin.WearableProfiles.IGattListenerImplementor.__IsEmpty,
						__v => { },
						__h => __h.OnMtuChangedHandler -= value);
			}
		}

		/// <summary>
		/// Appends value to OnReadRemoteRssiHandler, creating and registering the shared
		/// implementor first if none is alive.
		/// </summary>
		public event EventHandler<ReadRemoteRssiEventArgs> ReadRemoteRssi {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						__CreateIGattListenerImplementor,
						RegisterListener,
						__h => __h.OnReadRemoteRssiHandler += value);
			}
			remove {
				// Touches only OnReadRemoteRssiHandler.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						global::Com.Taldalin.WearableProfiles.IGattListenerImplementor.__IsEmpty,
						__v => { },
						__h => __h.OnReadRemoteRssiHandler -= value);
			}
		}

		/// <summary>
		/// Appends value to OnReliableWriteCompletedHandler, creating and registering the shared
		/// implementor first if none is alive.
		/// </summary>
		public event EventHandler<ReliableWriteCompletedEventArgs> ReliableWriteCompleted {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						__CreateIGattListenerImplementor,
						RegisterListener,
						__h => __h.OnReliableWriteCompletedHandler += value);
			}
			remove {
				// Touches only OnReliableWriteCompletedHandler; the empty unset action keeps this
				// event's removal from reaching the manager.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						global::Com.Taldalin.WearableProfiles.IGattListenerImplementor.__IsEmpty,
						__v => { },
						__h => __h.OnReliableWriteCompletedHandler -= value);
			}
		}

		/// <summary>
		/// Appends value to OnServicesDiscoveredHandler, creating and registering the shared
		/// implementor first if none is alive.
		/// </summary>
		public event EventHandler<ServicesDiscoveredEventArgs> ServicesDiscovered {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						__CreateIGattListenerImplementor,
						RegisterListener,
						__h => __h.OnServicesDiscoveredHandler += value);
			}
			remove {
				// Last of the ten removers; like the others it passes
				// IGattListenerImplementor.__IsEmpty and a do-nothing unset action.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::Com.Taldalin.WearableProfiles.IGattListener, global::Com.Taldalin.WearableProfiles.IGattListenerImplementor>(
						ref weak_implementor_RegisterListener,
						global::Com.Taldalin.WearableProfiles.IGattListenerImplementor.__IsEmpty,
						__v => { },
						__h => __h.OnServicesDiscoveredHandler -= value);
			}
		}

	}
}
