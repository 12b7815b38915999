/*
 * Keeps string key-value pairs in Xamarin.Essentials SecureStorage, grouping every pair for one
 * storage type and id into a single entry. Each entry holds a Xamarin.Auth Account serialized to
 * JSON, and its Properties dictionary carries the pairs. SaveAsync therefore does a
 * read-modify-write of the whole entry, while LoadAsync reads one property from it. Delete drops
 * the whole entry for a type and id at once. Load and save failures are sent to App Center and
 * turned into an empty result or false.
 */
using Newtonsoft.Json;
using ValneRio.AndroidNative;
using ValneRio.Core.NetStandard.Interfaces;
using ValneRio.Core.NetStandard.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Auth;
using Xamarin.Essentials;

namespace ValneRio.AndroidNative.Utils
{
    public class SecureDataStorageFactory : ISecureDataStorageFactory
    {
        /// <summary>
        /// Builds the SecureStorage entry name: type "X" with id "42" gives "X_42", and an empty id
        /// gives just "X"; LoadAsync and SaveAsync reject empty ids, so only Delete can produce the
        /// bare type name.
        /// </summary>
        private string GetKey(SecureDataStorageType dataStorageType, string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return dataStorageType.ToString();
            }

            return $@"{dataStorageType}_{id}";
        }

        public async Task<string> LoadAsync(SecureDataStorageType dataStorageType, string id, string key)
        {
            // A missing id or key yields an empty string without touching storage.
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(key))
            {
                return string.Empty;
            }

            try
            {
                var value = await SecureStorage.GetAsync(GetKey(dataStorageType, id));
                if (string.IsNullOrEmpty(value)) { return string.Empty; }

                var keyValues = JsonConvert.DeserializeObject<Account>(value);
                if (keyValues == null) { return string.Empty; }

                var result = string.Empty;
                // When the key is absent, TryGetValue sets result to null, so the caller gets null
                // rather than the empty string assigned above.
                keyValues.Properties.TryGetValue(key, out result);
                return result;
            }
            catch (Exception ex)
            {
                LogService.Instance.AppCenter?.TrackError(ex);
                return string.Empty;
            }
        }

        public async Task<bool> SaveAsync(SecureDataStorageType dataStorageType, string id, string key, string value)
        {
            // A missing id or key counts as success even though nothing is written.
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(key))
            {
                return true;
            }

            try
            {
                var originalValue = await SecureStorage.GetAsync(GetKey(dataStorageType, id));

                Account keyValues = null;
                if (!string.IsNullOrEmpty(originalValue))
                {
                    keyValues = JsonConvert.DeserializeObject<Account>(originalValue);
                }

                // A missing, empty or JSON-null entry starts a fresh Account, so the first save
                // for an id creates the entry.
                keyValues = keyValues ?? new Account();

                // An existing key is overwritten and a new key is added, while the other pairs in
                // the same entry are kept.
                if (keyValues.Properties.ContainsKey(key))
                {
                    keyValues.Properties[key] = value;
                }
                else
                {
                    keyValues.Properties.Add(key, value);
                }

                var newValue = JsonConvert.SerializeObject(keyValues, Formatting.None,
                        new JsonSerializerSettings 
                        { 
                            NullValueHandling = NullValueHandling.Ignore,
                            DefaultValueHandling = DefaultValueHandling.Include,
                        });

                // The whole entry is rewritten with all of its pairs, so every save costs a full
                // read and a full write.
                await SecureStorage.SetAsync(GetKey(dataStorageType, id), newValue);
                return true;
            }
            catch (Exception e)
            {
                LogService.Instance.AppCenter?.TrackError(e);
                return false;
            }
        }

        public void Delete(SecureDataStorageType dataStorageType, string id)
        {
            // Not wrapped in a try, so any storage error reaches the caller.
            SecureStorage.Remove(GetKey(dataStorageType, id));
        }
    }
}
