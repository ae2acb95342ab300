/*
 * Declares handlers for choosing an outsourced operation for QC by operation ID, delivery number
 * or supplier code. Chooser results return through a string id with an untyped item.
 */
namespace PeltaLio.EventInterfaces
{
    public interface IQCOutsourcedOperationSelectionEvents
    {
        void OnCancelPressed();

        void OnDeliveryNumberEntered(string deliveryNumber);

        void OnItemSelectedByChooser(string id, object item);

        void OnLoad();

        void OnOkPressed();

        void OnOpenDeliveryCFL();

        void OnOpenSupplierCFL();

        void OnOperationIDScanned(string operationID);

        void OnSupplierCodeEntered(string supplierCode);

        void OnTimeOut();

        void OnUnload();
    }
}
