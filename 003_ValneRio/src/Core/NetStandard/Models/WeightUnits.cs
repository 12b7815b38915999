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
		Kg
	}
}
