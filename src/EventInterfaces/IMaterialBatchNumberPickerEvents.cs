/*
 * Callbacks for picking material batch numbers by scan or list selection, adding or updating
 * quantities.
 */
using BXPPSMobilePDCData;
namespace PeltaLio.EventInterfaces {
	public interface IMaterialBatchNumberPickerEvents {
		void OnAddQuantity(decimal quantity);
		void OnBatchNumberScanned(string batchNumber);
		void OnLoad();
		void OnProcessSelectedNumbers();
		void OnSelectBatchNumber(SerialBatchItem serialBatchItem);
		void OnTimeOut();
		void OnUnload();
		void OnUpdateQuantity(decimal quantity);
		void OnCancelPressed();
	}
}
