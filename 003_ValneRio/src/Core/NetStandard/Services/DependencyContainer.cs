using System;
using System.Collections.Generic;

namespace ValneRio.Core.NetStandard.Services
{
    /// <summary>
    /// Hands out the platform's implementations of the core's interfaces. The platform registers
    /// them at start; each is created on first use and the same instance is returned afterwards.
    /// Get returns null for a type nobody registered, so callers can test for it.
    /// </summary>
    public static class DependencyContainer
    {
        private static readonly object _Lock = new object();
        private static readonly Dictionary<Type, Type> _Registrations = new Dictionary<Type, Type>();
        private static readonly Dictionary<Type, object> _Instances = new Dictionary<Type, object>();

        /// <summary>
        /// Registering an interface again replaces the earlier implementation and its instance.
        /// </summary>
        public static void Register<TInterface, TImpl>() where TImpl : class, TInterface, new()
        {
            lock (_Lock)
            {
                _Registrations[typeof(TInterface)] = typeof(TImpl);
                _Instances.Remove(typeof(TInterface));
            }
        }

        public static T Get<T>() where T : class
        {
            lock (_Lock)
            {
                if (_Instances.TryGetValue(typeof(T), out var instance))
                {
                    return (T)instance;
                }

                if (!_Registrations.TryGetValue(typeof(T), out var implementation))
                {
                    return null;
                }

                instance = Activator.CreateInstance(implementation);
                _Instances[typeof(T)] = instance;
                return (T)instance;
            }
        }
    }
}
