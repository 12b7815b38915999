namespace ValneRio.Core.NetStandard.Models
{
	/// <summary>
	/// Sleep mode state.
	/// </summary>
	public enum SleepModeState
	{
		/// <summary>
		/// The awake.
		/// </summary>
		Awake = 0,

		/// <summary>
		/// The light sleep.
		/// </summary>
		LightSleep = 1,

		/// <summary>
		/// The deep sleep.
		/// </summary>
		DeepSleep = 2,

		/// <summary>
		/// The alive.
		/// </summary>
		Alive = 3,
		// Names the app uses for the same values.
		GetUp = Alive
	}
}
