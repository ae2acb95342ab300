/*
 * Declares the contract for a screen with operation, employee and work center fields, each with
 * clear, focus and fill members, plus closing and taking a list of employees for names.
 */
using System.Collections.Generic;
using BXPPSMobilePDCData;

namespace PeltaLio.Screens
{
    public interface IQCOperationSelectionScreen : IBXPPSMobilePDCScreenBase, AppLogicBaseInterfaces.IMScreenServices, AppLogicBaseCustomization.IMScreenCustomizationServices, IChooserParent
    {
		void ClearOperationField();
		void FocusOnOperationField();
		void FillOperation(Operation operation);
		void ClearEmployeeField();
		void FocusOnEmployeeField();
		void FillEmployee(Employee employee);
		void ClearWorkCenterField();
		void FocusOnWorkCenterField();
		void FillWorkCenter(WorkCenter workCenter);
		void CloseScreen();
		void SetEmployeeNames(List<Employee> employees);
    }
}
