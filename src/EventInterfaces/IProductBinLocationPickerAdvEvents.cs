/*
 * Callbacks for picking product bin locations with a quantity each: scan, select, change quantity,
 * delete, validate and process.
 */
using BXPPSMobilePDCData;
namespace PeltaLio.EventInterfaces {
	public interface IProductBinLocationPickerAdvEvents {
		void OnDeletePressed();
		void OnLoad();
		void OnProcessSelectedBinLocations();
		void OnTimeOut();
		void OnUnload();
		void OnCancelPressed();
		void OnBinLocationScanned(string binLocation, decimal quantity);
		void OnBinLocationCFLClicked();
		/// <summary>
		/// Resolves a typed code; OnBinLocationValidate reports whether it is acceptable.
		/// </summary>
		BinLocation GetBinLocationByCode(string text);
		bool OnBinLocationValidate(string binLocationCode);
		void OnSelectBinLocation(PDCBinLocation pdcBinLocation);
		void OnQuantityChanged(decimal qty);
	}
}
