/*
 * Declares a by-products screen for a booking. It exposes a product list it can both set and
 * return, and it lets callers select, add and refresh products. Product code, quantity, bin
 * location and unit fields can be set, cleared and focused. It can be locked in view mode, and
 * chooser results arrive through IChooserParent.
 */
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    public interface IByProductsScreen : IBXPPSMobilePDCScreenBase, IChooserParent
    {
        void SelectProduct(BXPPSMobilePDCData.PDCProduct product);
        void ClearProductCodeField();
        void FocusOnProductCodeField();
        void ClearQuantityField();
        void FocusOnQuantityfield();
        void UpdateProductsOnScreen();
        void AddProductToPDCBooking(BXPPSMobilePDCData.PDCProduct newProduct);
        void SetProductCodeField(string productCode);
        void CloseScreen();
        void DisableControlsInViewMode();
        void SetListDataSource(List<BXPPSMobilePDCData.PDCProduct> dataSource);
        void SetInformationTextBoxes(BXPPSMobilePDCData.PDCBooking pdcBooking);
        void RefreshByProductQuantity(BXPPSMobilePDCData.PDCProduct prod);
        /// <summary>
        /// Returns a typed BinLocation, while SetBinLocation takes only a code string.
        /// </summary>
        BXPPSMobilePDCData.BinLocation GetBinLocation();
        void SetBinLocation(string binLocation);
        void SetUoMText(string uom);
        /// <summary>
        /// Returns the list the screen currently shows, so callers can read back the products after
        /// edits.
        /// </summary>
        List<BXPPSMobilePDCData.PDCProduct> GetListDataSource();
    }
}
