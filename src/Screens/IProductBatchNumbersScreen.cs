using System;
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    /// <summary>
    /// Contract of the plain product batch screen.
    /// </summary>
    public interface IProductBatchNumbersScreen : IBXPPSMobilePDCScreenBase
    {
        /// <summary>
        /// Sets the rejected flag used when entering batches.
        /// </summary>
        void SetRejectedField(bool value);

        void ClearBatchNumberField();

        void FocusOnBatchNumberField();

        void SelectSerialBatchItem(OBNETECMobilePDCData.PDCSerialBatch item);

        void CloseScreen();

        /// <summary>
        /// Add, Remove and Refresh change single entries without rebinding the list.
        /// </summary>
        void AddBatchNumberItem(OBNETECMobilePDCData.PDCSerialBatch item);

        void RemoveBatchNumberItem(OBNETECMobilePDCData.PDCSerialBatch item);

        void RefreshBatchNumberItem(OBNETECMobilePDCData.PDCSerialBatch item);

        void ClearBatchQuantityField();

        void FocusOnBatchQuantityField();

        /// <summary>
        /// Completed and rejected quantities are shown each against its own total, in decimals.
        /// </summary>
        void UpdateQuantityFields(decimal completedQuantity, decimal totalCompletedQuantity, decimal rejectedQuantity, Decimal totalRejectedQuantity, string uom);

        /// <summary>
        /// Used for view-only bookings.
        /// </summary>
        void DisableControlsInViewMode();

        void SetListDataSource(List<OBNETECMobilePDCData.PDCSerialBatch> dataSource);

        void SetInformationTextBoxes(OBNETECMobilePDCData.PDCBooking pdcBooking);
    }
}
