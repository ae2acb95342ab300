/*
 * Callbacks for picking material batch numbers with quantity and bin location per entry, including
 * splitting or deleting an entry and processing the final selection.
 */
using BXPPSMobilePDCData;
namespace PeltaLio.EventInterfaces {
	public interface IMaterialBatchNumberPickerAdvEvents {
		/// <summary>
		/// A scan carries the batch number together with its quantity and bin location code in one
		/// call.
		/// </summary>
		void OnBatchNumberScanned(string batchNumber, decimal quantity, string binLocation);
		void OnLoad();
		void OnProcessSelectedNumbers();
		void OnSelectBatchNumber(SerialBatchItem serialBatchItem);
		void OnTimeOut();
		void OnUnload();
		void OnUpdateQuantity(decimal quantity);
		void OnCancelPressed();
		void OnSplitPressed();
		void OnDeletePressed();
		void OnBinLocationCFLClicked();
		BinLocation GetBinLocationByCode(string text);
		void OnFieldValueChanged(string binLocation, decimal quantity);
		bool OnBinLocationValidate(string binLocationCode);
	}
}
