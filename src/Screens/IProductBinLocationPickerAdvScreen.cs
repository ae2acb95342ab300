/*
 * Declares a product bin-location picker for a product within a booking. Bin locations can be
 * added, removed and selected in its list, and the bin location field can be set, read or cleared.
 * Quantities are shown with their unit, and chooser results arrive through IChooserParent.
 */
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    public interface IProductBinLocationPickerAdvScreen : IBXPPSMobilePDCScreenBase, IChooserParent
    {
        /// <summary>
        /// Selected and total quantities are ints here, while SetQuantityField takes a decimal.
        /// </summary>
        void UpdateQuantityFields(int selectedQuantity, int totalQuantity, string uom);

        void CloseScreen();

        void DisableControlsInViewMode();

        void SetListDataSource(List<BXPPSMobilePDCData.PDCBinLocation> binLocations);

        void SetInformationTextBoxes(BXPPSMobilePDCData.PDCProduct currentProduct, BXPPSMobilePDCData.PDCBooking pdcBooking);

        void SetUoMText(string uom);

        void SetBinLocation(string binLocation);

        BXPPSMobilePDCData.BinLocation GetBinLocation();

        void SetQuantityField(decimal quantity);

        void SelectBinLocation(BXPPSMobilePDCData.PDCBinLocation item);

        void ClearBinLocationField();

        void AddBinLocationItem(BXPPSMobilePDCData.PDCBinLocation item);

        void RemoveBinLocationItem(BXPPSMobilePDCData.PDCBinLocation item);
    }
}
