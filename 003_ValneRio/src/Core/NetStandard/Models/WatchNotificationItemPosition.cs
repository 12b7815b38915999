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
		_12,
		// Names the app uses for the same values.
		None = NotSet,
		_1 = _01,
		_2 = _02,
		_3 = _03,
		_4 = _04,
		_5 = _05,
		_6 = _06,
		_7 = _07,
		_8 = _08,
		_9 = _09,
		One = _01,
		Two = _02,
		Three = _03,
		Four = _04,
		Five = _05,
		Six = _06,
		Seven = _07,
		Eight = _08,
		Nine = _09,
		Ten = _10,
		Eleven = _11,
		Twelve = _12,
		P01 = _01,
		P02 = _02,
		P03 = _03,
		P04 = _04,
		P05 = _05,
		P06 = _06,
		P07 = _07,
		P08 = _08,
		P09 = _09,
		P10 = _10,
		P11 = _11,
		P12 = _12
	}
}
