/*
 * In-process publish and subscribe keyed by message type. Subscribe stores each delegate under its
 * exact TMessage type, wrapped in a weak reference. Publish gives the message a ContextGuid if it
 * has none, then calls every live delegate registered under that TMessage, and dead references are
 * pruned in both methods. Only the delegate is held weakly, so a subscription lasts only while
 * something else keeps that same delegate instance reachable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValneRio.Core.NetStandard.Services
{
    public class RefreshService
    {
        /// <summary>
        /// Name is used only by ToString.
        /// </summary>
        private class RefreshWeakReference : WeakReference
        {
            public RefreshWeakReference(object target, bool trackResurrection, string name) : base(target, trackResurrection)
            {
                Name = name;
            }

            public string Name { get; set; }

            public override string ToString()
            {
                return $"WeakReference: {Name ?? ""}";
            }
        }

        /// <summary>
        /// Keyed by the compile-time TMessage, so publishing a derived message through a base-typed
        /// variable reaches only the base-type subscribers.
        /// </summary>
        private Dictionary<Type, List<RefreshWeakReference>> messages = new Dictionary<Type, List<RefreshWeakReference>>();

        private RefreshService()
        {

        }

        public static RefreshService Instance
        {
            get
            {
                return NestedSingleton.singleton;
            }
        }

        public void Subscribe<TMessage>(Action<TMessage> deliveryAction, string name) where TMessage : RefreshServiceMessage
        {
            if (deliveryAction == null)
                throw new ArgumentNullException(nameof(deliveryAction));

            List<RefreshWeakReference> messageWeakReferences;
            if (!messages.TryGetValue(typeof(TMessage), out messageWeakReferences))
                messages[typeof(TMessage)] = messageWeakReferences = new List<RefreshWeakReference>();

            messageWeakReferences.Add(new RefreshWeakReference(deliveryAction, false, name));

            // Iterates a copy because entries are removed from the list inside the loop.
            var tempList = messageWeakReferences.ToArray();
            foreach (var item in tempList)
            {
                if (!item.IsAlive)
                {
                    messageWeakReferences.Remove(item);
                }
            }
        }

        public void Unsubscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : RefreshServiceMessage
        {
            if (deliveryAction == null)
                throw new ArgumentNullException(nameof(deliveryAction));

            List<RefreshWeakReference> messageWeakReferences;
            if (messages.TryGetValue(typeof(TMessage), out messageWeakReferences))
            {
                for (var i = 0; i < messageWeakReferences.Count; ++i)
                {
                    // Delegate equality matches the same method on the same target. Only the first
                    // match is removed, so a delegate subscribed twice needs two calls. A
                    // collected entry has a null Target and never matches.
                    if (((Action<TMessage>)messageWeakReferences[i].Target) == deliveryAction)
                    {
                        messageWeakReferences.RemoveAt(i);
                        return;
                    }
                }
            }
        }

        public void Publish<TMessage>(TMessage message) where TMessage : RefreshServiceMessage
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            if (message.ContextGuid == Guid.Empty)
            {
                // Set before any delivery, so every subscriber for this call sees the same
                // ContextGuid; a value the caller set is kept.
                message.ContextGuid = Guid.NewGuid();
            }

            List<RefreshWeakReference> messageWeakReferences;
            if (messages.TryGetValue(typeof(TMessage), out messageWeakReferences))
            {
                // Loops over a copy, so handlers that subscribe or unsubscribe during delivery do
                // not disturb it; handlers added during delivery miss this message.
                var tempList = messageWeakReferences.ToArray();
                foreach (var item in tempList)
                {
                    // The target can still be collected after IsAlive returns true, so the cast
                    // result is null-checked before it is invoked.
                    if (item.IsAlive)
                    {
                        (item.Target as Action<TMessage>)?.Invoke(message);
                    }
                    else
                    {
                        messageWeakReferences.Remove(item);
                    }
                }
            }
        }

        class NestedSingleton
        {
            static NestedSingleton()
            {
            }
            internal static readonly RefreshService singleton = new RefreshService();
        }
    }
}
