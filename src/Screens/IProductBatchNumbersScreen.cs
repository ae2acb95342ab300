/*
 * Declares a simpler product batch-number screen for a booking. Batch items are added, refreshed,
 * selected and removed, and good and rejected quantities are shown against their totals. It has no
 * bin location, SSCC or chooser members.
 */
using System;
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    public interface IProductBatchNumbersScreen : IBXPPSMobilePDCScreenBase
    {
        /// <summary>
        /// Sets the state of the rejected field from a bool.
        /// </summary>
        void SetRejectedField(bool value);

        void ClearBatchNumberField();

        void FocusOnBatchNumberField();

        void SelectSerialBatchItem(BXPPSMobilePDCData.PDCSerialBatch item);

        void CloseScreen();

        void AddBatchNumberItem(BXPPSMobilePDCData.PDCSerialBatch item);

        /// <summary>
        /// Returns nothing, unlike the Adv screen's int-returning removal.
        /// </summary>
        void RemoveBatchNumberItem(BXPPSMobilePDCData.PDCSerialBatch item);

        void RefreshBatchNumberItem(BXPPSMobilePDCData.PDCSerialBatch item);

        void ClearBatchQuantityField();

        void FocusOnBatchQuantityField();

        void UpdateQuantityFields(decimal completedQuantity, decimal totalCompletedQuantity, decimal rejectedQuantity, Decimal totalRejectedQuantity, string uom);

        void DisableControlsInViewMode();

        void SetListDataSource(List<BXPPSMobilePDCData.PDCSerialBatch> dataSource);

        void SetInformationTextBoxes(BXPPSMobilePDCData.PDCBooking pdcBooking);
    }
}
