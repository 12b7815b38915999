namespace ValneRio.Core.NetStandard.Services
{
	/// <summary>
	/// Period data type.
	/// </summary>
	public enum PeriodDataType
	{
		/// <summary>
		/// The not set.
		/// </summary>
		NotSet,

		/// <summary>
		/// The day.
		/// </summary>
		Day,

		/// <summary>
		/// The week.
		/// </summary>
		Week,

		/// <summary>
		/// The month.
		/// </summary>
		Month,

		/// <summary>
		/// The year.
		/// </summary>
		Year,
		// Names the app uses for the same values.
		Daily = Day,
		Weekly = Week,
		Monthly = Month,
		Yearly = Year,
		PeriodDataDay = Day,
		PeriodDataWeek = Week,
		PeriodDataMonth = Month,
		PeriodDataYear = Year,
		WorkWeek = Week
	}
}
