/*
 * Callbacks for picking one valid value of a batch attribute, then confirming or cancelling.
 */
using BXPPSMobilePDCData;

namespace PeltaLio.EventInterfaces {
    public interface IBatchAttributePickerEvents {
		void OnCancelPressed();
		void OnSetPressed();
		void OnLoad();
		void OnUnload();
		void OnSetSelectedItem(BatchAttributeValidValue batchAttributeValidValue);
		

	}
}
