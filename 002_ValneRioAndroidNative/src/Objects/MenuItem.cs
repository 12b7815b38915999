using ValneRio.AndroidNative.UI.Views;
using ValneRio.Core.NetStandard.Models;

namespace ValneRio.AndroidNative.Objects {
	/// <summary>
	/// Kinds of item shown in a watch menu. Values run from 0 in declaration order.
	/// </summary>
	public enum MenuWatchItemType {
		Time,
		SubDial,
		Item3,
		Item4
	}
}

namespace ValneRio.AndroidNative {
	public enum MenuItemType {
		/// <summary>
		/// CLOSED is set to -1 so that Dashboard takes 0 and the following entries count up from
		/// there. Reordering the entries changes their numbers.
		/// </summary>
		CLOSED = -1,
		Dashboard,
		RegisterYourWatch,
		BodyMeasurements,
		Goals,
		ConnectWatch,
		Calibrate,
		TimeSetup,
		Alarm,
		TimeAutoSync,
		ResetDailySteps,
		AllowHealthDataAccess,
		Settings,
		GeneralConditions,
		Support,
		FirmwareUpdate
	}

	/// <summary>
	/// One row of a menu list: its title, a drawable id for the icon (0 for none), and whether it
	/// is shown as disabled.
	/// </summary>
	public class MenuItem {
		public string Title { get; set; }
		public int Icon { get; set; }
		public bool Disabled { get; set; }
	}
}
