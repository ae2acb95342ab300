using System.Collections.Generic;

namespace PeltaLio.Screens
{
    /// <summary>
    /// Contract of the plain material batch picker.
    /// </summary>
    public interface IMaterialBatchNumberPickerScreen : IBXPPSMobilePDCScreenBase
    {
        void ClearBatchNumberField();

        void FocusOnBatchNumberField();

        void ClearBatchQuantityField();

        void FocusOnBatchQuantityField();

        void SetBatchQuantityField(decimal quantity);

        void UpdateQuantityFields(decimal selectedQuantity, decimal totalQuantity, string uom);

        void SelectSerialBatchItem(OBNETECMobilePDCData.SerialBatchItem item);

        void CloseScreen();

        void DisableControlsInViewMode();

        /// <summary>
        /// Takes the available batch items together with the batches already booked for the
        /// material.
        /// </summary>
        void SetListDataSource(List<OBNETECMobilePDCData.SerialBatchItem> dataSource, List<OBNETECMobilePDCData.PDCSerialBatch> materialBatches);

        void SetInformationTextBoxes(OBNETECMobilePDCData.PDCMaterial material);
    }
}
