using System.Collections.Generic;

namespace PeltaLio.Screens
{
    /// <summary>
    /// Contract of the PTM log screen.
    /// </summary>
    public interface IPTMLogScreen : IBXPPSMobilePDCScreenBase
    {
        void SetEmployeeField(OBNETECMobilePDCData.Employee employee);
        void SetDataSource(List<OBNETECMobilePDCData.PTMLog> logs);
        void CloseScreen();
    }
}
