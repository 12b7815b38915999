/*
 * Declares the two device kinds as an enum: SC1 and SC2.
 */
namespace ValneRio.AndroidNative.Objects {
	public enum DeviceType {
		SC1,
		SC2,
	}
}
