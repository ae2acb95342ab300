/*
 * Callbacks for employee login, including a forced login and continuing after a warning box.
 */
namespace PeltaLio.EventInterfaces {
	public interface ILoginEvents {
		void OnActivate();
		void OnBacktToMainMenu();
		void OnButtonLoginPressed();
		void OnClearEmployee();
		void OnEmployeeIDScanned(string employeeID);
		void OnForceButtonLoginPressed();
		void OnLoad();
		/// <summary>
		/// Receives the id given when the box was opened, to resume the matching step.
		/// </summary>
		void OnMessageBoxAnsweredOKToWarningResultUserQueries(string messageBoxId);
		void OnUnload();
	}
}
