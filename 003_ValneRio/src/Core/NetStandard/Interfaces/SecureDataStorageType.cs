namespace ValneRio.Core.NetStandard.Interfaces
{
	/// <summary>
	/// Secure data storage type.
	/// </summary>
	public enum SecureDataStorageType
	{
		/// <summary>
		/// The registration.
		/// </summary>
		Registration,

		/// <summary>
		/// The device.
		/// </summary>
		Device,

		/// <summary>
		/// The healt API.
		/// </summary>
		HealtApi,

		/// <summary>
		/// The watch notification.
		/// </summary>
		WatchNotification,
		Goals,
		UiSettings,
		Settings = Device
	}

	/// <summary>
	/// Secure data storage registration keys.
	/// </summary>
	public enum SecureDataStorageRegistrationKeys
	{
		/// <summary>
		/// The registration data.
		/// </summary>
		RegistrationData,

		/// <summary>
		/// The device identifier.
		/// </summary>
		DeviceId,

		/// <summary>
		/// The last sync date.
		/// </summary>
		LastSyncDate,

		/// <summary>
		/// The last sync value.
		/// </summary>
		LastSyncValue,

		/// <summary>
		/// The last sync date UI.
		/// </summary>
		LastSyncDateUI,
		// Names the app uses for the same values.
		Registration = RegistrationData,
		LastSyncDateUTC = LastSyncDate,
		LastSyncSteps = LastSyncValue,
		LastUsedSyncDateUTC = LastSyncDateUI
	}

	/// <summary>
	/// Secure data storage healt API keys.
	/// </summary>
	public enum SecureDataStorageHealtApiKeys
	{
		/// <summary>
		/// The last healt API downloaded date.
		/// </summary>
		LastHealtApiDownloadedDate
	}

	/// <summary>
	/// Secure data storage watch notification keys.
	/// </summary>
	public enum SecureDataStorageWatchNotificationKeys
	{
		/// <summary>
		/// The notification data.
		/// </summary>
		NotificationData
	}
}
