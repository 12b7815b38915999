namespace ValneRio.Core.NetStandard.Services
{
	using ValneRio.Core.NetStandard.Interfaces;

	/// <summary>
	/// Secure data storage service.
	/// </summary>
	public interface ISecureDataStorageService
	{
		/// <summary>
		/// Initialize the specified dataStorageFactory.
		/// </summary>
		/// <param name="dataStorageFactory">Data storage factory.</param>
		void Initialize(ISecureDataStorageFactory dataStorageFactory);
		
		/// <summary>
		/// Gets or sets the data storage factory.
		/// </summary>
		/// <value>The data storage factory.</value>
		ISecureDataStorageFactory DataStorageFactory { get; }

		/// <summary>
		/// Gets or sets the device identifier.
		/// </summary>
		/// <value>The device identifier.</value>
		string DeviceId { get; set; }

		/// <summary>
		/// Gets or sets the name of the device.
		/// </summary>
		/// <value>The name of the device.</value>
		string DeviceName { get; set; }

		/// <summary>
		/// Gets or sets the type of the hardware.
		/// </summary>
		/// <value>The type of the hardware.</value>
		int HardwareType { get; set; }
	}
}
