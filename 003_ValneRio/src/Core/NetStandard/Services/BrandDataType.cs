namespace ValneRio.Core.NetStandard.Services
{
	/// <summary>
	/// Brand data type.
	/// </summary>
	public enum BrandDataType
	{
		/// <summary>
		/// The light.
		/// </summary>
		Light,

		/// <summary>
		/// The dark.
		/// </summary>
		Dark,
		// Names the app uses for the same values.
		Rensavel = Dark
	}
}
