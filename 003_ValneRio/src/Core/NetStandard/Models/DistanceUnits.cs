namespace ValneRio.Core.NetStandard.Models
{
	/// <summary>
	/// Distance units.
	/// </summary>
	public enum DistanceUnits
	{
		/// <summary>
		/// The mi.
		/// </summary>
		Mi,

		/// <summary>
		/// The km.
		/// </summary>
		Km,
		// Names the app uses for the same values.
		Miles = Mi,
		IMPERIAL = Mi,
		Kilometers = Km,
		Metric = Km
	}
}
