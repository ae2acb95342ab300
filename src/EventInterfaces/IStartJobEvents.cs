/*
 * Declares start-job handlers: operation ID and work center scans, the work center chooser,
 * starting a job or its setup, approval, clearing fields and logout. Warning answers arrive with
 * their message box id.
 */
namespace PeltaLio.EventInterfaces
{
    public interface IStartJobEvents
    {
        void OnApprovePressed();

        void OnClearAllFields();

        void OnLoad();

        void OnLogout();

        void OnOKAnsweredForUserQueryWarningResponse(string messageBoxId);

        void OnOperationIDScanned(string operationID);

        void OnStartjobPressed();

        void OnStartSetupPressed();

        void OnTimeOut();

        void OnUnload();

        void OnWorkCenterCFLClicked();

        void OnWorkCenterScanned(string workCenterCode);
    }
}
