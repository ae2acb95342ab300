/*
 * Declares QC result handlers in which the good, rejected and repairable buttons each pass a
 * decimal quantity. A separate member reacts to the selected parameter changing.
 */
namespace PeltaLio.EventInterfaces
{
    public interface IQCResultsEvents
    {
        void OnActivate();

        void OnButtonGoodPressed(decimal quantity);

        void OnButtonRejectedPressed(decimal quantity);

        void OnButtonRepairablePressed(decimal quantity);

        void OnButtonSetValuePressed();

        void OnCancelPressed();

        void OnLoad();

        void OnSelecteParameterChanged(BXPPSMobilePDCData.OperationParameter parameter);

        void OnTimeOut();

        void OnUnload();
    }
}
