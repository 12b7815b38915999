namespace ValneRio.Services
{
	using System.Collections.Generic;
	using System.Threading.Tasks;

	/// <summary>
	/// Deserializer.
	/// </summary>
	public interface IDeserializer
	{
		/// <summary>
		/// Deserializes the properties async.
		/// </summary>
		/// <returns>The properties async.</returns>
		Task<IDictionary<string, object>> DeserializePropertiesAsync();
		
		/// <summary>
		/// Serializes the properties async.
		/// </summary>
		/// <returns>The properties async.</returns>
		/// <param name="properties">Properties.</param>
		Task SerializePropertiesAsync(IDictionary<string, object> properties);
	}
}
