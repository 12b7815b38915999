namespace ValneRio.Core.NetStandard.Models
{
	/// <summary>
	/// Watch notification item position.
	/// </summary>
	public enum WatchNotificationItemPosition
	{
		/// <summary>
		/// The not set.
		/// </summary>
		NotSet,

		/// <summary>
		/// The 01.
		/// </summary>
		_01,

		/// <summary>
		/// The 02.
		/// </summary>
		_02,

		/// <summary>
		/// The 03.
		/// </summary>
		_03,

		/// <summary>
		/// The 04.
		/// </summary>
		_04,

		/// <summary>
		/// The 05.
		/// </summary>
		_05,

		/// <summary>
		/// The 06.
		/// </summary>
		_06,

		/// <summary>
		/// The 07.
		/// </summary>
		_07,

		/// <summary>
		/// The 08.
		/// </summary>
		_08,

		/// <summary>
		/// The 09.
		/// </summary>
		_09,

		/// <summary>
		/// The 10.
		/// </summary>
		_10,

		/// <summary>
		/// The 11.
		/// </summary>
		_11,

		/// <summary>
		/// The 12.
		/// </summary>
		_12
	}
}
