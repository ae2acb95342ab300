/*
 * Declares a simpler material batch-number picker without bin location or chooser support. It
 * shows the material, selected and total quantities, and a list it can select from.
 */
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    public interface IMaterialBatchNumberPickerScreen : IBXPPSMobilePDCScreenBase
    {
        void ClearBatchNumberField();

        void FocusOnBatchNumberField();

        void ClearBatchQuantityField();

        void FocusOnBatchQuantityField();

        void SetBatchQuantityField(decimal quantity);

        void UpdateQuantityFields(decimal selectedQuantity, decimal totalQuantity, string uom);

        void SelectSerialBatchItem(BXPPSMobilePDCData.SerialBatchItem item);

        void CloseScreen();

        void DisableControlsInViewMode();

        /// <summary>
        /// Takes the candidate items together with the batches already recorded for the material,
        /// as two separate lists.
        /// </summary>
        void SetListDataSource(List<BXPPSMobilePDCData.SerialBatchItem> dataSource, List<BXPPSMobilePDCData.PDCSerialBatch> materialBatches);

        void SetInformationTextBoxes(BXPPSMobilePDCData.PDCMaterial material);
    }
}
