/*
 * Drives the batch-number screen for the product in AL.SerialBatchPickerCurrentProduct, whose
 * SerialBatchNumbers list is bound to the screen. A scan selects a line with that number or
 * creates a new one. Edits in the detail fields, the reject toggle, split and delete all change
 * lines and then call UpdateQuantities to recount. There are two selection holders:
 * AL.SelectedPDCSerialBatch, used by delete, reject, field edits and batch attributes, and
 * SelectedBatch, used by split; OnSetSelectedItem sets both. OnDonePressed checks the accepted and
 * rejected sums against the product's completed and rejected quantities, writes them to the
 * matching product of the booking and then closes.
 */
using System;
using System.Linq;
using AppLogicBaseCustomization;
using BxServiceCommon.Data;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using BXPPSMobilePDCData;
using BXPPSMobilePDCServices;

namespace PeltaLio.Events
{
    public class ProductBatchNumbersAdvEvents : EventsBase, IProductBatchNumbersAdvEvents
    {
        protected new IProductBatchNumbersAdvScreen Screen
        {
            get { return (IProductBatchNumbersAdvScreen)base.Screen; }
        }

        /// <summary>
        /// Set only in OnSetSelectedItem; OnSplitPressed reads this rather than
        /// AL.SelectedPDCSerialBatch.
        /// </summary>
        [CustomExposedProperty("SelectedItem")]
        private PDCSerialBatch SelectedBatch { get; set; }

        public ProductBatchNumbersAdvEvents(IProductBatchNumbersAdvScreen screen) : base(screen) { }

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();
                UpdateQuantities();
                Screen.ScreenState = AL.GetScreenStateForCurrentPDCbooking();

                if (AL.CurrentPDCBookingBookingMode == BookingMode.View)
                    Screen.DisableControlsInViewMode();

                // Each line's rejected label is set before the list is bound, so rejected lines
                // show the translated text from the start.
                foreach (var bi in AL.SerialBatchPickerCurrentProduct.SerialBatchNumbers)
                {
                    bi.UI_RejectedString = bi.IsQuantityRejected ? UI.TranslateText("Rejected") : "";
                }

                Screen.SetListDataSource(AL.SerialBatchPickerCurrentProduct.SerialBatchNumbers);
                Screen.SetInformationTextBoxes(AL.CurrentPDCBooking);
                Screen.SetItemText(AL.SerialBatchPickerCurrentProduct);

                // PMX fields appear only for PMX-managed warehouses. Batch attributes need that
                // and the EnablePDCBatchAttributes setting as well.
                Screen.ShowOrHidePmxFields(AL.IsPMXManagedWarehouse);
                Screen.SetBatchAttributesEnabled(AL.IsPMXManagedWarehouse && AL.Configuration.EnablePDCBatchAttributes);
                Screen.SetPMXDefaults(AL.SelectedOperation, AL.SerialBatchPickerCurrentProduct);

                // With a PMX warehouse and a chosen SSCC, the SSCC field is filled; otherwise the
                // product's default bin location is shown.
                if (AL.IsPMXManagedWarehouse && AL.SelectedSSCC != null)
                    Screen.SetSSCC(AL.SelectedSSCC.SSCC);
                else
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

        /// <summary>
        /// Sums the accepted and rejected quantities over the lines and sets, on each line, the
        /// total of all lines sharing its batch number. Example: X 3 accepted, X 2 rejected and Y 4
        /// accepted give accepted 7 and rejected 2, with line totals of 5, 5 and 4.
        /// </summary>
        private void UpdateQuantities()
        {
            decimal accepted = 0;
            decimal rejected = 0;

            foreach (var pdcSerialBatch in AL.SerialBatchPickerCurrentProduct.SerialBatchNumbers)
            {
                accepted += pdcSerialBatch.IsQuantityRejected ? 0 : pdcSerialBatch.Quantity;
                rejected += pdcSerialBatch.IsQuantityRejected ? pdcSerialBatch.Quantity : 0;

                // Split lines share one batch number, so this per-line figure shows the whole
                // amount of a batch across its lines.
                pdcSerialBatch.UI_TotalBatchQuantity =
                        AL.SerialBatchPickerCurrentProduct.SerialBatchNumbers
                        .Where(w => w.SerialBatchNumber == pdcSerialBatch.SerialBatchNumber)
                        .Sum(w => w.Quantity);
            }

            // Shows both sums next to the product's CompletedQuantity and RejectedQuantity
            // targets, the same pair that OnDonePressed requires to match.
            Screen.UpdateQuantityFields(accepted, AL.SerialBatchPickerCurrentProduct.CompletedQuantity,
                                        rejected, AL.SerialBatchPickerCurrentProduct.RejectedQuantity,
                                        AL.SerialBatchPickerCurrentProduct.InventoryUoM);
        }

