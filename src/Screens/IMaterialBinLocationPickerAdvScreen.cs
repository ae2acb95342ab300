/*
 * Declares a material bin-location picker for a material within a booking. Bin locations can be
 * added, removed and selected in its list, and the bin location field can be set, read or cleared.
 * Chooser results arrive through IChooserParent.
 */
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    public interface IMaterialBinLocationPickerAdvScreen : IBXPPSMobilePDCScreenBase, IChooserParent
    {
        /// <summary>
        /// Selected and total quantities are ints here, while SetQuantityField takes a decimal.
        /// </summary>
        void UpdateQuantityFields(int selectedQuantity, int totalQuantity, string uom);

        void CloseScreen();

        void DisableControlsInViewMode();

        void SetListDataSource(List<BXPPSMobilePDCData.PDCBinLocation> binLocations);

        void SetInformationTextBoxes(BXPPSMobilePDCData.PDCMaterial currentMaterial, BXPPSMobilePDCData.PDCBooking pdcBooking);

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
