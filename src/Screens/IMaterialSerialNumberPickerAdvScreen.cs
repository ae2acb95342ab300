/*
 * Declares a material serial-number picker for a material within a booking. Serial items can be
 * added, removed and selected, and int selected and total counts are shown with their unit. The
 * screen can be locked in view mode.
 */
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    public interface IMaterialSerialNumberPickerAdvScreen : IBXPPSMobilePDCScreenBase
    {
        void ClearSerialNumberField();

        void FocusOnSerialNumberField();

        void UpdateQuantityFields(int selectedQuantity, int totalQuantity, string uom);

        void SelectSerialBatchItem(BXPPSMobilePDCData.SerialBatchItem item);

        void AddSerialNumberItem(BXPPSMobilePDCData.SerialBatchItem item);

        void RemoveSerialNumberItem(BXPPSMobilePDCData.SerialBatchItem item);

        void CloseScreen();

        void DisableControlsInViewMode();

        void SetListDataSource(List<BXPPSMobilePDCData.SerialBatchItem> serialItems);

        void SetInformationTextBoxes(BXPPSMobilePDCData.PDCMaterial currentMaterial, BXPPSMobilePDCData.PDCBooking pdcBooking);

        void SetUoMText(string uom);
    }
}
