namespace ValneRio.Core.NetStandard.Models
{
	/// <summary>
	/// Sport mode state.
	/// </summary>
	public enum SportModeState
	{
		/// <summary>
		/// The realtime.
		/// </summary>
		Realtime = 0,

		/// <summary>
		/// The sport mode start.
		/// </summary>
		SportModeStart = 1,

		/// <summary>
		/// The sport mode end.
		/// </summary>
		SportModeEnd = 2,

		/// <summary>
		/// The sport mode running.
		/// </summary>
		SportModeRunning = 3
	}
}
