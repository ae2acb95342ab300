/*
 * Declares a job confirmation screen with a configurable caption and done text, and reject and
 * approve buttons that can be shown or hidden. It can also be locked in view mode.
 */
namespace PeltaLio.Screens
{
    public interface IJobConfirmationScreen : IBXPPSMobilePDCScreenBase, IMessageBoxParent
    {   
        void CloseScreen();
        void SetCaption(string captionID);
        void SetDoneButtonText(string captionID);
        void SetRejectButtonVisible(bool visible);
        void DisableControlsInViewMode();
        void SetApproveButtonVisible(bool visible);
        /// <summary>
        /// Takes the booking with separate counts of serial numbers, batch numbers, by-products and
        /// materials, plus the completion flag.
        /// </summary>
        void SetInformationTextBoxes(BXPPSMobilePDCData.PDCBooking pdcBooking, decimal completedQuantity, decimal rejectedQuantity, int serialNumbersCount, int batchNumbersCount, int byProductsCount, int materialsCount, bool completionReported);
    }
}
