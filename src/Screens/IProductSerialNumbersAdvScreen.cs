using System;
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    /// <summary>
    /// Contract of the advanced product serial number screen. It adds bin location, user texts and
    /// the item header.
    /// </summary>
    public interface IProductSerialNumbersAdvScreen : IBXPPSMobilePDCScreenBase, IChooserParent
    {
        void ClearSerialNumberField();

        void FocusOnSerialNumberField();

        /// <summary>
        /// Serial counts are whole numbers, with completed and rejected each shown against its
        /// total.
        /// </summary>
        void UpdateQuantityFields(int completedQuantity, int totalCompletedQuantity, int rejectedQuantity, int totalRejectedQuantity, string uom);

        void SelectSerialBatchItem(OBNETECMobilePDCData.PDCSerialBatch item);

        void CloseScreen();

        void AddSerialNumberItem(OBNETECMobilePDCData.PDCSerialBatch item);

        void RemoveSerialNumberItem(OBNETECMobilePDCData.PDCSerialBatch SelectedSerialItem);

        /// <summary>
        /// Redraws the edited entry in place.
        /// </summary>
        void RefreshSerialNumberItem(OBNETECMobilePDCData.PDCSerialBatch SelectedSerialItem);

        void DisableControlsInViewMode();

        void SetListDataSource(List<OBNETECMobilePDCData.PDCSerialBatch> dataSource);

        void SetInformationTextBoxes(OBNETECMobilePDCData.PDCBooking pdcBooking);

        void SetUoMText(String uom);

        void SetItemText(OBNETECMobilePDCData.PDCProduct product);

        void SetBinLocation(string binLocation);

        void SetUser1Text(string text);

        void SetUser2Text(string text);

        /// <summary>
        /// Returns the resolved bin location, while SetBinLocation takes only the code.
        /// </summary>
        OBNETECMobilePDCData.BinLocation GetBinLocation();
    }
}
