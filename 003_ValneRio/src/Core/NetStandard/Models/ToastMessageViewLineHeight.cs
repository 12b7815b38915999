namespace ValneRio.Core.NetStandard.Models
{
	/// <summary>
	/// Toast message view line height.
	/// </summary>
	public enum ToastMessageViewLineHeight
	{
		/// <summary>
		/// The normal.
		/// </summary>
		Normal,

		/// <summary>
		/// The higher.
		/// </summary>
		Higher,
		// Names the app uses for the same values.
		Default = Normal,
		Big = Higher
	}
}
