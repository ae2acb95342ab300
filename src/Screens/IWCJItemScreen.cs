/*
 * Declares the contract for a screen with a work center field, reason and entry type selectors
 * both fed from WCJReason lists, a comment field, and an info line of employee name, date and
 * time.
 */
using System;
using System.Collections.Generic;
using BXPPSMobilePDCData;

namespace PeltaLio.Screens
{
    public interface IWCJItemScreen : IBXPPSMobilePDCScreenBase, AppLogicBaseInterfaces.IMScreenServices, AppLogicBaseCustomization.IMScreenCustomizationServices, IChooserParent
    {
		void ClearWorkCenterField();
		void FocusOnWorkCenterField();
		void FillWorkCenter(WorkCenter workCenter);
		void SetReasonsAndEntryTypesDataSource(List<WCJReason> reasons, List<WCJReason> entryTypes);
		void CloseScreen();
		void SelectReason(string reasonCode);
		void SelectEntryType(string entryTypeCode);
		void SetCommentField(string comment);
		void SetInfoField(string employeeName, DateTime date, TimeSpan time);
    }
}
