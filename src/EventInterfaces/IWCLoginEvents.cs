/*
 * Declares WC login handlers: a scanned employee ID, normal and forced login, clearing the
 * employee, and returning to the main menu.
 */
namespace PeltaLio.EventInterfaces
{
    public interface IWCLoginEvents
    {
        void OnActivate();

        void OnBacktToMainMenu();

        void OnButtonLoginPressed();

        void OnClearEmployee();

        void OnEmployeeIDScanned(string employeeID);

        void OnForceButtonLoginPressed();

        void OnLoad();

        void OnUnload();
    }
}
