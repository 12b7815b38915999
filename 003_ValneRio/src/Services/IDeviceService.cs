namespace ValneRio.Services
{
	using System;

	/// <summary>
	/// Device service.
	/// </summary>
	public interface IDeviceService
	{
		/// <summary>
		/// Begins the invoke on main thread.
		/// </summary>
		/// <param name="action">Action.</param>
		void BeginInvokeOnMainThread(Action action);
	}
}
