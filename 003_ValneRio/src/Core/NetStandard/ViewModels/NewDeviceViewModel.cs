using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ValneRio.Core.NetStandard.Interfaces;
using ValneRio.Core.NetStandard.Models;
using ValneRio.Core.NetStandard.Services;

namespace ValneRio.Core.NetStandard.ViewModels
{
    /// <summary>
    /// Carries the registration through the new-device screens. Each screen gets it as JSON, edits
    /// its copy and hands it on; when editing from the settings (NewDeviceRegistration false) the
    /// copy is saved back at once.
    /// </summary>
    public class NewDeviceViewModel : BaseViewModel
    {
        /// <summary>
        /// A new view model starts with a new registration, so the screens can fill it in. The
        /// parameter name matches NewDeviceRegistration, which lets Newtonsoft rebuild the view
        /// model from its JSON.
        /// </summary>
        public NewDeviceViewModel(bool newDeviceRegistration)
        {
            NewDeviceRegistration = newDeviceRegistration;
            Registration = new Registration();
        }

        public bool NewDeviceRegistration { get; set; }

        public Registration Registration { get; set; }

        /// <summary>
        /// Set once the watch has been calibrated.
        /// </summary>
        public bool DeviceSet { get; set; }

        /// <summary>
        /// Ends the registration: it becomes the current one and is stored, so the next start finds
        /// it and opens the dashboard.
        /// </summary>
        public async Task RegisterAsync()
        {
            ContextService.Instance.Registration = Registration;
            await SaveRegistrationAsync();
        }

        /// <summary>
        /// Writes an edited copy back as the current registration and stores it.
        /// </summary>
        public async Task SaveGoalsAsync()
        {
            ContextService.Instance.Registration = Registration;
            await SaveRegistrationAsync();
        }

        /// <summary>
        /// Sends the owner's details to the cloud storage, beside the device's other files. The
        /// upload runs in the background and its failure is only logged.
        /// </summary>
        public void SendRegisterationData()
        {
            try
            {
                var localFileName = $"{SecureDataStorageRegistrationKeys.Registration}{ContextService.Instance.UserId}.txt";
                File.WriteAllText(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), localFileName), Serialize());
                DataStorageService.Instance.CloudStorageService?.UploadFile(localFileName,
                    $"{SecureDataStorageRegistrationKeys.Registration}-{ContextService.Instance.UserId}-{SecureDataStorageService.Instance.DeviceId}.data");
            }
            catch (Exception ex)
            {
                LogService.Instance.LogWrite(ex.ToString());
            }
        }

        /// <summary>
        /// Stored under the same type, id and key the start-up loads it from.
        /// </summary>
        private Task<bool> SaveRegistrationAsync()
        {
            return SecureDataStorageService.Instance.DataStorageFactory.SaveAsync(SecureDataStorageType.Registration,
                ContextService.Instance.UserId,
                SecureDataStorageRegistrationKeys.Registration.ToString(),
                Serialize());
        }

        private string Serialize()
        {
            return JsonConvert.SerializeObject(Registration, Formatting.None, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore,
                DefaultValueHandling = DefaultValueHandling.Include
            });
        }
    }
}
