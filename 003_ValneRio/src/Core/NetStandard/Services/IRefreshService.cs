namespace ValneRio.Core.NetStandard.Services
{
	/// <summary>
	/// Refresh service operation.
	/// </summary>
	public enum RefreshServiceOperation
	{
		/// <summary>
		/// The not set.
		/// </summary>
		NotSet, 

		/// <summary>
		/// The create.
		/// </summary>
		Create, 

		/// <summary>
		/// The update.
		/// </summary>
		Update, 

		/// <summary>
		/// The delete.
		/// </summary>
		Delete
	}

	/// <summary>
	/// Refresh service item type.
	/// </summary>
	public enum RefreshServiceItemType
	{
		/// <summary>
		/// The test.
		/// </summary>
		Test,
	}
}
