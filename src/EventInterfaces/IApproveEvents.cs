/*
 * Declares the callbacks a screen raises into its event handler: lifecycle hooks, scanned filter
 * values, filter checkbox toggles, chooser results, selection changes and button presses. The
 * implementer receives raw input and decides how to validate and apply it.
 */
using BXPPSMobilePDCData;

namespace PeltaLio.EventInterfaces {
	public interface IApproveEvents {
		void OnActivate();
		void OnCancelPressed();
		/// <summary>
		/// Scanned dates arrive typed as object, so the implementer must convert them before
		/// filtering.
		/// </summary>
		void OnDateFromScanned(object dateFrom);
		void OnDateToScanned(object dateTo);
		void OnDetailsPressed();
		void OnEmployeeIDScanned(string employeeID);
		void OnItemSelectedByChooser(string id, object item);
		void OnLoad();
		void OnModifyPressed();
		void OnOpenEmployeeCFL();
		void OnOpenWorkCenterCFL();
		void OnOperationIDScanned(string operationID);
		void OnRefreshPDCBookings();
		void OnSelectedBookingChanged(PDCBooking pdcBooking);
		void OnSetApprovedChecked(bool value);
		void OnSetErrorChecked(bool value);
		void OnSetProcessedChecked(bool value);
		void OnSetRejectedChecked(bool value);
		void OnSetUnapprovedChecked(bool value);
		void OnTimeOut();
		void OnUnload();
		void OnProductionOrderScanned(string prodOrder);
		void OnWorkCenterCodeScanned(string workCenterCode);
		void OnCompletePressed();
	}
}
