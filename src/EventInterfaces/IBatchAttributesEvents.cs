/*
 * Callbacks for choosing a batch attribute, setting its value and finishing or cancelling.
 */
using BXPPSMobilePDCData;

namespace PeltaLio.EventInterfaces {
	public interface IBatchAttributesEvents {
		void OnCancelPressed();
		void OnSetValuePressed();
		void OnDonePressed();
		void OnLoad();
		void OnUnload();
		void OnSetSelectedItem(BatchAttribute batchAttribute);
		

	}
}
