/*
 * Callbacks for a log screen: lifecycle, activation, time-out and done.
 */
namespace PeltaLio.EventInterfaces {
	public interface IPTMLogEvents {
		void OnActivate();
		void OnDonePressed();
		void OnLoad();
		void OnTimeOut();
		void OnUnload();
	}
}
