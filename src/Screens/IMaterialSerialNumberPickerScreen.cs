/*
 * Declares a simpler material serial-number picker that shows only the material, int counts and a
 * selectable serial list. It has no add or remove members.
 */
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    public interface IMaterialSerialNumberPickerScreen : IBXPPSMobilePDCScreenBase
    {
        void ClearSerialNumberField();

        void FocusOnSerialNumberField();

        void UpdateQuantityFields(int selectedQuantity, int totalQuantity, string uom);

        void SelectSerialBatchItem(BXPPSMobilePDCData.SerialBatchItem item);

        void CloseScreen();

        void DisableControlsInViewMode();

        void SetListDataSource(List<BXPPSMobilePDCData.SerialBatchItem> serialItems);

        void SetInformationTextBoxes(BXPPSMobilePDCData.PDCMaterial currentMaterial);
    }
}
