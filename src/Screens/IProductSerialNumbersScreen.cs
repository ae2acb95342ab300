/*
 * Declares a simpler product serial-number screen for a booking. Serial items are added,
 * refreshed, selected and removed, and int good and rejected counts are shown against their
 * totals. It has no bin location, user text or chooser members.
 */
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    public interface IProductSerialNumbersScreen : IBXPPSMobilePDCScreenBase
    {
        void ClearSerialNumberField();

        void FocusOnSerialNumberField();

        void UpdateQuantityFields(int completedQuantity, int totalCompletedQuantity, int rejectedQuantity, int totalRejectedQuantity, string uom);

        void SelectSerialBatchItem(BXPPSMobilePDCData.PDCSerialBatch item);

        void CloseScreen();

        void AddSerialNumberItem(BXPPSMobilePDCData.PDCSerialBatch item);

        void RemoveSerialNumberItem(BXPPSMobilePDCData.PDCSerialBatch SelectedSerialItem);

        void RefreshSerialNumberItem(BXPPSMobilePDCData.PDCSerialBatch SelectedSerialItem);

        void DisableControlsInViewMode();

        void SetListDataSource(List<BXPPSMobilePDCData.PDCSerialBatch> dataSource);

        void SetInformationTextBoxes(BXPPSMobilePDCData.PDCBooking pdcBooking);
    }
}
