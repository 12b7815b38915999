// Stand-in for Plugin.BLE's Service, Characteristic and Descriptor: the GATT table of the stand-in watch.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace Plugin.BLE
{
    public partial class Service : IService
    {
        readonly List<ICharacteristic> characteristics = new List<ICharacteristic>();

        public Guid Id { get; }
        public IDevice Device { get; }

        public Service(Guid id, IDevice device)
        {
            Id = id;
            Device = device;
        }

        internal Characteristic Add(Guid id)
        {
            var characteristic = new Characteristic(id, this);
            characteristics.Add(characteristic);
            return characteristic;
        }

        public Task<IReadOnlyList<ICharacteristic>> GetCharacteristicsAsync()
        {
            return Task.FromResult<IReadOnlyList<ICharacteristic>>(characteristics.ToList());
        }

        public Task<ICharacteristic> GetCharacteristicAsync(Guid id)
        {
            return Task.FromResult(characteristics.FirstOrDefault(c => c.Id == id));
        }

        public void Dispose()
        {
        }
    }

    public partial class Characteristic : ICharacteristic
    {
        /// <summary>
        /// Frames the watch has ready for the next reads of this characteristic.
        /// </summary>
        readonly Queue<byte[]> replies = new Queue<byte[]>();

        public event EventHandler<CharacteristicUpdatedEventArgs> ValueUpdated;

        public Guid Id { get; }
        public byte[] Value { get; private set; }
        public CharacteristicWriteType WriteType { get; set; }
        public IService Service { get; }
        public bool Notifying { get; private set; }

        /// <summary>
        /// The watch's answer to a write: it may queue replies or notify.
        /// </summary>
        internal Action<Characteristic, byte[]> Written;

        /// <summary>
        /// The watch's answer to a read when no reply is queued (null: the value stays as it is).
        /// </summary>
        internal Func<Characteristic, byte[]> Read;

        public Characteristic(Guid id, IService service)
        {
            Id = id;
            Service = service;
        }

        WatchDevice Watch
        {
            get { return Service.Device as WatchDevice; }
        }

        internal void Reply(params byte[][] frames)
        {
            lock (replies)
            {
                foreach (var frame in frames)
                {
                    replies.Enqueue(frame);
                }
            }
        }

        internal void ClearReplies()
        {
            lock (replies) replies.Clear();
        }

        internal void Notify(byte[] value)
        {
            Value = value;
            if (Notifying)
            {
                ValueUpdated?.Invoke(this, new CharacteristicUpdatedEventArgs(this));
            }
        }

        void EnsureConnected()
        {
            if (Watch == null || Watch.State != DeviceState.Connected)
            {
                throw new InvalidOperationException("The device is not connected.");
            }
        }

        public async Task<byte[]> ReadAsync(CancellationToken cancellationToken = default)
        {
            EnsureConnected();
            await Task.Delay(5, cancellationToken);
            byte[] frame = null;
            // Where Plugin.BLE reads the device, this takes the oldest queued frame, then Read's
            // answer, and otherwise keeps Value; with an empty queue and a null Read, the previous
            // value is returned, which is null before any frame.
            lock (replies)
            {
                if (replies.Count > 0)
                {
                    frame = replies.Dequeue();
                }
            }
            if (frame == null && Read != null)
            {
                frame = Read(this);
            }
            if (frame != null)
            {
                Value = frame;
            }
            Watch.Log($"read  {Name} -> {BitConverter.ToString(Value ?? new byte[0])}");
            return Value;
        }

        public async Task<bool> WriteAsync(byte[] data, CancellationToken cancellationToken = default)
        {
            EnsureConnected();
            await Task.Delay(5, cancellationToken);
            Watch.Log($"write {Name} <- {BitConverter.ToString(data ?? new byte[0])}");
            Written?.Invoke(this, data ?? new byte[0]);
            return true;
        }

        public Task StartUpdatesAsync(CancellationToken cancellationToken = default)
        {
            EnsureConnected();
            // Only sets a flag here, whereas Plugin.BLE also writes the client configuration
            // descriptor so that the device starts sending notifications.
            Notifying = true;
            return Task.CompletedTask;
        }

        public Task StopUpdatesAsync(CancellationToken cancellationToken = default)
        {
            Notifying = false;
            return Task.CompletedTask;
        }

        public Task<IDescriptor> GetDescriptorAsync(Guid id, CancellationToken cancellationToken = default)
        {
            // Any id gets a new descriptor with a null Value, whereas Plugin.BLE returns only a
            // descriptor the device has, and null otherwise.
            return Task.FromResult<IDescriptor>(new Descriptor(id, this));
        }

        /// <summary>
        /// The short name the watch log uses for this characteristic.
        /// </summary>
        public string Name { get; internal set; }
    }

    public partial class Descriptor : IDescriptor
    {
        public Guid Id { get; }
        public byte[] Value { get; internal set; }
        public ICharacteristic Characteristic { get; }

        public Descriptor(Guid id, ICharacteristic characteristic)
        {
            Id = id;
            Characteristic = characteristic;
        }
    }
}
