// Stand-in for Xamarin.Essentials Preferences: key/value settings kept in a JSON file under the app's data folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static partial class Preferences
    {
        static readonly object gate = new object();

        static string FilePath
        {
            get { return Path.Combine(StandInStorage.Folder, "Preferences.json"); }
        }

        public static bool ContainsKey(string key)
        {
            lock (gate) return StandInStorage.Read(FilePath).ContainsKey(key);
        }

        public static void Remove(string key)
        {
            lock (gate)
            {
                var values = StandInStorage.Read(FilePath);
                if (values.Remove(key))
                {
                    StandInStorage.Write(FilePath, values);
                }
            }
        }

        public static void Clear()
        {
            lock (gate) StandInStorage.Write(FilePath, new Dictionary<string, string>());
        }

        public static string Get(string key, string defaultValue)
        {
            lock (gate)
            {
                return StandInStorage.Read(FilePath).TryGetValue(key, out var value) ? value : defaultValue;
            }
        }

        public static bool Get(string key, bool defaultValue)
        {
            var value = Get(key, (string)null);
            return value != null && bool.TryParse(value, out var result) ? result : defaultValue;
        }

        public static int Get(string key, int defaultValue)
        {
            var value = Get(key, (string)null);
            return value != null && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : defaultValue;
        }

        public static void Set(string key, string value)
        {
            lock (gate)
            {
                var values = StandInStorage.Read(FilePath);
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
                StandInStorage.Write(FilePath, values);
            }
        }

        public static void Set(string key, bool value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void Set(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// The files behind Preferences and SecureStorage: one JSON object of strings each, in the app's data folder
    /// (the home folder, which the stand-in phone sets to the app's own folder).
    /// </summary>
    static class StandInStorage
    {
        internal static string Folder
        {
            get
            {
                var folder = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                return string.IsNullOrEmpty(folder) ? Directory.GetCurrentDirectory() : folder;
            }
        }

        internal static Dictionary<string, string> Read(string path)
        {
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
        }

        internal static void Write(string path, Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var temp = path + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(values));
            File.Move(temp, path, true);
        }
    }
}
