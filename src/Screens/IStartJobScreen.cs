/*
 * Declares the contract for a start job screen: filling and focusing operation and work center
 * fields, toggling work center editing and the operation lookup, setting a simple PDC mode state,
 * and closing.
 */
using BXPPSMobilePDCData;

namespace PeltaLio.Screens
{
    public interface IStartJobScreen : IBXPPSMobilePDCScreenBase, AppLogicBaseInterfaces.IMScreenServices, AppLogicBaseCustomization.IMScreenCustomizationServices, IChooserParent, IMessageBoxParent
    {
		void SetCancelButtonCaption(bool comesFromRunningJobsScreen);
		void CloseScreen();
		void ClearOperationWorkCenterAndDetailsFields();
		void FillWorkCenterCode(WorkCenter workCenter);
		void FillDefaultWorkCenterCode(string workCenterCode);
		void SetWorkCenterEditable(bool isEditable);
		void SetOperationCFLEnabled(bool isEnabled);
		void SetSimplePDCModeControlState();
		void FocusOnOperationField();
		void FocusOnWorkCenterField();
		void FillOperation(Operation operation);
		void EmptyWorkCenter();
    }
}
