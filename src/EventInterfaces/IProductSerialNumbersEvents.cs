/*
 * Declares handlers for a serial-number screen: buttons, load and unload, time-out, list
 * selection, and scans that carry only the serial number.
 */
namespace PeltaLio.EventInterfaces
{
    public interface IProductSerialNumbersEvents
    {        
        void OnCancelPressed();        
        void OnDeletePressed();
        void OnDonePressed();
        void OnLoad();
        void OnRejectPressed();
        void OnSelectedSerialNumberChanged(BXPPSMobilePDCData.PDCSerialBatch serialItem);
        void OnSerialNumberScanned(string serialNumber);
        void OnTimeOut();
        void OnUnload();        
    }
}
