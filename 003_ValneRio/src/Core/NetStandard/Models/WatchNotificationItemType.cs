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
		Carry,
		Shot,
		Discipline,
		FitnessTest,
		None = NotSet,
		Grid = NotSet,
		Player = Contact,
		AllMessages = AllNotifications,
		AllSMS = AllNotifications
	}
}
