namespace ValneRio.Services
{
	/// <summary>
	/// Hardware version.
	/// </summary>
	public enum HardwareVersion
	{
		/// <summary>
		/// The HW 1.3.
		/// </summary>
		HW_1_3,

		/// <summary>
		/// The HW 1.5.
		/// </summary>
		HW_1_5,

		/// <summary>
		/// The HW 2.
		/// </summary>
		HW_2,

		/// <summary>
		/// The HW 2A.
		/// </summary>
		HW_2A,

		/// <summary>
		/// The HW 2B.
		/// </summary>
		HW_2B,

		/// <summary>
		/// The HW 2C.
		/// </summary>
		HW_2C,
	}
}
