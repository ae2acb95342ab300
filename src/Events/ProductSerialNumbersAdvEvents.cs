/*
 * Edits the serial numbers of the product held in AL.SerialBatchPickerCurrentProduct within the
 * current PDC booking. Scanning either selects an existing serial, matched without regard to case,
 * or hands the screen a new entry with quantity one plus bin and user field values. Delete, reject
 * and field edits act on AL.SelectedPDCSerialBatch. UpdateQuantities compares the counts of
 * rejected and non-rejected serials with the product's completed and rejected quantities after
 * each change. Outside view mode, Done requires those counts to match exactly, writes them back to
 * the main product or by-products with the same production order line ID, and closes.
 */
using System;

using AppLogicBaseCustomization;
using AppLogicBaseInterfaces;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using BXPPSMobilePDCData;

namespace PeltaLio.Events
{
    public class ProductSerialNumbersAdvEvents : EventsBase, IProductSerialNumbersAdvEvents
    {
        protected new IProductSerialNumbersAdvScreen Screen
        {
            get { return (IProductSerialNumbersAdvScreen)(base.Screen); }
        }

        #region Custom event-involved custom exposed properties
        /// <summary>
        /// Exposed to the screen under the name "SelectedItem" and set together with
        /// AL.SelectedPDCSerialBatch; the handlers here read the AL copy.
        /// </summary>
        [CustomExposedProperty("SelectedItem")]
        private PDCSerialBatch SelectedSerial { get; set; }
        #endregion

        public ProductSerialNumbersAdvEvents(IProductSerialNumbersAdvScreen screen)
            : base(screen)
        {
        }

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();

                // The quantity fields are filled before the list is bound, from the serials
                // already on the product.
                UpdateQuantities();

                Screen.ScreenState = AL.GetScreenStateForCurrentPDCbooking();
                if (AL.CurrentPDCBookingBookingMode == BookingMode.View)
                    Screen.DisableControlsInViewMode();

                // Each loaded serial gets its label from its rejected flag: the translated
                // "Rejected" text or an empty string.
                foreach (var serial in AL.SerialBatchPickerCurrentProduct.SerialBatchNumbers)
                {
                    serial.UI_RejectedString = serial.IsQuantityRejected ? UI.TranslateText("Rejected") : "";
                }

