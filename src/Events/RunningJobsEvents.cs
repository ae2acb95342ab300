/*
 * Handles the screen listing an employee's running operations. On activation it loads the active
 * and pending operations from PDCService, binds them and lets the employee toggle a selection by
 * scanning or tapping. Start, stop, break and approve each first run a server user query; a true
 * result proceeds at once, a warning opens an OK/Cancel box whose id routes the OK answer back to
 * the matching private step, and anything else shows the error. Stop and break store booking mode,
 * posting time and fresh booking lists on AL before opening the stop job screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppLogicBaseCustomization;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using BXPPSMobilePDCData;

namespace PeltaLio.Events {
	public class RunningJobsEvents : EventsBase, IRunningJobsEvents {
		/// <summary>
		/// Message box ids sent with each warning box and matched in
		/// OnMessageBoxAnsweredOKForUserQueryWarning to resume the action that raised it.
		/// </summary>
		public const string MSGBXID_ProductionOrderOperationSelection_Start = "POOS_Start";
		public const string MSGBXID_ProductionOrderOperationSelection_Stop = "POOS_Stop";
		public const string MSGBXID_ProductionOrderOperationSelection_Partial = "POOS_Partial";
		public const string MSGBXID_ProductionOrderOperationSelection_Admin = "POOS_Admin";
		/// <summary>
		/// Casts the base screen to this screen's interface; the constructor guarantees the type.
		/// </summary>
		protected IRunningJobsScreen Screen { get { return (IRunningJobsScreen)base.Screen; } }

		[CustomExposedProperty("SelectedOperation")]
		public Operation SelectedOperation { get; set; }

		public RunningJobsEvents(IRunningJobsScreen screen) : base(screen) {
			// Set here and cleared in OnUnload, so AL.RunningJobsScreen refers to this screen only
			// while it is loaded.
			AL.RunningJobsScreen = screen;
		}
		public override void OnLoad() {
			try {
				base.OnLoad();
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		public override void OnUnload() {
			try {
				base.OnUnload();
				// Cleared after base.OnUnload; if that throws, the reference stays set.
				AL.RunningJobsScreen = null;
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		public void OnLogout() {
			try {
				AL.Logout();
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		public void OnActivate() {
			try {
				// With this flag set, the list is not reloaded and the existing
				// AL.RunningJobsOperations are used to go straight to the stop job screen.
				if (AL.RunningJobsForceStopScreen) {
					// When no operations exist the helper navigates away and returns true, so the
					// flag is left set and the stop screen is not opened.
					if (!OnHandleIfNoOperationOnActivate()) {
						AL.RunningJobsForceStopScreen = false;
						AL.CurrentBookingIsReportCompletion = false;
						UI.NewStopJobScreen();
					}
				}
				else {
					// Starting each activation with an empty selection keeps it in step with the
					// freshly loaded list.
					AL.RunningJobsSelectedOperations = new List<Operation>();
					using (PDCService service= new PDCService()) {
						AL.RunningJobsOperations = service.Instance.GetActivePendingOperations(BLRequestCtx, AL.Employee.EmpNumber);
					}
					// Start is enabled only while below the limit: with a maximum of 3, two
					// running operations enable it and three disable it.
					Screen.SetStartJobButtonEnabled(AL.Employee.MaximumParallelOperations > AL.RunningJobsOperations.Count);
					Screen.SetListDataSource(AL.RunningJobsOperations);
					// Runs after binding, so an empty list logs out or opens the start job screen.
					OnHandleIfNoOperationOnActivate();
				}
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		public void OnApprovePressed() {
			try {
				Response response = null;
				using (PDCService service = new PDCService()) {
					// Query code 5 with no operation texts; the terminal id identifies the device
					// to the server.
					response = service.Instance.ExecuteProductionOrderOperationSelectionUserQuery(BLRequestCtx, 5, AL.Employee.EmpNumber, null, null, UI.GetTerminalID());
				}
				// If the service returned null, reading Result throws and the catch block reports
				// it.
				if (response.Result) _OnApprovePressed();
				else if (!string.IsNullOrEmpty(response.Warning)) {
					UI.NewMessageBoxScreen(Screen, MessageType.Warning, response.Warning, "OK", "Cancel", null, MSGBXID_ProductionOrderOperationSelection_Admin);
				}
				else {
					UI.ShowErrorMessage(response.Error);
				}
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		private void _OnApprovePressed() {
			try {
				UI.NewApproveScreen();
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		public void OnOperationIDScanned(string operationID) {
			try {
				if (!string.IsNullOrEmpty(operationID)) {
					int index = -1;
					// The index counts from 0 in list order so the screen can mark the matching
					// row.
					foreach (Operation operation in AL.RunningJobsOperations) {
						index++;
						if (operation.ScannedOperationID == operationID) {
							// The selection list is not changed here; the screen is told to select
							// or deselect the row, and membership changes only in
							// OnOperationSelected.
							if (AL.RunningJobsSelectedOperations.Contains(operation)) {
								Screen.SelectOperation(false, index, operationID);
								Screen.ClearOperation();
								Screen.FocusOnOperation();
								return;
							}
							else {
								Screen.SelectOperation(true, index, operationID);
								Screen.ClearOperation();
								Screen.FocusOnOperation();
								return;
							}
						}
					}
					// An id not in the list is treated as a new operation to start, if the
					// parallel limit allows another.
					if (AL.Employee.MaximumParallelOperations > AL.RunningJobsOperations.Count) {
						AL.StartJobScreenComesFromRunningJobs = true;
						UI.NewStartJobScreen(operationID);
					}else {
						ShowErrorMessage("OperationNotFoundOrYouCannotStartAnotherOperation", operationID);
						Screen.ClearOperation();
						Screen.FocusOnOperation();
					}
				}
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		/// <summary>
		/// Toggles membership of the first operation whose scanned id matches; an unknown id
		/// changes nothing.
		/// </summary>
		public void OnOperationSelected(string operationID) {
			try {
				int index = -1;
				foreach (Operation op in AL.RunningJobsOperations) {
					index++;
					if (op.ScannedOperationID == operationID) {
						SelectedOperation = op;
						if (AL.RunningJobsSelectedOperations.Contains(op)) {
							// Both branches leave the loop after the first match, so duplicate ids
							// toggle only the first.
							AL.RunningJobsSelectedOperations.Remove(op);
							return;
						}
						else {
							AL.RunningJobsSelectedOperations.Add(op);
							break;
						}
					}
				}
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		public void OnMessageBoxAnsweredOKForUserQueryWarning(string messageBoxId) {
			try {
				// The ids are distinct, so at most one step runs; unknown ids are ignored. These
				// calls skip the user query because its warning was already accepted.
				if (messageBoxId == MSGBXID_ProductionOrderOperationSelection_Start) _OnStartButtonClicked();
				if (messageBoxId == MSGBXID_ProductionOrderOperationSelection_Stop) _OnStopSelectedJobs();
				if (messageBoxId == MSGBXID_ProductionOrderOperationSelection_Partial) _OnBreakSelectedJobs();
				if (messageBoxId == MSGBXID_ProductionOrderOperationSelection_Admin) _OnApprovePressed();
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		private void _OnStartButtonClicked() {
			try {
				// Marks that the start job screen was opened from here, unlike the no-operation
				// path, which clears this flag.
				AL.StartJobScreenComesFromRunningJobs = true;
				UI.NewStartJobScreen();
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		public void OnStartButtonClicked() {
			try {
				Response response = null;
				using (PDCService service = new PDCService()) {
					// Query code 4 with no operation texts.
					response = service.Instance.ExecuteProductionOrderOperationSelectionUserQuery(BLRequestCtx, 4, AL.Employee.EmpNumber, null, null, UI.GetTerminalID());
				}
				if (response.Result) _OnStartButtonClicked();
				else if (!string.IsNullOrEmpty(response.Warning)) {
					UI.NewMessageBoxScreen(Screen, MessageType.Warning, response.Warning, "OK", "Cancel", null, MSGBXID_ProductionOrderOperationSelection_Start);
				}
				else {
					UI.ShowErrorMessage(response.Error);
				}
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		public void OnStopSelectedJobs() {
			try {
				// An empty selection stops here with a warning, before any server call.
				if (AL.RunningJobsSelectedOperations.Count == 0){
					ShowWarningMessage("PleaseSelectAnOperationFirst");
					return;
				}
				// Reset before the query, so the list is emptied even if the query fails or the
				// warning is cancelled.
				AL.AutoStartJobBookings= new List<PDCBooking>();
				Response response = null;
				#region Concatenate User1TextPDC adn User1TextOperation
				string concatenatedUser1TextPDC = "";
				string concatenatedUser1Operation = "";
				foreach (Operation operation in AL.RunningJobsSelectedOperations) {
					// Builds two parallel comma lists in selection order: for operations 10 (last
					// booking code containing "Setup") and 20, the texts are "0, 1" and "10, 20".
					concatenatedUser1TextPDC += (concatenatedUser1TextPDC == "" ? "" : ", ") + (operation.LastPDCBookingCode.ToString().Contains("Setup") ? "0" : "1");
					concatenatedUser1Operation += (concatenatedUser1Operation == "" ? "" : ", ") + operation.Code;
				}
				#endregion
				using (PDCService service = new PDCService()) {
					// Query code 1 receives the operation codes and the matching 0/1 flags.
					response = service.Instance.ExecuteProductionOrderOperationSelectionUserQuery(BLRequestCtx, 1, AL.Employee.EmpNumber, concatenatedUser1Operation , concatenatedUser1TextPDC, UI.GetTerminalID());
				}
				if (response.Result) _OnStopSelectedJobs();
				else if (!string.IsNullOrEmpty(response.Warning)) {
					UI.NewMessageBoxScreen(Screen, MessageType.Warning, response.Warning, "OK", "Cancel", null, MSGBXID_ProductionOrderOperationSelection_Stop);
				}
				else {
					UI.ShowErrorMessage(response.Error);
				}
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		private void _OnStopSelectedJobs() {
			try {
				// Stop and break open the same stop job screen and differ only in the booking mode
				// set here.
				AL.CurrentPDCBookingBookingMode = BookingMode.Stop;
				// Taken from server time once, so every booking created on the stop screen shares
				// this posting time.
				AL.RunningJobsPostingDateTime = AL.ServerTime;
				AL.CreatedPDCBookings = new List<PDCBooking>();
				AL.CurrentBookingIsReportCompletion = false;
				UI.NewStopJobScreen();
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		public void OnBreakSelectedJobs() {
			try {
				if (AL.RunningJobsSelectedOperations.Count == 0) {
					ShowWarningMessage("PleaseSelectAnOperationFirst");
					return;
				}
				AL.AutoStartJobBookings = new List<PDCBooking>();
				Response response = null;
				#region Concatenate User1TextPDC adn User1TextOperation
				string concatenatedUser1TextPDC = "";
				string concatenatedUser1Operation = "";
				foreach (Operation operation in AL.RunningJobsSelectedOperations) {
					concatenatedUser1TextPDC += (concatenatedUser1TextPDC == "" ? "" : ", ") + (operation.LastPDCBookingCode.ToString().Contains("Setup") ? "0" : "1");
					concatenatedUser1Operation += (concatenatedUser1Operation == "" ? "" : ", ") + operation.Code;
				}
				#endregion
				using (PDCService service = new PDCService()) {
					// Same as the stop path but with query code 2; on success the mode is Partial.
					response = service.Instance.ExecuteProductionOrderOperationSelectionUserQuery(
						BLRequestCtx,
						2,
						AL.Employee.EmpNumber,
						concatenatedUser1Operation ,
						concatenatedUser1TextPDC,
						UI.GetTerminalID());
				}
				if (response.Result) _OnBreakSelectedJobs();
				else if (!string.IsNullOrEmpty(response.Warning)) {
					UI.NewMessageBoxScreen(Screen, MessageType.Warning, response.Warning, "OK", "Cancel", null, MSGBXID_ProductionOrderOperationSelection_Partial);
				}
				else {
					UI.ShowErrorMessage(response.Error);
				}
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		private void _OnBreakSelectedJobs() {
			try {
				AL.CurrentPDCBookingBookingMode = BookingMode.Partial;
				AL.RunningJobsPostingDateTime = AL.ServerTime;
				AL.CreatedPDCBookings = new List<PDCBooking>();
				AL.CurrentBookingIsReportCompletion = false;
				UI.NewStopJobScreen();
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		/// <summary>
		/// Returns true when there are no operations and it has already navigated away; has no
		/// catch of its own, so callers' handlers report its errors.
		/// </summary>
		private bool OnHandleIfNoOperationOnActivate() {
			if (AL.RunningJobsOperations.Count == 0) {
				// With a limit of one operation, an empty list logs out; otherwise the start job
				// screen opens.
				if (AL.Employee.MaximumParallelOperations == 1) {
					OnLogout();
				}else {
					AL.StartJobScreenComesFromRunningJobs = false;
					UI.NewStartJobScreen();
				}
				return true;
			}
			return false;
		}
	}
}
