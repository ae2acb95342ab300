/*
 * Declares a product serial-number screen for a booking. Serial items are added, refreshed,
 * selected and removed, and good and rejected counts are shown against their totals. It also
 * carries item, unit, bin location and two user-text fields, and receives chooser results through
 * IChooserParent.
 */
using System;
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    public interface IProductSerialNumbersAdvScreen : IBXPPSMobilePDCScreenBase, IChooserParent
    {
        void ClearSerialNumberField();

        void FocusOnSerialNumberField();

        /// <summary>
        /// Counts are ints, since each serial number stands for a single unit, unlike the decimal
        /// quantities on the batch screen.
        /// </summary>
        void UpdateQuantityFields(int completedQuantity, int totalCompletedQuantity, int rejectedQuantity, int totalRejectedQuantity, string uom);

        void SelectSerialBatchItem(BXPPSMobilePDCData.PDCSerialBatch item);

        void CloseScreen();

        void AddSerialNumberItem(BXPPSMobilePDCData.PDCSerialBatch item);

        void RemoveSerialNumberItem(BXPPSMobilePDCData.PDCSerialBatch SelectedSerialItem);

        void RefreshSerialNumberItem(BXPPSMobilePDCData.PDCSerialBatch SelectedSerialItem);

        void DisableControlsInViewMode();

        void SetListDataSource(List<BXPPSMobilePDCData.PDCSerialBatch> dataSource);

        void SetInformationTextBoxes(BXPPSMobilePDCData.PDCBooking pdcBooking);

        /// <summary>
        /// Takes the System.String alias, which is the same type as string.
        /// </summary>
        void SetUoMText(String uom);

        void SetItemText(BXPPSMobilePDCData.PDCProduct product);

        void SetBinLocation(string binLocation);

        void SetUser1Text(string text);

        void SetUser2Text(string text);

        /// <summary>
        /// Returns a typed BinLocation, while SetBinLocation takes a code string.
        /// </summary>
        BXPPSMobilePDCData.BinLocation GetBinLocation();
    }
}
