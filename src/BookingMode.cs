/*
 * Booking modes; stopping and breaking jobs set Stop or Partial.
 */
namespace PeltaLio {
	public enum BookingMode {
		Partial,
		Start,
		Stop,
		Modify,
		View,
	}
}