                Screen.SetListDataSource(AL.SerialBatchPickerCurrentProduct.SerialBatchNumbers);
                Screen.SetInformationTextBoxes(AL.CurrentPDCBooking);
                Screen.SetItemText(AL.SerialBatchPickerCurrentProduct);
                Screen.SetBinLocation(AL.SerialBatchPickerCurrentProduct.BinLocationName);
             }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public override void OnUnload()
        {
            try
            {
                base.OnUnload();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        #region IProductSerialNumbersAdvEvents Members

        public void OnSerialNumberScanned(string serialNumber, string binLocation, string user1Text, string user2Text)
        {
            try
            {
                // A null or empty scan does nothing.
                if (string.IsNullOrEmpty(serialNumber))
                    return;

                //First, search for existing serial in the list.
                //If there is one in the list, select it and return.
                foreach (var serial in AL.SerialBatchPickerCurrentProduct.SerialBatchNumbers)
                {
                    // Both sides are upper-cased, so "ab12" and "AB12" count as the same serial
                    // and the existing row is selected instead of a duplicate being added.
                    if (serial.SerialBatchNumber.ToUpper() == serialNumber.ToUpper())
                    {
                        Screen.SelectSerialBatchItem(serial);
                        Screen.ClearSerialNumberField();
                        Screen.FocusOnSerialNumberField();
                        return;
                    }
                }

                //Second, create new PDCSerialBatch entry
                //then add to the list.
                var newSerialBatch = new PDCSerialBatch();
                // A scanned serial starts as new, serial-type, not rejected, with empty code and
                // name and a quantity of exactly one.
                newSerialBatch.IsNew = true;
                newSerialBatch.IsSerial = true;
                newSerialBatch.IsQuantityRejected = false;
                newSerialBatch.UI_RejectedString = "";
                newSerialBatch.Code = "";
                newSerialBatch.Name = "";
                newSerialBatch.Quantity = 1;
                newSerialBatch.SerialBatchNumber = serialNumber;

                // The bin code typed on the screen is resolved through AL, and both its internal
                // number and its code are stored on the new serial.
                var binLocationObject = AL.GetBinLocationByCode(binLocation);
                newSerialBatch.BinLocation = binLocationObject.InternalNumber;
                newSerialBatch.BinLocationName = binLocationObject.BinLocationCode;
                newSerialBatch.UserField1Value = user1Text;
                newSerialBatch.UserField2Value = user2Text;

                Screen.AddSerialNumberItem(newSerialBatch);

                Screen.ClearSerialNumberField();
                Screen.FocusOnSerialNumberField();

                // Recounts after adding so the quantity fields reflect the new row.
                UpdateQuantities();
        }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Each serial counts as one unit whatever its Quantity. Example: 5 serials with 1 rejected
        /// gives 4 shown against CompletedQuantity and 1 shown against RejectedQuantity. The
        /// product quantities are cast to int, which drops any fractional part.
        /// </summary>
        private void UpdateQuantities()
        {
            var totalNonRejectedProducts = 0;
            var totalRejectedProducts = 0;

            foreach (var serial in AL.SerialBatchPickerCurrentProduct.SerialBatchNumbers)
            {
                totalNonRejectedProducts += serial.IsQuantityRejected ? 0 : 1;
                totalRejectedProducts += serial.IsQuantityRejected ? 1 : 0;
            }

            Screen.UpdateQuantityFields(totalNonRejectedProducts, (int) AL.SerialBatchPickerCurrentProduct.CompletedQuantity,
                totalRejectedProducts, (int) AL.SerialBatchPickerCurrentProduct.RejectedQuantity,
                AL.SerialBatchPickerCurrentProduct.InventoryUoM);
        }

        public void OnSelectedSerialNumberChanged(PDCSerialBatch serialItem)
        {
            try
            {
                // Both selections are updated. A null item, meaning no selection, clears the bin
                // and user fields on the screen.
                AL.SelectedPDCSerialBatch = serialItem;
                SelectedSerial = serialItem;
                Screen.SetBinLocation(serialItem != null ? serialItem.BinLocationName:null);
                Screen.SetUser1Text(serialItem != null ? serialItem.UserField1Value : null);
                Screen.SetUser2Text(serialItem != null ? serialItem.UserField2Value : null);
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnDeletePressed()
        {
            try
            {
                // Delete needs a selected serial; otherwise only an error is shown.
                if(AL.SelectedPDCSerialBatch == null)
                {
                    ShowErrorMessage("YouShouldPickASerialNumberFirst");
                    return;
                }
                // The screen removes the row, and the recount that follows updates the quantity
                // fields.
                Screen.RemoveSerialNumberItem(AL.SelectedPDCSerialBatch);
                UpdateQuantities();
             }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnRejectPressed()
        {
            try
            {
                if(AL.SelectedPDCSerialBatch == null)
                {
                    ShowErrorMessage("YouShouldPickASerialNumberFirst");
                    return;
                }
                    // Reject toggles, so pressing it twice restores the serial; the label is
                    // recomputed to match the new flag.
                    AL.SelectedPDCSerialBatch.IsQuantityRejected = !AL.SelectedPDCSerialBatch.IsQuantityRejected;
                AL.SelectedPDCSerialBatch.UI_RejectedString = AL.SelectedPDCSerialBatch.IsQuantityRejected ? UI.TranslateText("Rejected") : "";
                Screen.RefreshSerialNumberItem(AL.SelectedPDCSerialBatch);
                UpdateQuantities();
             }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }


        public void OnDonePressed()
        {
            try
            {
                // In view mode nothing is validated or written back, and the screen just closes.
                if (AL.CurrentPDCBookingBookingMode != BookingMode.View)
                {
                    var totalNonRejectedProducts = 0;
                    var totalRejectedProducts = 0;

                    // The same counting rule as UpdateQuantities: one unit per serial.
                    foreach (var serial in AL.SerialBatchPickerCurrentProduct.SerialBatchNumbers)
                    {
                        totalNonRejectedProducts += serial.IsQuantityRejected ? 0 : 1;
                        totalRejectedProducts += serial.IsQuantityRejected ? 1 : 0;
                    }

                    // Both counts must equal the product's quantities. Example: with completed 4
                    // and rejected 1, four accepted serials plus one rejected passes, while three
                    // plus two fails and names the product code.
                    if (totalNonRejectedProducts != AL.SerialBatchPickerCurrentProduct.CompletedQuantity ||
                        totalRejectedProducts != AL.SerialBatchPickerCurrentProduct.RejectedQuantity)
                    {
                        ShowErrorMessage("SerialBatchQuantityError", AL.SerialBatchPickerCurrentProduct.ProductCode);
                        return;
                    }

                    // The picker product is matched to the main product by production order line
                    // ID; a null main product goes to the by-product search.
                    if (AL.CurrentPDCBooking.MainProduct != null &&
                        AL.SerialBatchPickerCurrentProduct.ProductionOrderProductLineID ==
                        AL.CurrentPDCBooking.MainProduct.ProductionOrderProductLineID)
                    {
                        AL.CurrentPDCBooking.MainProduct.CompletedQuantity = totalNonRejectedProducts;
                        // Count minus the non-rejected total equals the rejected count computed
                        // above.
                        AL.CurrentPDCBooking.MainProduct.RejectedQuantity =
                            AL.SerialBatchPickerCurrentProduct.SerialBatchNumbers.Count - totalNonRejectedProducts;
                    }
                    else
                    {
                        // Every by-product with the same line ID is updated, not only the first
                        // match.
                        foreach (var byProduct in AL.CurrentPDCBooking.ByProducts)
                        {
                            if (byProduct.ProductionOrderProductLineID ==
                                AL.SerialBatchPickerCurrentProduct.ProductionOrderProductLineID)
                            {
                                byProduct.CompletedQuantity = totalNonRejectedProducts;
                                byProduct.RejectedQuantity =
                                    AL.SerialBatchPickerCurrentProduct.SerialBatchNumbers.Count -
                                    totalNonRejectedProducts;
                            }
                        }
                    }
                }
                // Reached in view mode and after a successful write-back; a count mismatch has
                // already returned.
                Screen.CloseScreen();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnCancelPressed()
        {
            try
            {
                Screen.CloseScreen();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public bool OnBinLocationValidate(string binLocationCode)
        {
            // Only null fails validation, so an empty bin code is accepted.
            return binLocationCode != null;
        }

        public BinLocation GetBinLocationByCode(string binLocationCode)
        {
            // An empty code falls back to the current product's bin, so clearing the field
            // resolves to the product's bin rather than to none.
            return string.IsNullOrEmpty(binLocationCode) ? AL.GetBinLocationByCode(AL.SerialBatchPickerCurrentProduct.BinLocationName) : AL.GetBinLocationByCode(binLocationCode);
        }

        public void OnBinLocationCFLClicked()
        {
            try
            {
                UI.NewSimpleChooserScreen(Screen, AL.GetAllBinLocations(), Screen.GetBinLocation(), SimpleChooserKind.Warehouse, SimpleChooserKind.Warehouse.ToString());
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }
        #endregion

        /// <summary>
        /// Has no try/catch of its own. A non-empty code that resolves to an object with an empty
        /// BinLocationCode is reported as a bin that does not exist, and nothing is changed.
        /// </summary>
        public void OnFieldValueChanged(string binLocation, string user1Text, string user2Text)
        {
            var binLocationObject = GetBinLocationByCode(binLocation);
            if (!string.IsNullOrEmpty(binLocation) && string.IsNullOrEmpty(binLocationObject.BinLocationCode))
            {
                ShowErrorMessage("BinLocationDoesNotExist", binLocation);
                return;
            }
            // The screen shows the resolved code, which for empty input is the product's own bin
            // code.
            Screen.SetBinLocation(binLocationObject.BinLocationCode);
            // With no serial selected, only the screen's bin field is updated.
            if (AL.SelectedPDCSerialBatch == null)
            {
                return;
            }
            // Writes the bin and both user fields onto the selected serial, then redraws its row.
            AL.SelectedPDCSerialBatch.BinLocation = binLocationObject.InternalNumber;
            AL.SelectedPDCSerialBatch.BinLocationName = binLocationObject.BinLocationCode;
            AL.SelectedPDCSerialBatch.UserField1Value = user1Text;
            AL.SelectedPDCSerialBatch.UserField2Value = user2Text;
            Screen.RefreshSerialNumberItem(AL.SelectedPDCSerialBatch);
        }
    }
}
