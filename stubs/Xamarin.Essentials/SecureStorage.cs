// Stand-in for Xamarin.Essentials SecureStorage: values kept in a JSON file under the app's data folder (no keystore here).
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static partial class SecureStorage
    {
        static readonly object gate = new object();

        static string FilePath
        {
            get { return Path.Combine(StandInStorage.Folder, "SecureStorage.json"); }
        }

        public static Task<string> GetAsync(string key)
        {
            lock (gate)
            {
                return Task.FromResult(StandInStorage.Read(FilePath).TryGetValue(key, out var value) ? value : null);
            }
        }

        /// <summary>
        /// A null value and a blank key are accepted here, unlike Xamarin.Essentials, which throws
        /// ArgumentNullException for either.
        /// </summary>
        public static Task SetAsync(string key, string value)
        {
            lock (gate)
            {
                var values = StandInStorage.Read(FilePath);
                values[key] = value;
                StandInStorage.Write(FilePath, values);
            }
            return Task.CompletedTask;
        }

        public static bool Remove(string key)
        {
            lock (gate)
            {
                var values = StandInStorage.Read(FilePath);
                var removed = values.Remove(key);
                if (removed)
                {
                    StandInStorage.Write(FilePath, values);
                }
                return removed;
            }
        }

        public static void RemoveAll()
        {
            lock (gate) StandInStorage.Write(FilePath, new System.Collections.Generic.Dictionary<string, string>());
        }
    }
}
