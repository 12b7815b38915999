namespace ValneRio.Core.NetStandard.Models
{
	/// <summary>
	/// Watch notification item type.
	/// </summary>
	public enum WatchNotificationItemType
	{
		/// <summary>
		/// The not set.
		/// </summary>
		NotSet,

		/// <summary>
		/// The contact.
		/// </summary>
		Contact,

		/// <summary>
		/// The twitter.
		/// </summary>
		Twitter,

		/// <summary>
		/// The facebook.
		/// </summary>
		Facebook,

		/// <summary>
		/// All calls.
		/// </summary>
		AllCalls,

		/// <summary>
		/// The all notifications.
		/// </summary>
		AllNotifications,
		AddContact,
		Grid,
		Player,
		Carry,
		Shot,
		Discipline,
		FitnessTest,
		None = NotSet,
		AllMessages = AllNotifications,
		AllSMS = AllNotifications
	}
}
