/*
 * Declares QC menu handlers: in-house and outsourced choices, reload, operation selection, focus
 * changes, cancel, time-out and lifecycle.
 */
namespace PeltaLio.EventInterfaces
{
    public interface IQCMenuEvents
    {
        void OnCancelPressed();
        void OnInHousePressed();
        void OnLoad();
        void OnOutSourcedPressed();
        void OnTimeOut();
        void OnUnload();
        void OnActivate();
        void OnOperationSelected(BXPPSMobilePDCData.OperationToQC operationToQC);
        void OnReloadPressed();
        void OnFocusedChanged(object item);
    }
}
