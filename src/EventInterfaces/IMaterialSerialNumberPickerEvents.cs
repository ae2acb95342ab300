/*
 * Callbacks for picking material serial numbers by scanning or selecting, deleting, then
 * processing or cancelling.
 */
using BXPPSMobilePDCData;
namespace PeltaLio.EventInterfaces {
	public interface IMaterialSerialNumberPickerEvents {
		void OnDeletePressed();
		void OnLoad();
		void OnProcessSelectedNumbers();
		void OnSelectSerialNumber(SerialBatchItem serialBatchItem);
		void OnSerialNumberScanned(string serialNumber);
		void OnTimeOut();
		void OnUnload();
		void OnCancelPressed();
	}
}
