/*
 * Keeps small string key-value maps on disk, one compact JSON object per file in the Personal
 * folder, with the file named by storage type and id. Save reads the whole file, sets one key and
 * rewrites it; Load reads the file and returns one key; Delete removes the file with all its keys.
 * Failures are logged and become an empty string or a no-op, and an empty id or key does nothing.
 */
namespace ValneRio.AndroidNative.Utils
{
	using Newtonsoft.Json;
	using ValneRio.Core.NetStandard.Interfaces;
	using ValneRio.Core.NetStandard.Services;
	using System;
	using System.Collections.Generic;
	using System.IO;

	public class DataStorageFactory : IDataStorageFactory
	{
		#region Private Methods

		private string GetKey(DataStorageType dataStorageType, string id)
		{
			// The enum member's name followed directly by id with no separator: a member named
			// Profile with id "7" gives the file Profile7.txt.
			return string.Format("{0}{1}", dataStorageType, id);
		}

		#endregion

		#region Public Methods

		public string Load(DataStorageType dataStorageType, string id, string key)
		{
			try
			{
				if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(key))
				{
					return string.Empty;
				}

				var keyStorage = GetKey(dataStorageType, id);
				var path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), $"{keyStorage}.txt");

				string result = string.Empty;

				// A missing file throws here; it is logged and result stays empty, so Load returns
				// an empty string.
				try
				{
					using (var reader = File.OpenText(path))
					{
						result = reader.ReadToEnd();
					}
				}
				catch (Exception ex)
				{
					LogService.Instance.LogWrite($"{ex}");
				}

				if (string.IsNullOrEmpty(result))
				{
					return string.Empty;
				}

				var items = new Dictionary<string, string>();

				if (!string.IsNullOrEmpty(result))
				{
					try
					{
						items = JsonConvert.DeserializeObject<Dictionary<string, string>>(result);
					}
					catch
					{
						items = new Dictionary<string, string>();
					}
				}

				// A file holding the JSON literal null deserializes to null rather than throwing.
				if (items == null)
				{
					return string.Empty;
				}

				if (items.ContainsKey(key))
				{
					return items[key];
				}

				return string.Empty;
			}
			catch (Exception ex)
			{
				LogService.Instance.AppCenter.TrackError(ex);
				return string.Empty;
			}
		}

		public void Save(DataStorageType dataStorageType, string id, string key, string value)
		{
			try
			{
				if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(key))
				{
					return;
				}

				var keyStorage = GetKey(dataStorageType, id);
				var path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), $"{keyStorage}.txt");

				string result = string.Empty;

				try
				{
					// If reading fails, or the content does not parse below, Save starts from an
					// empty map, and the rewrite then keeps only the new key.
					result = File.ReadAllText(path);
				}
				catch (Exception ex)
				{
					LogService.Instance.LogWrite($"{ex}");
				}

				var items = new Dictionary<string, string>();

				if (!string.IsNullOrEmpty(result))
				{
					try
					{
						items = JsonConvert.DeserializeObject<Dictionary<string, string>>(result);
					}
					catch
					{
						items = new Dictionary<string, string>();
					}
				}

				if (items == null)
				{
					return;
				}

				if (items.ContainsKey(key))
				{
					items[key] = value;
				}
				else
				{
					items.Add(key, value);
				}

				result = JsonConvert.SerializeObject(items, Formatting.None, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Include });

				try
				{
					File.WriteAllText(path, result);
				}
				catch (Exception ex)
				{
					LogService.Instance.LogWrite($"{ex}");
				}
			}
			catch (Exception ex)
			{
				LogService.Instance.AppCenter?.TrackError(ex);
			}
		}

		public void Delete(DataStorageType dataStorageType, string id)
		{
			if (string.IsNullOrEmpty(id))
			{
				return;
			}

			var keyStorage = GetKey(dataStorageType, id);
			var path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), $"{keyStorage}.txt");

			try
			{
				// Removes every key stored under this type and id at once; File.Delete does not
				// throw when the file is already absent.
				File.Delete(path);
			}
			catch (Exception ex)
			{
				LogService.Instance.LogWrite($"{ex}");
			}
		}

		#endregion
	}
}
