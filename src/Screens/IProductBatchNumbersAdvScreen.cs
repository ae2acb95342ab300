/*
 * Declares a product batch-number screen for a booking. Batch items are added, refreshed, selected
 * and removed, and good and rejected quantities are shown against their totals. It also has bin
 * location, SSCC, two user texts, a second batch text, a best-before date and batch attribute
 * fields.
 */
using System;
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    public interface IProductBatchNumbersAdvScreen : IBXPPSMobilePDCScreenBase, IChooserParent
    {
        void ClearBatchNumberField();

        void FocusOnBatchNumberField();

        void SelectSerialBatchItem(BXPPSMobilePDCData.PDCSerialBatch item);

        void CloseScreen();

        void AddBatchNumberItem(BXPPSMobilePDCData.PDCSerialBatch item);
        /// <summary>
        /// Returns an int, unlike the void removal members of the other pickers.
        /// </summary>
        int RemoveBatchNumberItem(BXPPSMobilePDCData.PDCSerialBatch item);
        void RefreshBatchNumberItem(BXPPSMobilePDCData.PDCSerialBatch item);

        void ClearBatchQuantityField();

        void FocusOnBatchQuantityField();

        /// <summary>
        /// Passes good and rejected quantities each beside its total, with the unit.
        /// </summary>
        void UpdateQuantityFields(decimal completedQuantity, decimal totalCompletedQuantity, decimal rejectedQuantity, Decimal totalRejectedQuantity, string uom);

        void DisableControlsInViewMode();

        void SetListDataSource(List<BXPPSMobilePDCData.PDCSerialBatch> dataSource);

        void SetInformationTextBoxes(BXPPSMobilePDCData.PDCBooking pdcBooking);

        void SetUoMText(string uom);

        void SetItemText(BXPPSMobilePDCData.PDCProduct product);

        BXPPSMobilePDCData.BinLocation GetBinLocation();

        void SetBinLocation(string binLocCode);

        void SetUser1Text(string text);

        void SetUser2Text(string text);

        void SetQuantity(decimal qty);

        /// <summary>
        /// Returns a typed SSCC, while SetSSCC takes a string.
        /// </summary>
        BXPPSMobilePDCData.SerialShippingContainer GetSSCC();

        void SetSSCC(string sscc);

        void SetBatch2Text(string text);

        void SetBestBeforeText(DateTime bestBefore);

        /// <summary>
        /// A single flag shows or hides the PMX fields together.
        /// </summary>
        void ShowOrHidePmxFields(bool show);

        /// <summary>
        /// Sets PMX defaults from the selected operation and the product.
        /// </summary>
        void SetPMXDefaults(BXPPSMobilePDCData.Operation selectedOperation, BXPPSMobilePDCData.PDCProduct product);

        void SetBatchAttributesEnabled(bool isBatchAttributeEnabled);
    }
}
