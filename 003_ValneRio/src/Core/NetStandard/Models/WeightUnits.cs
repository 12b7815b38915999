namespace ValneRio.Core.NetStandard.Models
{
	/// <summary>
	/// Weight units.
	/// </summary>
	public enum WeightUnits
	{
		/// <summary>
		/// The lbs.
		/// </summary>
		Lbs,

		/// <summary>
		/// The kg.
		/// </summary>
		Kg,
		// Names the app uses for the same values.
		Pounds = Lbs,
		Kilograms = Kg
	}
}
