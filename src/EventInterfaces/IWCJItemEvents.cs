/*
 * Declares handlers for a WCJ entry: work center scan or chooser, cancel, and lifecycle. Done
 * passes two WCJReason values, used as reason and entry type, plus free text.
 */
namespace PeltaLio.EventInterfaces
{
    public interface IWCJItemEvents
    {
        void OnActivate();

        void OnTimeOut();

        void OnLoad();

        void OnUnload();

        void OnCancelPressed();

        void OnWorkCenterCodeScanned(string workCenterCode);

        void OnOpenWorkCenterCFL();

        void OnDonePressed(BXPPSMobilePDCData.WCJReason reason, BXPPSMobilePDCData.WCJReason entryType, string text);

        void OnItemSelectedByChooser(string id, object item);
    }
}
