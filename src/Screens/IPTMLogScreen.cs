/*
 * Declares a PTM log screen that shows an employee and that employee's list of logs.
 */
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    public interface IPTMLogScreen : IBXPPSMobilePDCScreenBase
    {
        void SetEmployeeField(BXPPSMobilePDCData.Employee employee);
        void SetDataSource(List<BXPPSMobilePDCData.PTMLog> logs);
        void CloseScreen();
    }
}
