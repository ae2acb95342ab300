using OBNETECMobilePDCData;
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    /// <summary>
    /// Contract of the plain materials screen. It matches the advanced one except that there is no
    /// default bin location, quantity setter or bin lock.
    /// </summary>
    public interface IMaterialsScreen : IBXPPSMobilePDCScreenBase, IChooserParent
    {
        void SelectItem(OBNETECMobilePDCData.PDCMaterial material);
        void ClearItemCodeField();
        void FocusOnItemCodeField();
        void ClearQuantityField();
        void FocusOnQuantityfield();
        void UpdateMaterialOnScreen();
        /// <summary>
        /// Adds the material to the booking being edited.
        /// </summary>
        void AddMaterialToPDCBooking(OBNETECMobilePDCData.PDCMaterial newMaterial);
        void CloseScreen();
        void SetItemCodeField(string itemCode);
        void SetBinLocation(string binLocation);
        void DisableControlsInViewMode();
        void SetListDataSource(List<OBNETECMobilePDCData.PDCMaterial> dataSource);
        void SetInformationTextBoxes(OBNETECMobilePDCData.PDCBooking pdcBooking);
        void RefreshUIFields();
        void RefreshUIFieldsOfMaterial(OBNETECMobilePDCData.PDCMaterial material);
        /// <summary>
        /// Lets the logic enable the serial/batch button only when the selected material needs it.
        /// </summary>
        void SetSerialBatchButtonEnabled(bool enabled);
        OBNETECMobilePDCData.BinLocation GetBinLocation();
        void SetUoMText(string uom);
    }
}
