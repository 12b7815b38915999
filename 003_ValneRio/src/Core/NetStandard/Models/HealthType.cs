namespace ValneRio.Core.NetStandard.Models
{
	/// <summary>
	/// Health type.
	/// </summary>
	public enum HealthType
	{
		/// <summary>
		/// The distance.
		/// </summary>
		Distance,

		/// <summary>
		/// The steps.
		/// </summary>
		Steps,

		/// <summary>
		/// The heartrate.
		/// </summary>
		Heartrate,

		/// <summary>
		/// The energy.
		/// </summary>
		Energy,

		/// <summary>
		/// The sleep.
		/// </summary>
		Sleep,

		/// <summary>
		/// The sport.
		/// </summary>
		Sport,

		/// <summary>
		/// The body temperature.
		/// </summary>
		Temperature
	}
}
