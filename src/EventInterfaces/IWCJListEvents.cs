/*
 * Declares WCJ list handlers: back, new, modify, close, selected-item changes, activation,
 * time-out and lifecycle.
 */
namespace PeltaLio.EventInterfaces
{
    public interface IWCJListEvents
    {
        void OnActivate();

        void OnBackPressed();

        void OnNewPressed();

        void OnClosePressed();

        void OnTimeOut();

        void OnLoad();

        void OnUnload();

        void OnSelectedItemChanged(BXPPSMobilePDCData.WCJItem item);

        void OnModifyPressed();
    }
}
