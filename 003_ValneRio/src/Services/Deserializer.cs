/*
 * Persists a string-to-object dictionary in the application's isolated storage as binary XML
 * written by DataContractSerializer. Loading runs on the thread pool and returns null for a
 * missing, empty or unreadable file. Saving copies the dictionary and writes the copy to a .tmp
 * file. Only after a complete write does it delete the old file and rename the temp file, so a
 * failed write leaves the previous file in place. Serialization errors and errors during that
 * final swap are swallowed.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using System.IO.IsolatedStorage;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.Services
{
    class Deserializer: IDeserializer
    {

        /// <summary>
        /// One name is used for both reading and writing; the .tmp suffix is added for the staging
        /// copy.
        /// </summary>
        private const string PropertyStoreFile = "RensavelSerializer.log";

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            return Task.Run<IDictionary<string, object>>(() =>
            {
                using (var storageFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // OpenOrCreate turns a missing file into an empty one, which the length check
                    // below turns into null.
                    using (IsolatedStorageFileStream fileStream =
                        storageFile.OpenFile(PropertyStoreFile, FileMode.OpenOrCreate))
                    {
                        // XmlDictionaryReaderQuotas.Max lifts the binary reader's default limits,
                        // such as depth and string length.
                        using (XmlReader reader = XmlDictionaryReader.CreateBinaryReader(fileStream, XmlDictionaryReaderQuotas.Max))
                        {
                            // quick return If the file has no length
                            if (fileStream.Length == 0)
                            {
                                return null;
                            }
                            try
                            {
                                // The serializer type must match the one used when saving,
                                // otherwise ReadObject throws and the catch leads to the null
                                // return.
                                DataContractSerializer dataDeSerializer = new DataContractSerializer(typeof(Dictionary<string, object>));

                                return (IDictionary<string, object>)dataDeSerializer.ReadObject(reader);
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                }
                return null;
            });
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            // The dictionary is copied on the calling thread, so later adds or removes by the
            // caller don't reach the background write; the stored objects themselves are shared.
            properties = new Dictionary<string, object>(properties);
            return Task.Run(() =>
            {
                bool didPersist = false;
                using (IsolatedStorageFile storageFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // FileMode.Create truncates any .tmp left from an earlier attempt.
                    using (IsolatedStorageFileStream fileStream = storageFile.OpenFile(PropertyStoreFile + ".tmp", FileMode.Create))
                    {
                        using (XmlDictionaryWriter writer = XmlDictionaryWriter.CreateBinaryWriter(fileStream))
                        {
                            try
                            {
                                DataContractSerializer dataSerializer = new DataContractSerializer(typeof(Dictionary<string, object>));
                                dataSerializer.WriteObject(writer, properties);
                                writer.Flush();

                                // This flag is set only after both the write and the flush
                                // succeed. Values of types the serializer can't handle throw and
                                // leave it false.
                                didPersist = true;
                            }
                            catch (Exception)
                            {

                            }
                        }
                    }
                }

                // if the prop saved to .tmp file OK, do "commit": delete old file, rename .tmp
                if (!didPersist)
                {
                    return;
                }
                using (var storageFile = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    try
                    {
                        // The old file is deleted first because MoveFile won't overwrite an
                        // existing destination.
                        if (storageFile.FileExists(PropertyStoreFile))
                        {
                            storageFile.DeleteFile(PropertyStoreFile);
                        }

                        storageFile.MoveFile(PropertyStoreFile + ".tmp", PropertyStoreFile);
                    }
                    catch (Exception)
                    {

                    }
                }
            });
        }

    }
}
