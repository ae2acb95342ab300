/*
 * Declares the contract for an employee login screen: filling and focusing the employee ID,
 * reporting the logged-in employee, enabling the main menu button and closing.
 */
using BXPPSMobilePDCData;

namespace PeltaLio.Screens
{
    public interface IWCLoginScreen : IBXPPSMobilePDCScreenBase, AppLogicBaseInterfaces.IMScreenServices, AppLogicBaseCustomization.IMScreenCustomizationServices
    {
		void FillEmployee(Employee employee);
		void FocusOnEmployeeID();
		void EmployeeLoggedIn(Employee employee);
		void SetMainMenuButtonEnabled(bool enabled);
		void CloseScreen();
		void SetLoginTextToPasswordProtected();
    }
}
