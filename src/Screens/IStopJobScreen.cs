/*
 * Declares a three-level MessageType enum and the contract for a stop job screen, which shows a
 * production order, operation, start time, duration, quantities, unit, bin location and comments,
 * and lets calling logic make fields editable, visible or read-only for view and simple job modes.
 */
using System;
using BXPPSMobilePDCData;

namespace PeltaLio.Screens
{
    public enum MessageType
    {
        Error,
        Warning,
        Info
    } 

    public interface IStopJobScreen : IBXPPSMobilePDCScreenBase, AppLogicBaseInterfaces.IMScreenServices, AppLogicBaseCustomization.IMScreenCustomizationServices, IMessageBoxParent, IChooserParent
    {
		void CloseScreen();
		void SetCaption(string caption);
		void SetProductionOrderText(string docNum, string productCode, string productName);
		void SetOperationText(string operationID, string operationCode, string operationName);
		void SetTotalMinutesValue(int minutes);
		/// <summary>
		/// The date and the time arrive separately, as a DateTime and a TimeSpan.
		/// </summary>
		void SetStartDatetimeText(DateTime date, TimeSpan time);
		void SetUoMText(string uom);
		void SetBinLocationValue(BinLocation binLocation);
		void SetCommentsText(string comments);
		void DisableControlsInViewMode();
		void HideBookAndStay();
		/// <summary>
		/// Sets both quantity values in one call.
		/// </summary>
		void SetValues(decimal quantity, decimal rejectedQuantity);
		void SetSetupValue(bool value);
		void SetControlsPropertiesInSimpleJobMode(bool isSimpleJobMode);
		void SetBinLocationEditable(bool isEditable);
		void SetDurationEditable(bool isEditable);
		void SetRejectedQuantityEditable(bool isEditable);
		void SetSetupEditable(bool isEditable);
		void SetCommentsVisible(bool isVisible);
		void SetCompletedValue(bool value);
		void SetIsCompletedEditable(bool isEditable);
    }
}
