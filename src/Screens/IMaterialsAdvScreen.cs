/*
 * Declares a materials screen for a booking. Materials can be selected, added and refreshed
 * individually or all together. Item code, quantity, bin location and unit fields can be set,
 * cleared and focused, and the serial/batch button and bin location can be enabled. Chooser
 * results arrive through IChooserParent.
 */
using BXPPSMobilePDCData;
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    public interface IMaterialsAdvScreen : IBXPPSMobilePDCScreenBase, IChooserParent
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
        /// Takes a default BinLocation along with the list.
        /// </summary>
        void SetListDataSource(List<BXPPSMobilePDCData.PDCMaterial> dataSource, BinLocation defaultBinLocation);
        void SetInformationTextBoxes(BXPPSMobilePDCData.PDCBooking pdcBooking);
        void RefreshUIFields();
        void RefreshUIFieldsOfMaterial(BXPPSMobilePDCData.PDCMaterial material);
        void SetSerialBatchButtonEnabled(bool enabled);
        BXPPSMobilePDCData.BinLocation GetBinLocation();
        void SetUoMText(string uom);
        void SetQuantityField(decimal quantity);
        /// <summary>
        /// Only this variant can enable or disable the bin location field or set a decimal
        /// quantity.
        /// </summary>
        void SetBinLocationEnabled(bool enabled);
    }
}
