namespace ValneRio.Core.NetStandard.Services
{
	using System;

	/// <summary>
	/// Cloud storage service.
	/// </summary>
	public interface ICloudStorageService
	{
		/// <summary>
		/// Uploads the file.
		/// </summary>
		/// <param name="localFileName">Local file name.</param>
		/// <param name="fileName">File name.</param>
		void UploadFile(string localFileName, string fileName);
		
		/// <summary>
		/// Reads the file.
		/// </summary>
		/// <param name="fileName">File name.</param>
		/// <param name="destinationFileName">Destination file name.</param>
		/// <param name="completed">Completed.</param>
		void ReadFile(string fileName, string destinationFileName, Action<string, byte[]> completed);
	}
}
