/*
 * Declares handlers for a WCT entry: work center scan or chooser, cancel, and lifecycle. Done
 * passes a WCTTicketType with free text.
 */
namespace PeltaLio.EventInterfaces
{
    public interface IWCTItemEvents
    {
        void OnActivate();

        void OnTimeOut();

        void OnLoad();

        void OnUnload();

        void OnCancelPressed();

        void OnWorkCenterCodeScanned(string workCenterCode);

        void OnOpenWorkCenterCFL();

        void OnDonePressed(BXPPSMobilePDCData.WCTTicketType ticketType, string text);

        void OnItemSelectedByChooser(string id, object item);
    }
}
