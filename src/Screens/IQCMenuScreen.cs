/*
 * Declares a single-member screen contract that takes a list of OperationToQC items and shows or
 * hides its list.
 */
using System.Collections.Generic;
using BXPPSMobilePDCData;

namespace PeltaLio.Screens
{
    public interface IQCMenuScreen : IBXPPSMobilePDCScreenBase, AppLogicBaseInterfaces.IMScreenServices, AppLogicBaseCustomization.IMScreenCustomizationServices
    {
		void ShowOrHideList(List<OperationToQC> OperationsToQC);
    }
}
