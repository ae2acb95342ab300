using OBNETECMobilePDCData;

namespace PeltaLio.Screens
{
    /// <summary>
    /// Contract of the PTM screen.
    /// </summary>
    public interface IPTMScreen : IBXPPSMobilePDCScreenBase, IChooserParent
    {        
        /// <summary>
        /// Takes the employee together with the PTM record.
        /// </summary>
        void SetEmployeeField(OBNETECMobilePDCData.Employee employee, OBNETECMobilePDCData.PTMRecord ptmRecord);
        void FocusOnEmployeeField();
        void CloseScreen(); 
        void SetReasonField(OBNETECMobilePDCData.Reason reason);
        void FocusOnReasonField();
        void SetMainMenuButtonEnabled(bool enabled);
        void SetLoginTextToPasswordProtected();
    }
}
