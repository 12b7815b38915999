// Stand-in for Android's service manager: starts, binds and stops the app's services in-process on the main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Host
{
    /// <summary>
    /// Keeps one instance per service type, created on first start or on a bind with auto-create,
    /// and destroys it once it is neither started nor bound; start and bind work is posted to the
    /// main thread.
    /// </summary>
    public static class ServiceHost
    {
        sealed class Running
        {
            public Service Service;
            public bool Started;
            public readonly List<IServiceConnection> Connections = new List<IServiceConnection>();
        }

        static readonly Dictionary<Type, Running> _Running = new Dictionary<Type, Running>();
        static int _StartId;

        static Type TypeOf(Intent intent)
        {
            var type = intent?.Component?.Type;
            if (type == null || !typeof(Service).IsAssignableFrom(type))
            {
                throw new Java.Lang.IllegalArgumentException("Service Intent must be explicit: " + intent);
            }
            return type;
        }

        static Running Ensure(Type type)
        {
            if (!_Running.TryGetValue(type, out var running))
            {
                running = new Running { Service = (Service)AppHost.Create(type, null) };
                _Running[type] = running;
                running.Service.OnCreate();
            }
            return running;
        }

        public static ComponentName StartService(Intent intent, bool foreground)
        {
            var type = TypeOf(intent);
            var copy = new Intent(intent);
            UiThread.Post(() =>
            {
                var running = Ensure(type);
                running.Started = true;
                running.Service.OnStartCommand(copy, 0, ++_StartId);
            });
            return intent.Component;
        }

        public static bool BindService(Intent intent, IServiceConnection connection, Bind flags)
        {
            var type = TypeOf(intent);
            var copy = new Intent(intent);
            UiThread.Post(() =>
            {
                if (!_Running.TryGetValue(type, out var running))
                {
                    if ((flags & Bind.AutoCreate) == 0)
                    {
                        // Android keeps a binding made without auto-create and connects it once
                        // the service starts; this stub drops it and never connects.
                        return;
                    }
                    running = Ensure(type);
                }
                running.Connections.Add(connection);
                var binder = running.Service.OnBind(copy);
                connection.OnServiceConnected(intent.Component, binder);
            });
            return true;
        }

        public static void UnbindService(IServiceConnection connection)
        {
            var entry = _Running.FirstOrDefault(r => r.Value.Connections.Contains(connection));
            if (entry.Value == null)
            {
                throw new Java.Lang.IllegalArgumentException("Service not registered: " + connection);
            }
            // Every binding made with this connection goes, as on Android.
            entry.Value.Connections.RemoveAll(c => c == connection);
            DestroyIfUnused(entry.Key, entry.Value);
        }

        /// <summary>StopSelf: the service ends once nothing is bound to it.</summary>
        public static void Stop(Service service)
        {
            var entry = _Running.FirstOrDefault(r => r.Value.Service == service);
            if (entry.Value != null)
            {
                entry.Value.Started = false;
                DestroyIfUnused(entry.Key, entry.Value);
            }
        }

        static void DestroyIfUnused(Type type, Running running)
        {
            if (!running.Started && running.Connections.Count == 0 && _Running.Remove(type))
            {
                // Unlike Android, OnUnbind is never called before OnDestroy.
                running.Service.OnDestroy();
            }
        }

        /// <summary>The services running now.</summary>
        public static IReadOnlyList<Service> Services => UiThread.Invoke(() => _Running.Values.Select(r => r.Service).ToArray());
    }
}
