namespace ValneRio.Core.NetStandard.ViewModels
{
	/// <summary>
	/// Gender type.
	/// </summary>
	public enum GenderType
	{
		/// <summary>
		/// The not set.
		/// </summary>
		NotSet,

		/// <summary>
		/// The male.
		/// </summary>
		Male,

		/// <summary>
		/// The female.
		/// </summary>
		Female,
		// Names the app uses for the same values.
		Off = NotSet
	}
}
