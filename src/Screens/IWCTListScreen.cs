/*
 * Declares a list screen contract that takes a list of WCTItem entries, can hide its close button
 * and closes.
 */
using System.Collections.Generic;
using BXPPSMobilePDCData;

namespace PeltaLio.Screens
{
    public interface IWCTListScreen : IBXPPSMobilePDCScreenBase, AppLogicBaseInterfaces.IMScreenServices, AppLogicBaseCustomization.IMScreenCustomizationServices
    {
		void CloseScreen();
		void HideCloseButton();
		void SetListDataSource(List<WCTItem> dataSource);
    }
}
