/*
 * Declares a screen contract with a work center field, an entry type selector fed WCTTicketType
 * items and chosen by code, a comment field, and employee name, date and time info.
 */
using System;
using System.Collections.Generic;
using BXPPSMobilePDCData;

namespace PeltaLio.Screens
{
    public interface IWCTItemScreen : IBXPPSMobilePDCScreenBase, AppLogicBaseInterfaces.IMScreenServices, AppLogicBaseCustomization.IMScreenCustomizationServices, IChooserParent
    {
		void ClearWorkCenterField();
		void FocusOnWorkCenterField();
		void FillWorkCenter(WorkCenter workCenter);
		void SetEntryTypesDataSource(List<WCTTicketType> ticketTypes);
		void CloseScreen();
		void SelectEntryType(string entryTypeCode);
		void SetCommentField(string comment);
		void SetInfoField(string employeeName, DateTime date, TimeSpan time);
    }
}
