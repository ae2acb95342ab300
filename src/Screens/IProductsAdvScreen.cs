/*
 * Declares what a products screen must offer so calling logic can set, clear and focus its product
 * code and quantity fields, fill its product list, and show booking, bin location and unit
 * details.
 */
using System.Collections.Generic;
using BXPPSMobilePDCData;

namespace PeltaLio.Screens
{
    public interface IProductsAdvScreen : IBXPPSMobilePDCScreenBase, AppLogicBaseInterfaces.IMScreenServices, AppLogicBaseCustomization.IMScreenCustomizationServices, IChooserParent
    {
		void SelectProduct(PDCProduct product);
		void ClearProductCodeField();
		void FocusOnProductCodeField();
		void ClearQuantityField();
		void FocusOnQuantityfield();
		void UpdateProductsOnScreen();
		void AddProductToPDCBooking(PDCProduct newProduct);
		void SetProductCodeField(string productCode);
		void CloseScreen();
		void DisableControlsInViewMode();
		/// <summary>
		/// Takes the product list together with a default bin location; GetListDataSource hands a
		/// list back for reading.
		/// </summary>
		void SetListDataSource(List<PDCProduct> dataSource, BinLocation defaultBinLocation);
		void SetInformationTextBoxes(PDCBooking pdcBooking);
		void RefreshByProductQuantity(PDCProduct prod);
		BinLocation GetBinLocation();
		void SetBinLocation(string binLocation);
		void SetUoMText(string uom);
		void SetQuantityField(decimal qty);
		void SetRejectedQuantityField(decimal qty);
		List<PDCProduct> GetListDataSource();
		void ShowOrHidePmxFields(bool isPMXManagedWarehouse);
		void SetSSCC(string sscc);
		void SetSerialBatchButtonEnabled(bool isEnabled);
    }
}
