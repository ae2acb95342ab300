/*
 * Callbacks for employee login and logout with a reason, chosen by scan or chooser, plus opening
 * the log.
 */
using BXPPSMobilePDCData;

namespace PeltaLio.EventInterfaces {
	public interface IPTMEvents {
		void OnActivate();
		void OnCancelPressed();
		void OnEmployeeNameScanned(string employeeID);
		void OnLoad();
		void OnLoginPressed();
		void OnLogoutPressed();
		void OnReasonCFLPressed();
		void OnReasonScanned(string reasonCode);
		void OnResonSelectedByChooser(Reason reason);
		void OnTimeOut();
		void OnUnload();
		void OnLogPressed();
	}
}
