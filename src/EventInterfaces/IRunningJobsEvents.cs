/*
 * Declares handlers for a running-jobs list: operation scan or selection by ID, start, approve,
 * stop or break of the selected jobs, and logout. A confirmed warning is reported by its message
 * box id.
 */
namespace PeltaLio.EventInterfaces
{
    public interface IRunningJobsEvents
    {
        void OnActivate();

        void OnApprovePressed();

        void OnBreakSelectedJobs();

        void OnLoad();

        void OnLogout();

        void OnMessageBoxAnsweredOKForUserQueryWarning(string messageBoxId);

        void OnOperationIDScanned(string operationID);

        void OnOperationSelected(string operationID);

        void OnStartButtonClicked();

        void OnStopSelectedJobs();

        void OnTimeOut();

        void OnUnload();
    }
}
