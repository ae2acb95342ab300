using System.Collections.Generic;

namespace PeltaLio.Screens
{
    /// <summary>
    /// Contract of the advanced material serial number picker.
    /// </summary>
    public interface IMaterialSerialNumberPickerAdvScreen : IBXPPSMobilePDCScreenBase
    {
        void ClearSerialNumberField();

        void FocusOnSerialNumberField();

        /// <summary>
        /// Serial counts are whole numbers, so ints are used here.
        /// </summary>
        void UpdateQuantityFields(int selectedQuantity, int totalQuantity, string uom);

        void SelectSerialBatchItem(OBNETECMobilePDCData.SerialBatchItem item);

        /// <summary>
        /// Adds or removes a single serial entry without rebinding the list.
        /// </summary>
        void AddSerialNumberItem(OBNETECMobilePDCData.SerialBatchItem item);

        void RemoveSerialNumberItem(OBNETECMobilePDCData.SerialBatchItem item);

        void CloseScreen();

        void DisableControlsInViewMode();

        void SetListDataSource(List<OBNETECMobilePDCData.SerialBatchItem> serialItems);

        void SetInformationTextBoxes(OBNETECMobilePDCData.PDCMaterial currentMaterial, OBNETECMobilePDCData.PDCBooking pdcBooking);

        void SetUoMText(string mainProductUoM);
    }
}
