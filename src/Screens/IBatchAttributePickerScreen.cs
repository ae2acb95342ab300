/*
 * Declares a screen that edits one batch attribute for a booking. It shows the booking, item,
 * batch number, quantity and unit, then the attribute name, whether it is required, and either a
 * free value or a pick list of valid values.
 */
using BXPPSMobilePDCData;
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    public interface IBatchAttributePickerScreen : IBXPPSMobilePDCScreenBase
    {
        void CloseScreen();
        void SetInformationTextBoxes(PDCBooking pdcBooking);
        void SetUoMText(string uom);
        void SetItemText(PDCProduct product);
        void SetBatchNumber(string batchNumber);
        void SetQuantity(decimal qty);
        void SetAttributeName(string attributeName);
        /// <summary>
        /// The value is passed as object, and the accompanying BatchAttributeTypeWMSConvertor says
        /// what type it holds.
        /// </summary>
        void SetAttributeValue(object attributeValue, BatchAttributeTypeWMSConvertor type);
        void SetIsRequired(bool isRequired);
        void SetListDataSource(List<BatchAttributeValidValue> validValues);
        void SetSelectedListItem(BatchAttributeValidValue selectedItem);
        /// <summary>
        /// Returns the edited value as object, so callers must cast it to the attribute's type.
        /// </summary>
        object GetAttributeValue();
    }
}
