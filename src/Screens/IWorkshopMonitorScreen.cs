/*
 * Declares a monitor screen contract with one member, which takes a list of operations plus the
 * refresh date and time.
 */
using System;
using System.Collections.Generic;
using BXPPSMobilePDCData;

namespace PeltaLio.Screens
{
    public interface IWorkshopMonitorScreen : IBXPPSMobilePDCScreenBase, AppLogicBaseInterfaces.IMScreenServices, AppLogicBaseCustomization.IMScreenCustomizationServices
    {
		void SetDataSource(List<Operation> operations, DateTime refreshDate, TimeSpan refreshTime);
    }
}
