/*
 * Callbacks for entering by-products: scanning or focusing a product, adding or updating quantity
 * and bin location, and validating bin codes.
 */
using BXPPSMobilePDCData;

namespace PeltaLio.EventInterfaces {
	public interface IByProductsEvents {
		void OnAddSelectedItem(decimal quantity, BinLocation binLocation);
		void OnCancelPressed();
		void OnDonePressed();
		void OnFocusedProductChanged(PDCProduct product);
		void OnLoad();
		void OnTextProductScanned(string productCode);
		void OnTimeOut();
		void OnUnload();
		void OnUpdateSelectedItem(decimal quantity, BinLocation binLocation);
		/// <summary>
		/// Returns whether the typed code is acceptable; GetBinLocationByCode resolves it to an
		/// object.
		/// </summary>
		bool OnBinLocationValidate(string binLocationCode);
		BinLocation GetBinLocationByCode(string binLocationCode);
		void OnBinLocationCFLClicked();
	}
}
