using System.Collections.Generic;

namespace PeltaLio.Screens
{
    /// <summary>
    /// Contract of the advanced product bin location picker. It mirrors the material one but takes
    /// a product.
    /// </summary>
    public interface IProductBinLocationPickerAdvScreen : IBXPPSMobilePDCScreenBase, IChooserParent
    {
        /// <summary>
        /// The quantities here are ints, unlike the decimal batch quantities.
        /// </summary>
        void UpdateQuantityFields(int selectedQuantity, int totalQuantity, string uom);

        void CloseScreen();

        void DisableControlsInViewMode();

        void SetListDataSource(List<OBNETECMobilePDCData.PDCBinLocation> serialItems);

        /// <summary>
        /// Needs both the product and the booking to fill the header.
        /// </summary>
        void SetInformationTextBoxes(OBNETECMobilePDCData.PDCProduct currentProduct, OBNETECMobilePDCData.PDCBooking pdcBooking);

        void SetUoMText(string mainProductUoM);

        void SetBinLocation(string binLocation);

        OBNETECMobilePDCData.BinLocation GetBinLocation();

        void SetQuantityField(decimal quantity);

        void SelectBinLocation(OBNETECMobilePDCData.PDCBinLocation item);

        void ClearBinLocationField();

        /// <summary>
        /// Adds or removes one bin location row without rebinding the list.
        /// </summary>
        void AddBinLocationItem(OBNETECMobilePDCData.PDCBinLocation item);

        void RemoveBinLocationItem(OBNETECMobilePDCData.PDCBinLocation item);
    }
}
