/*
 * Declares the handlers for a serial-number screen whose scans and field edits carry a bin
 * location and two user texts. Two members return values: a bin-location validity flag and a bin
 * location found by code.
 */
namespace PeltaLio.EventInterfaces
{
    public interface IProductSerialNumbersAdvEvents
    {        
        void OnCancelPressed();        
        void OnDeletePressed();
        void OnDonePressed();
        void OnLoad();
        void OnRejectPressed();
        void OnSelectedSerialNumberChanged(BXPPSMobilePDCData.PDCSerialBatch serialItem);
        /// <summary>
        /// Each scan delivers the serial number together with the bin location and both user texts,
        /// so one call holds the whole row.
        /// </summary>
        void OnSerialNumberScanned(string serialNumber, string binLocation, string user1Text, string user2Text);
        void OnTimeOut();
        void OnUnload();
        bool OnBinLocationValidate(string binLocationCode);
        void OnBinLocationCFLClicked();
        BXPPSMobilePDCData.BinLocation GetBinLocationByCode(string text);
        void OnFieldValueChanged(string binLocation, string user1Text, string user2Text);
    }
}
