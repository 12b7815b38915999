namespace ValneRio.Core.NetStandard.Models
{
	/// <summary>
	/// Toast message view type.
	/// </summary>
	public enum ToastMessageViewType
	{ 
		/// <summary>
		/// The test.
		/// </summary>
		Test,

		/// <summary>
		/// The email.
		/// </summary>
		Email,

		/// <summary>
		/// The export.
		/// </summary>
		Export,

		/// <summary>
		/// The device connection.
		/// </summary>
		DeviceConnection,

		/// <summary>
		/// The no paired device.
		/// </summary>
		NoPairedDevice,

		/// <summary>
		/// The connected.
		/// </summary>
		Connected,

		/// <summary>
		/// The double tap to activate.
		/// </summary>
		DoubleTapToActivate,

		/// <summary>
		/// The cannot connect health API.
		/// </summary>
		CannotConnectHealthApi,

		/// <summary>
		/// The not set.
		/// </summary>
		NotSet,

		/// <summary>
		/// The select gender.
		/// </summary>
		SelectGender,

		/// <summary>
		/// The registration validation.
		/// </summary>
		RegistrationValidation,
		Rectangle,
		FullWidth,
		Animated,
		Alert,
		ErrorIcon,
		CogIcon,
		IconAndText = RegistrationValidation
	}
}
