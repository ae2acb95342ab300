/*
 * Declares a login screen: fill and focus the employee, report login, toggle the main menu button,
 * password-protected text.
 */
namespace PeltaLio.Screens
{
    public interface ILoginScreen : IBXPPSMobilePDCScreenBase, IMessageBoxParent
    {
        void FillEmployee(BXPPSMobilePDCData.Employee employee);
        void FocusOnEmployeeID();
        void EmployeeLoggedIn(BXPPSMobilePDCData.Employee employee);
        void SetMainMenuButtonEnabled(bool enabled);
        void CloseScreen();
        void SetLoginTextToPasswordProtected();
    }
}
