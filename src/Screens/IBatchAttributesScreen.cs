/*
 * Declares a screen that lists a booking's batch attributes beside booking, item, batch, quantity
 * and unit details. It can be locked for view mode, and updateable attributes can be enabled
 * separately.
 */
using BXPPSMobilePDCData;
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    public interface IBatchAttributesScreen : IBXPPSMobilePDCScreenBase
    {
        void CloseScreen();
        void SetListDataSource(List<BatchAttribute> dataSource);
        void SetInformationTextBoxes(PDCBooking pdcBooking);
        void SetUoMText(string uom);
        void SetItemText(PDCProduct product);
        void SetBatchNumber(string batchNumber);
        void SetQuantity(decimal qty);
        void DisableControlsInViewMode();
        void SetUpdateableBatchAttributesEnabled(bool isUpdateableBatchAttributeEnabled);
    }
}
