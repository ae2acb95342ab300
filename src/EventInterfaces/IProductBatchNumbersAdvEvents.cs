/*
 * Callbacks for entering product batch numbers where each entry carries quantity, bin location,
 * two user texts, SSCC, a second batch number and a best-before date.
 */
using BXPPSMobilePDCData;
using System;
namespace PeltaLio.EventInterfaces {
	public interface IProductBatchNumbersAdvEvents {
		/// <summary>
		/// The scan passes every field of the new entry at once, so the implementer can create it
		/// in one step.
		/// </summary>
		void OnBatchNumberScanned(string batchNumber, decimal quantity, string binLocation, string user1Text, string user2Text, string sscc, string batchNumber2, DateTime bestBeforeDate);
		void OnCancelPressed();
		void OnDeletePressed();
		void OnDonePressed();
		void OnLoad();
		void OnSetSelectedItem(PDCSerialBatch item);
		void OnTimeOut();
		void OnUnload();
		bool OnBinLocationValidate(string binLocationCode);
		void OnBinLocationCFLClicked();
		BinLocation GetBinLocationByCode(string binLocationCode);
		/// <summary>
		/// Carries all editable fields of the selected entry after any of them changes.
		/// </summary>
		void OnFieldValueChanged(string binLocation, decimal quantity, string user1Text, string user2Text, string sscc, string batchNumber2, DateTime bestBeforeDate);
		void OnSplitPressed();
		void OnRejectedPressed();
		/// <summary>
		/// Resolves a typed SSCC code to its container object.
		/// </summary>
		SerialShippingContainer GetSSCCByCode(string sscc);
		void OnBatchAttributesPressed();
	}
}
