/*
 * Declares the contract for a running jobs screen: showing a list of operations, selecting one by
 * index and operation ID, enabling the start job button, logging out and closing.
 */
using System.Collections.Generic;
using BXPPSMobilePDCData;

namespace PeltaLio.Screens
{
    public interface IRunningJobsScreen : IBXPPSMobilePDCScreenBase, AppLogicBaseInterfaces.IMScreenServices, AppLogicBaseCustomization.IMScreenCustomizationServices, IMessageBoxParent
    {
		void Logout(ILoginScreen loginScreen);
		void SelectOperation(bool select, int index, string operationID);
		void ClearOperation();
		void FocusOnOperation();
		void CloseScreen();
		void SetStartJobButtonEnabled(bool enabled);
		void SetListDataSource(List<Operation> dataSource);
    }
}