        public void OnBatchNumberScanned(string batchNumber, decimal quantity, string binLocation, string user1Text,
                                         string user2Text, string sscc, string batchNumber2, DateTime bestBeforeDate)
        {
            try
            {
                // An empty scan is ignored.
                if (String.IsNullOrEmpty(batchNumber)) return;

                foreach (var batchItem in AL.SerialBatchPickerCurrentProduct.SerialBatchNumbers)
                {
                    // Numbers are compared upper-cased, and a scan that matches an existing line
                    // only selects it. Only OnSplitPressed creates a further line with the same
                    // number.
                    if (batchItem.SerialBatchNumber.ToUpper() == batchNumber.ToUpper())
                    {
                        Screen.ClearBatchNumberField();
                        Screen.SelectSerialBatchItem(batchItem);
                        Screen.FocusOnBatchNumberField();
                        return;
                    }
                }

                CreateNewBatchItemLine(batchNumber, quantity, binLocation, user1Text, user2Text, sscc, batchNumber2, bestBeforeDate);
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        private void CreateNewBatchItemLine(string batchNumber, decimal quantity, string binLocation, string user1Text,
            string user2Text, string sscc, string batchNumber2, DateTime bestBeforeDate)
        {
            var bl = AL.GetBinLocationByCode(binLocation);

            // A bin code that was typed but doesn't resolve stops here, before any line is made.
            // An empty code is not checked.
            if (!String.IsNullOrEmpty(binLocation) && String.IsNullOrEmpty(bl.BinLocationCode))
            {
                ShowErrorMessage("BinLocationDoesNotExist", binLocation);
                return;
            }

            // A new line starts as accepted, non-serial and flagged IsNew, with the scanned
            // quantity and the extra fields copied in.
            var newBatchNr = new PDCSerialBatch();

            newBatchNr.IsNew = true;
            newBatchNr.IsSerial = false;
            newBatchNr.IsQuantityRejected = false;
            newBatchNr.UI_RejectedString = "";
            newBatchNr.Code = "";
            newBatchNr.Name = "";
            newBatchNr.Quantity = quantity;
            newBatchNr.SerialBatchNumber = batchNumber;
            newBatchNr.BinLocation = bl.InternalNumber;
            newBatchNr.BinLocationName = bl.BinLocationCode;
            newBatchNr.UserField1Value = user1Text;
            newBatchNr.UserField2Value = user2Text;
            newBatchNr.SSCC = sscc;
            newBatchNr.SerialBatchNumber2 = batchNumber2;
            newBatchNr.BestBeforeDate = bestBeforeDate;

            Screen.AddBatchNumberItem(newBatchNr);
            Screen.ClearBatchNumberField();
            // Focus moves to the quantity field, and the sums are recounted to include the new
            // line.
            Screen.FocusOnBatchQuantityField();

            UpdateQuantities();
        }

        public void OnDonePressed()
        {
            try
            {
                // View mode skips both the quantity check and the write-back, but bin locations
                // are still collected and attributes validated before closing.
                if (AL.CurrentPDCBookingBookingMode != BookingMode.View)
                {
                    decimal accepted = 0;
                    decimal rejected = 0;

                    foreach (var pdcSerialBatch in AL.SerialBatchPickerCurrentProduct.SerialBatchNumbers)
                    {
                        accepted += pdcSerialBatch.IsQuantityRejected ? 0 : pdcSerialBatch.Quantity;
                        rejected += pdcSerialBatch.IsQuantityRejected ? pdcSerialBatch.Quantity : 0;
                    }

                    // Both sums must equal their targets exactly. Example: completed 10 and
                    // rejected 0, with lines of 8 accepted and 2 rejected, fails on the rejected
                    // side.
                    if (accepted != AL.SerialBatchPickerCurrentProduct.CompletedQuantity || rejected != AL.SerialBatchPickerCurrentProduct.RejectedQuantity)
                    {
                        ShowErrorMessage("SerialBatchQuantityError", AL.SerialBatchPickerCurrentProduct.ProductCode);
                        return;
                    }

                    // The product line ID picks the target: the main product if it matches,
                    // otherwise the first by-product with the same ID. If nothing matches, no
                    // quantities are written.
                    if (AL.CurrentPDCBooking.MainProduct != null && AL.SerialBatchPickerCurrentProduct.ProductionOrderProductLineID == AL.CurrentPDCBooking.MainProduct.ProductionOrderProductLineID)
                    {
                        AL.CurrentPDCBooking.MainProduct.CompletedQuantity = accepted;
                        AL.CurrentPDCBooking.MainProduct.RejectedQuantity = rejected;
                    }
                    else
                    {
                        foreach (var product in AL.CurrentPDCBooking.ByProducts)
                        {
                            if (product.ProductionOrderProductLineID == AL.SerialBatchPickerCurrentProduct.ProductionOrderProductLineID)
                            {
                                product.CompletedQuantity = accepted;
                                product.RejectedQuantity = rejected;
                                break;
                            }
                        }
                    }
                }

                AL.CollectPDCBinLocationsForCurrentProduct();

                // A failed attribute check leaves the screen open.
                if (!AL.ValidatePDCBatchAttributesForCurrentProduct())
                    return;

                Screen.CloseScreen();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnSetSelectedItem(PDCSerialBatch batchItem)
        {
            // Both selection holders are set first. AL.GetBatchAttributesForSerialBatchItem runs
            // outside the try, so its exceptions go to the caller.
            AL.SelectedPDCSerialBatch = batchItem;
            SelectedBatch = batchItem;

            AL.GetBatchAttributesForSerialBatchItem();

            try
            {
                // A null item passes null to each text setter and 0 as the quantity.
                Screen.SetBinLocation(batchItem?.BinLocationName);
                Screen.SetQuantity(batchItem?.Quantity ?? 0.0M);
                Screen.SetUser1Text(batchItem?.UserField1Value);
                Screen.SetUser2Text(batchItem?.UserField2Value);
                Screen.SetSSCC(batchItem?.SSCC);
                Screen.SetBatch2Text(batchItem?.SerialBatchNumber2);

                // SetBestBeforeText is called only for a date later than DateTime.MinValue, the
                // value that split lines carry.
                if (batchItem != null && batchItem.BestBeforeDate > DateTime.MinValue)
                    Screen.SetBestBeforeText(batchItem.BestBeforeDate);
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnCancelPressed()
        {
            Screen.CloseScreen();
        }

        public void OnDeletePressed()
        {
            try
            {
                if (AL.SelectedPDCSerialBatch == null)
                {
                    ShowErrorMessage("YouShouldPickABatchNumberFirst");
                    return;
                }
                // The selection is cleared only when the screen's removal call returns 0; the sums
                // are recounted either way.
                if (Screen.RemoveBatchNumberItem(AL.SelectedPDCSerialBatch) == 0)
                    AL.SelectedPDCSerialBatch = null;
                UpdateQuantities();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public bool OnBinLocationValidate(string binLocationCode)
        {
            // Any non-null code passes, including an empty one, which GetBinLocationByCode then
            // resolves to the product's default bin.
            return binLocationCode != null;
        }

        public BinLocation GetBinLocationByCode(string binLocationCode)
        {
            // An empty or null code falls back to the product's BinLocationName.
            return !String.IsNullOrEmpty(binLocationCode) ?
                   AL.GetBinLocationByCode(binLocationCode) :
                   AL.GetBinLocationByCode(AL.SerialBatchPickerCurrentProduct.BinLocationName);
        }

        public void OnBinLocationCFLClicked()
        {
            try
            {
                // Opens a simple chooser over all bin locations, starting from the current field
                // value, with the Warehouse kind also passed as its string name.
                UI.NewSimpleChooserScreen(Screen, AL.GetAllBinLocations(), Screen.GetBinLocation(),
                                          SimpleChooserKind.Warehouse, SimpleChooserKind.Warehouse.ToString());
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnFieldValueChanged(string binLocation, decimal quantity, string user1Text, string user2Text,
            string sscc, string batch2, DateTime bestBeforeDate)
        {
            // Because this goes through GetBinLocationByCode, an emptied field is resolved to the
            // product's default bin, which is written back to the field and the selected line.
            var bl = GetBinLocationByCode(binLocation);

            if (!String.IsNullOrEmpty(binLocation) && String.IsNullOrEmpty(bl.BinLocationCode))
            {
                ShowErrorMessage("BinLocationDoesNotExist", binLocation);
                return;
            }

            Screen.SetBinLocation(bl.BinLocationCode);

            // Without a selection only the bin field is updated. With one, every detail value is
            // copied onto the line, and the sums and the row are refreshed.
            if (AL.SelectedPDCSerialBatch != null)
            {
                AL.SelectedPDCSerialBatch.BinLocation = bl.InternalNumber;
                AL.SelectedPDCSerialBatch.BinLocationName = bl.BinLocationCode;
                AL.SelectedPDCSerialBatch.Quantity = quantity;
                AL.SelectedPDCSerialBatch.UserField1Value = user1Text;
                AL.SelectedPDCSerialBatch.UserField2Value = user2Text;
                AL.SelectedPDCSerialBatch.SSCC = sscc;
                AL.SelectedPDCSerialBatch.SerialBatchNumber2 = batch2;
                AL.SelectedPDCSerialBatch.BestBeforeDate = bestBeforeDate;

                UpdateQuantities();
                Screen.RefreshBatchNumberItem(AL.SelectedPDCSerialBatch);
            }
        }

        public void OnSplitPressed()
        {
            if (SelectedBatch == null)
            {
                ShowErrorMessage("YouShouldPickABatchNumberFirst");
                return;
            }

            // The new line keeps the batch number and user fields and takes quantity 0 and the
            // product's default bin. SSCC and the second batch number are null, and the
            // best-before date is DateTime.MinValue.
            CreateNewBatchItemLine(SelectedBatch.SerialBatchNumber, 0.0M, AL.SerialBatchPickerCurrentProduct.BinLocationName, SelectedBatch.UserField1Value, SelectedBatch.UserField2Value, null, null, DateTime.MinValue);
        }

        public void OnRejectedPressed()
        {
            try
            {
                if (AL.SelectedPDCSerialBatch == null)
                {
                    ShowErrorMessage("YouShouldPickABatchNumberFirst");
                    return;
                }
                // Toggles rejection, so pressing twice restores the line; the label, row and sums
                // follow the new state.
                AL.SelectedPDCSerialBatch.IsQuantityRejected = !AL.SelectedPDCSerialBatch.IsQuantityRejected;
                AL.SelectedPDCSerialBatch.UI_RejectedString = AL.SelectedPDCSerialBatch.IsQuantityRejected ?
                                                              UI.TranslateText("Rejected") : "";
                Screen.RefreshBatchNumberItem(AL.SelectedPDCSerialBatch);
                UpdateQuantities();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public SerialShippingContainer GetSSCCByCode(string sscc)
        {
            return AL.GetSSCCByCode(sscc);
        }

        public void OnBatchAttributesPressed()
        {
            // Needs a current product and a selected line with a non-empty batch number.
            if (AL.SerialBatchPickerCurrentProduct != null && AL.SelectedPDCSerialBatch != null && !String.IsNullOrEmpty(AL.SelectedPDCSerialBatch.SerialBatchNumber))
            {
                // Each of the line's attributes passes through AL.CopyBatchAttributes into a fresh
                // AL.SelectedBatchAttributes list before the attribute screen opens.
                AL.SelectedBatchAttributes = new System.Collections.Generic.List<BatchAttribute>();

                foreach (var attribute in AL.SelectedPDCSerialBatch.BatchAttributes)
                {
                    var batchAttribute = AL.CopyBatchAttributes(attribute);

                    AL.SelectedBatchAttributes.Add(batchAttribute);
                }

                UI.NewBatchAttributesScreen();
            }
            else
                ShowErrorMessage("YouShouldPickABatchNumberFirst");
        }
    }
}
