/*
 * Declares small enums for activities: contact picker filters, keyboard visibility, menu group and
 * item keys, and slide transition direction.
 */
namespace ValneRio.AndroidNative.UI.Activities {
	public enum DeviceContactSelectorMode {
		AllContacts,
		ContactWithEmail,
		ContactWithPhone
	}

	public enum KeyboardState {
		Unknown,
		Shown,
		Hidden
	}

	public enum MenuGroupKey {
		Default
	}

	public enum MenuItemKey {
		Test,
		Done
	}

	public enum TransitionAnimationMode {
		Left,
		Right
	}
}
