namespace ValneRio.Core.NetStandard.Services
{
	using ValneRio.Core.NetStandard.Interfaces;

	/// <summary>
	/// Data storage service.
	/// </summary>
	public interface IDataStorageService
	{
		/// <summary>
		/// Initialize the specified dataStorageFactory.
		/// </summary>
		/// <param name="dataStorageFactory">Data storage factory.</param>
		/// <param name="cloudStorageService">Cloud storage service.</param>
		void Initialize(IDataStorageFactory dataStorageFactory, ValneRio.Core.NetStandard.Services.ICloudStorageService cloudStorageService);
		
		/// <summary>
		/// Gets or sets the data storage factory.
		/// </summary>
		/// <value>The data storage factory.</value>
		IDataStorageFactory DataStorageFactory { get; }

		/// <summary>
		/// Gets the cloud storage service.
		/// </summary>
		/// <value>The cloud storage service.</value>
		ValneRio.Core.NetStandard.Services.ICloudStorageService CloudStorageService { get; }
	}
}
