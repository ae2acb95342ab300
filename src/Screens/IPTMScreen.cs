/*
 * Declares a PTM screen with employee and reason fields that can be set and focused, a main menu
 * toggle and password-protected login text.
 */
using BXPPSMobilePDCData;

namespace PeltaLio.Screens
{
    public interface IPTMScreen : IBXPPSMobilePDCScreenBase, IChooserParent
    {        
        /// <summary>
        /// Sets the employee together with a PTMRecord in one call.
        /// </summary>
        void SetEmployeeField(BXPPSMobilePDCData.Employee employee, BXPPSMobilePDCData.PTMRecord ptmRecord);
        void FocusOnEmployeeField();
        void CloseScreen(); 
        void SetReasonField(BXPPSMobilePDCData.Reason reason);
        void FocusOnReasonField();
        void SetMainMenuButtonEnabled(bool enabled);
        void SetLoginTextToPasswordProtected();
    }
}
