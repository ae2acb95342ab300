/*
 * Declares WCT list handlers: back, new, modify, close, selected-item changes, activation,
 * time-out and lifecycle.
 */
namespace PeltaLio.EventInterfaces
{
    public interface IWCTListEvents
    {
        void OnActivate();

        void OnBackPressed();

        void OnNewPressed();

        void OnClosePressed();

        void OnTimeOut();

        void OnLoad();

        void OnUnload();

        void OnSelectedItemChanged(BXPPSMobilePDCData.WCTItem item);

        void OnModifyPressed();
    }
}
