/*
 * Declares handlers for choosing an operation for QC by scanned operation ID, employee ID or work
 * center code. Either value can also come back from a chooser, delivered with a string id and an
 * untyped item.
 */
namespace PeltaLio.EventInterfaces
{
    public interface IQCOperationSelectionEvents
    {
        void OnCancelPressed();

        void OnEmployeeIDEntered(string employeeID);

        void OnItemSelectedByChooser(string id, object item);

        void OnLoad();

        void OnOkPressed();

        void OnOpenEmployeeCFL();

        void OnOpenWorkCenterCFL();

        void OnOperationIDScanned(string operationID);

        void OnTimeOut();

        void OnUnload();

        void OnWorkCenterCodeEntered(string workCenterCode);
    }
}
