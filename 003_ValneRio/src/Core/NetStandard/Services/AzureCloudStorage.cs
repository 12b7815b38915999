/*
 * Downloads files from and uploads files to the device's folder in Azure blob storage, moving data
 * between blobs and files in the local MyDocuments folder. Both operations return at once and do
 * the transfer on a thread-pool task, and both are skipped while BLEService reports a firmware
 * update. The blob path is built the same way in both, from the "storage" container, the
 * "Rensavel" prefix and the current DeviceId. A download records its file names and callback in
 * two dictionaries before it starts.
 */
namespace ValneRio.Core.NetStandard.Services;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using ValneRio.Services;


public class AzureCloudStorage : ICloudStorageService
{
    /// <summary>
    /// Connection string used to create a new BlobServiceClient on every transfer. The setting
    /// VALNERIO_BLOB points it at another store; the value below is the default.
    /// </summary>
    private static readonly string CS = Environment.GetEnvironmentVariable("VALNERIO_BLOB") ?? @"BlobEndpoint=https://blob.storage.example/;QueueEndpoint=https://queue.storage.example/;FileEndpoint=https://file.storage.example/;TableEndpoint=https://table.storage.example/;SharedAccessSignature=YOUR_SAS_TOKEN";
    /// <summary>
    /// Maps both the remote and the local name of a download to its completion callback.
    /// </summary>
    private readonly Dictionary<string, Action<string, byte[]>> actionDictionary = new Dictionary<string, Action<string, byte[]>>();
    /// <summary>
    /// Maps each download name to its counterpart, in both directions.
    /// </summary>
    private readonly Dictionary<string, string> fileDictionary = new Dictionary<string, string>();
    public AzureCloudStorage()
    {
    }

    public void ReadFile(string fileName, string destinationFileName, Action<string, byte[]> completed)
    {
        // During a firmware update the callback fires at once with null arguments, so callers must
        // handle a null file name.
        if (BLEService.Instance.FWUpdate)
        {
            completed(null, null);
            return;
        }

        // The method returns before the download runs. On failure the exception is logged and the
        // callback fires with null arguments, as during a firmware update.
        Task.Run(() =>
        {
            try
            {

                // Old entries are removed first because Dictionary.Add throws on a key that is
                // already present. Downloads run on their own tasks, so the dictionaries are
                // changed under a lock.
                lock (this.actionDictionary)
                {
                    if (this.actionDictionary.ContainsKey(destinationFileName))
                        this.actionDictionary.Remove(destinationFileName);
                    if (this.actionDictionary.ContainsKey(fileName))
                        this.actionDictionary.Remove(fileName);
                    if (this.fileDictionary.ContainsKey(fileName))
                        this.fileDictionary.Remove(fileName);
                    if (this.fileDictionary.ContainsKey(destinationFileName))
                        this.fileDictionary.Remove(destinationFileName);

                    this.actionDictionary.Add(destinationFileName, completed);
                    this.actionDictionary.Add(fileName, completed);
                    this.fileDictionary.Add(fileName, destinationFileName);
                    this.fileDictionary.Add(destinationFileName, fileName);
                }

                var blobService = new Azure.Storage.Blobs.BlobServiceClient(CS);

                Azure.Response<Azure.Storage.Blobs.Models.BlobDownloadInfo> result;

                // Get a reference to a container
                var container = blobService.GetBlobContainerClient("storage");
                Debug.WriteLine("Container=" + container.ToString());

                // Get a reference to a blob
                var blob = container.GetBlobClient(
                    "Rensavel/" + SecureDataStorageService.Instance.DeviceId + "/" + fileName);

                // This is a blocking download, which is acceptable here because it runs on the
                // background task.
                result = blob.Download();

                using (var fileStream = System.IO.File.Create(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), destinationFileName)))
                {
                    result.Value.Content.CopyTo(fileStream);
                    fileStream.Close();
                }

                // The callback receives the local file name and null bytes, since the content is
                // already on disk.
                completed?.Invoke(destinationFileName, null);
            }
            catch (Exception ex)
            {
                LogService.Instance.LogWrite(ex.ToString());
                completed?.Invoke(null, null);
            }
        });
    }
    /// <summary>
    /// Uploads MyDocuments/localFileName to the device's blob named fileName. During a firmware
    /// update the call does nothing and signals nothing.
    /// </summary>
    public void UploadFile(string localFileName, string fileName)
    {
        if (BLEService.Instance.FWUpdate)
        {
            return;
        }

        Task.Run(() =>
        {
            try
            {
                var blobService = new Azure.Storage.Blobs.BlobServiceClient(CS);

                // Get a reference to a container

                var container = blobService.GetBlobContainerClient("storage");

                Debug.WriteLine("Container(UPLOAD)=" + container.ToString());

                // Get a reference to a blob

                var blob = container.GetBlobClient(
                    "Rensavel/" + SecureDataStorageService.Instance.DeviceId + "/" + fileName);

                // The whole local file is read into memory before the upload starts.
                using (var readStream = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(System.IO.Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), localFileName))))
                {
                    // Passing true overwrites any existing blob with the same name.
                    var response = blob.Upload(readStream, true);

                    LogService.Instance.LogWrite("CloudStorage.Upload.Success");
                }
            }
            catch (Exception ex)
            {
                LogService.Instance.LogWrite(ex.ToString());
            }
        });
    }
}
