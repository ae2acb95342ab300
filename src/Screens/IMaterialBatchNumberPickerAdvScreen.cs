/*
 * Declares a material batch-number picker screen for a material within a booking. Items can be
 * added to, removed from, and selected in its list. It shows quantities with their unit, holds a
 * bin location that can be disabled, and receives chooser results through IChooserParent.
 */
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    public interface IMaterialBatchNumberPickerAdvScreen : IBXPPSMobilePDCScreenBase, IChooserParent
    {
        void ClearBatchNumberField();

        void FocusOnBatchNumberField();

        void FocusOnBatchQuantityField();

        void SetBatchQuantityField(decimal quantity);

        /// <summary>
        /// Quantities are decimals here, unlike the int counts used by the serial-number pickers.
        /// </summary>
        void UpdateQuantityFields(decimal selectedQuantity, decimal totalQuantity, string uom);

        void SelectSerialBatchItem(BXPPSMobilePDCData.SerialBatchItem item);

        void CloseScreen();

        void DisableControlsInViewMode();

        void SetListDataSource(List<BXPPSMobilePDCData.SerialBatchItem> dataSource);

        /// <summary>
        /// Needs both the material and the booking that owns it.
        /// </summary>
        void SetInformationTextBoxes(BXPPSMobilePDCData.PDCMaterial serialBatchPickerCurrentMaterial, BXPPSMobilePDCData.PDCBooking currentPDCBooking);

        void SetUoMText(string uom);

        BXPPSMobilePDCData.BinLocation GetBinLocation();

        /// <summary>
        /// Takes a bin location code string, while GetBinLocation returns a typed BinLocation.
        /// </summary>
        void SetBinLocation(string binLocCode);

        void SetQuantity(decimal qty);

        void AddBatchNumberItem(BXPPSMobilePDCData.SerialBatchItem item);

        void RemoveBatchNumberItem(BXPPSMobilePDCData.SerialBatchItem item);

        void SetBinLocationEnabled(bool enabled);
    }
}
