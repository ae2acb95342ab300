/*
 * Callbacks for a materials screen: focusing or scanning an item, scanning quantity and bin
 * location separately, updating the selected line, opening serial or batch entry and finishing.
 */
using BXPPSMobilePDCData;

namespace PeltaLio.EventInterfaces {
	public interface IMaterialsAdvEvents {
		void OnActivate();
		void OnCancelPressed();
		void OnDonePressed();
		void OnFocusedMaterialChanged(PDCMaterial material);
		void OnLoad();
		void OnSerialBatchPressed();
		void OnTextItemScanned(string itemCode);
		void OnTimeOut();
		void OnUnload();
		void OnUpdateSelectedItem(decimal quantity, BinLocation binLocation);
		BinLocation GetBinLocationByCode(string binLocationCode);
		void OnBinLocationCFLClicked();
		bool OnBinLocationValidate(string binLocationCode);
		void OnQuantityScanned(decimal qty);
		void OnBinLocationScanned(BinLocation binLocation);
		void OnBinLocationButtonPressed();
		/// <summary>
		/// Lets the screen hand an unresolved scanned bin code back to the handler for its message.
		/// </summary>
		void ShowMessageInvalidBinLocationScanned(string binLocationCode);
	}
}
