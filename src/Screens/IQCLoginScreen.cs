/*
 * Declares the contract for an inspector login screen: filling and focusing the inspector ID,
 * reporting the logged-in employee, enabling the main menu button and closing.
 */
using BXPPSMobilePDCData;

namespace PeltaLio.Screens
{
    public interface IQCLoginScreen : IBXPPSMobilePDCScreenBase, AppLogicBaseInterfaces.IMScreenServices, AppLogicBaseCustomization.IMScreenCustomizationServices
    {
		void FillInspector(Employee employee);
		void FocusOnInspectorID();
		void InspectorLoggedIn(Employee employee);
		void SetMainMenuButtonEnabled(bool enabled);
		void CloseScreen();
		void SetLoginTextToPasswordProtected();
    }
}
