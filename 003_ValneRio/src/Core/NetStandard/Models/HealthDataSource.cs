namespace ValneRio.Core.NetStandard.Models
{
	/// <summary>
	/// Health data source.
	/// </summary>
	public enum HealthDataSource
	{
		/// <summary>
		/// The rensavel.
		/// </summary>
		Rensavel,
		Sequent,
		Device = Rensavel
	}
}
