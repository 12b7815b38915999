namespace ValneRio.Core.NetStandard.Models
{
	/// <summary>
	/// Chart data type.
	/// </summary>
	public enum ChartDataType
	{
		/// <summary>
		/// The steps.
		/// </summary>
		Steps,

		/// <summary>
		/// The sleep.
		/// </summary>
		Sleep,

		/// <summary>
		/// The H.
		/// </summary>
		HR
	}
}
