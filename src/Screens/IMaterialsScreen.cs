/*
 * Declares a materials screen for a booking with item code, quantity, bin location and unit
 * fields, and a serial/batch button that can be enabled. It can select, add and refresh materials
 * individually or all together, and receives chooser results through IChooserParent.
 */
using BXPPSMobilePDCData;
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    public interface IMaterialsScreen : IBXPPSMobilePDCScreenBase, IChooserParent
    {
        void SelectItem(BXPPSMobilePDCData.PDCMaterial material);
        void ClearItemCodeField();
        void FocusOnItemCodeField();
        void ClearQuantityField();
        void FocusOnQuantityfield();
        void UpdateMaterialOnScreen();
        void AddMaterialToPDCBooking(BXPPSMobilePDCData.PDCMaterial newMaterial);
        void CloseScreen();
        void SetItemCodeField(string itemCode);
        void SetBinLocation(string binLocation);
        void DisableControlsInViewMode();
        /// <summary>
        /// Takes only the list, with no default bin location.
        /// </summary>
        void SetListDataSource(List<BXPPSMobilePDCData.PDCMaterial> dataSource);
        void SetInformationTextBoxes(BXPPSMobilePDCData.PDCBooking pdcBooking);
        void RefreshUIFields();
        void RefreshUIFieldsOfMaterial(BXPPSMobilePDCData.PDCMaterial material);
        void SetSerialBatchButtonEnabled(bool enabled);
        BXPPSMobilePDCData.BinLocation GetBinLocation();
        void SetUoMText(string uom);
    }
}
