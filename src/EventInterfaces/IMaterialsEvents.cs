/*
 * Callbacks for a materials screen: scanning or focusing an item, adding or updating a line with
 * quantity and bin location, validating bin codes, and finishing.
 */
using BXPPSMobilePDCData;

namespace PeltaLio.EventInterfaces {
	public interface IMaterialsEvents {
		void OnActivate();
		void OnAddSelectedItem(decimal quantity, BinLocation binLocation);
		void OnCancelPressed();
		void OnDonePressed();
		void OnFocusedMaterialChanged(PDCMaterial material);
		void OnLoad();
		void OnSerialBatchPressed();
		void OnTextItemScanned(string itemCode);
		void OnTimeOut();
		void OnUnload();
		void OnUpdateSelectedItem(decimal quantity, BinLocation binLocation);
		/// <summary>
		/// Resolves a typed bin code to an object; validation is a separate call.
		/// </summary>
		BinLocation GetBinLocationByCode(string binLocationCode);
		void OnBinLocationCFLClicked();
		bool OnBinLocationValidate(string binLocationCode);
	}
}
