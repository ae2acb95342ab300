/*
 * Callbacks for entering product batch numbers by scan, adding or updating quantity and deleting
 * entries.
 */
using BXPPSMobilePDCData;
namespace PeltaLio.EventInterfaces {
	public interface IProductBatchNumbersEvents {
		void OnAddPressed(decimal quantity);
		/// <summary>
		/// The flag marks whether the scanned batch is booked as rejected.
		/// </summary>
		void OnBatchNumberScanned(string batchNumber, bool isRejected);
		void OnCancelPressed();
		void OnDeletePressed();
		void OnDonePressed();
		void OnLoad();
		void OnSetSelectedItem(PDCSerialBatch item);
		void OnTimeOut();
		void OnUnload();
		void OnUpdatePressed(decimal quantity);
	}
}
