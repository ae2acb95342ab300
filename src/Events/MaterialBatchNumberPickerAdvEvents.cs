/*
 * Drives a screen where the user assigns batch numbers, quantities and bin locations to the
 * material being booked. OnLoad binds AL.SerialBatchItems as the list, and every check and total
 * iterates those rows. Scanning selects an existing row or fetches matching batches from
 * PDCService and adds them; Split adds a zero-quantity copy of the selected row and Delete asks
 * the screen to remove it. Each change calls RefreshTotalQuantities to recompute per-row figures
 * and the summary. AL.SelectedSerialBatchItem, set by OnSelectBatchNumber, is the row that
 * quantity, bin, split and delete act on. OnProcessSelectedNumbers checks totals against the
 * booked quantity and overbooking setting, then merges rows into PDCSerialBatch entries that
 * replace the material's numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BLServicesBaseInterfaces;
using BXPPSMobilePDCData;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using AppLogicBaseCustomization;
using AppLogicBaseInterfaces;

namespace PeltaLio.Events
{
    public class MaterialBatchNumberPickerAdvEvents : EventsBase, IMaterialBatchNumberPickerAdvEvents
    {
        /// <summary>
        /// Shadows the base Screen with the picker screen type; the cast relies on the
        /// constructor's argument being what base.Screen returns.
        /// </summary>
        new protected IMaterialBatchNumberPickerAdvScreen Screen
        {
            get { return (IMaterialBatchNumberPickerAdvScreen)base.Screen; }
        }

        public MaterialBatchNumberPickerAdvEvents(IMaterialBatchNumberPickerAdvScreen screen)
            : base(screen)
        {
            
        }

        /// <summary>
        /// Set together with AL.SelectedSerialBatchItem in OnSelectBatchNumber and not read
        /// elsewhere in this class; the attribute exposes it as SelectedItem.
        /// </summary>
        [CustomExposedProperty("SelectedItem")]
        private SerialBatchItem SelectedBatch { get; set; }
        
        #region ALScreenEvents

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();

                Screen.ScreenState = AL.GetScreenStateForCurrentPDCbooking();
                Screen.SetListDataSource(AL.SerialBatchItems);
                // Totals are computed right after binding so the summary fields and each row's UI
                // quantities match the rows from the start.
                RefreshTotalQuantities();

                Screen.SetInformationTextBoxes(AL.SerialBatchPickerCurrentMaterial, AL.CurrentPDCBooking);
                Screen.SetBinLocation(AL.SerialBatchPickerCurrentMaterial.BinLocationName);
                Screen.SetBinLocationEnabled(!AL.IsPMXManagedWarehouse);
                if (AL.CurrentPDCBookingBookingMode == BookingMode.View)
                    Screen.DisableControlsInViewMode();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public override void OnUnload()
        {
            try
            {
                base.OnUnload();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        #endregion

        public void OnProcessSelectedNumbers()
        {
            try
            {
                // In view mode all checks and the write-back are skipped, but bin locations are
                // still collected and the screen closes.
                if (AL.CurrentPDCBookingBookingMode != BookingMode.View)
                {
                    // A booked quantity of 0 disables both total checks and is replaced later by
                    // the selected total. Example: booked 10 with rows of 4 and 5 gives 9 and
                    // blocks here; rows of 6 and 5 give 11, handled by the overbooking setting
                    // below.
                    if (SelectedBatchItemsQuantity < AL.SerialBatchPickerCurrentMaterial.Quantity && AL.SerialBatchPickerCurrentMaterial.Quantity != 0)
                    {
                        ShowErrorMessage("SerialBatchQuantityError", AL.SerialBatchPickerCurrentMaterial.ItemCode);
                        return;
                    }
                    
                    if (SelectedBatchItemsQuantity > AL.SerialBatchPickerCurrentMaterial.Quantity && AL.SerialBatchPickerCurrentMaterial.Quantity != 0)
                    {
                        // PDCOverbookingPermission 1 warns and continues, 0 shows an error and
                        // stops, and any other value continues with no message; the per-row and
                        // single-row checks follow the same three-way rule.
                        if (AL.Configuration.PDCOverbookingPermission == 1)
                        {
                            ShowWarningMessage("QuantityExceedsBookedQuantity", AL.SerialBatchPickerCurrentMaterial.ItemCode);
                        }
                        else if (AL.Configuration.PDCOverbookingPermission == 0)
                        {
                            ShowErrorMessage("QuantityExceedsBookedQuantity", AL.SerialBatchPickerCurrentMaterial.ItemCode);
                            return;
                        }
                    }

                    var selectedBatchNumberList = new List<PDCSerialBatch>();
                    string selectedWarehouse = null;
                    // One pass both validates each row and builds the result list; a failing row
                    // returns before the material's numbers are touched, discarding what was
                    // already collected.
                    foreach (var serialBatchItem in AL.SerialBatchItems)
                    {
                        // UI_AvailableQuantity is, for rows with a bin list, the amount in the
                        // row's current bin as set by RefreshTotalQuantities, so this check is per
                        // bin rather than per batch.
                        if (serialBatchItem.SelectedQuantity > serialBatchItem.UI_AvailableQuantity)
                        {
                            if (AL.Configuration.PDCOverbookingPermission == 1)
                            {
                                ShowWarningMessage("BookedQuantityExceedsAvailableQuantity", serialBatchItem.Number + (string.IsNullOrEmpty(serialBatchItem.BinLocation) ? "" : ", " + serialBatchItem.BinLocation));
                            }
                            else if (AL.Configuration.PDCOverbookingPermission == 0)
                            {
                                ShowErrorMessage("BookedQuantityExceedsAvailableQuantity", serialBatchItem.Number + (string.IsNullOrEmpty(serialBatchItem.BinLocation) ? "" : ", " + serialBatchItem.BinLocation));
                                return;
                            }
                        }

                        // selectedWarehouse holds the warehouse of the last row with a positive
                        // quantity, so all selected rows must share one warehouse; zero-quantity
                        // rows are skipped here and in the merge below.
                        if (serialBatchItem.SelectedQuantity > 0 && selectedWarehouse != null && selectedWarehouse != serialBatchItem.Warehouse)
                        {
                            ShowErrorMessage("SerialBatchNumberMustHaveSameWarehouse", serialBatchItem.Number);
                            return;
                        }
                        
            
                        if (serialBatchItem.SelectedQuantity > 0)
                        {
                            selectedWarehouse = serialBatchItem.Warehouse;
                            // Rows with the same batch number and bin are merged by adding
                            // quantities, matching the entry's BinLocationName (the looked-up
                            // bin's code) against the row's BinLocation; for example, a row of 3
                            // and its split copy of 2 in bin A become one entry of 5.
                            if (selectedBatchNumberList.Count(w => w.BinLocationName == serialBatchItem.BinLocation && w.SerialBatchNumber == serialBatchItem.Number) == 0)
                            {
                                // The row's bin code is resolved to a bin object whose
                                // InternalNumber and BinLocationCode fill the new entry.
                                var binLocation = AL.GetBinLocationByCode(serialBatchItem.BinLocation);
                                selectedBatchNumberList.Add(new PDCSerialBatch
                                                                 {
                                                                     Code = "",
                                                                     Name = "",
                                                                     IsNew = true,
                                                                     IsQuantityRejected = false,
                                                                     Quantity = serialBatchItem.SelectedQuantity,
                                                                     IsSerial = false,
                                                                     SerialBatchNumber = serialBatchItem.Number,
                                                                     BinLocation = binLocation.InternalNumber,
                                                                     BinLocationName = binLocation.BinLocationCode
                                                                 });
                            }
                            else
                            {
                                var serialBatchNumber = selectedBatchNumberList.FirstOrDefault(w => w.BinLocationName == serialBatchItem.BinLocation && w.SerialBatchNumber == serialBatchItem.Number);
                                serialBatchNumber.Quantity += serialBatchItem.SelectedQuantity;
                            }
                        }
                    }

                    // A zero booked quantity takes the selected total, so rows of 4 and 5 set it
                    // to 9.
                    if (AL.SerialBatchPickerCurrentMaterial.Quantity == 0)
                        AL.SerialBatchPickerCurrentMaterial.Quantity = SelectedBatchItemsQuantity;

                    // Existing numbers are cleared and replaced in full, so the material holds
                    // exactly the merged entries built in this pass.
                    AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers.Clear();
                    AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers.AddRange(selectedBatchNumberList);
                }

                // Runs in view mode as well, since it sits outside the booking-mode check.
                AL.CollectPDCBinLocationsForCurrentMaterial();
                Screen.CloseScreen();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnBatchNumberScanned(string batchNumber, decimal quantity, string binLocation)
        {
            try
            {
                // A null or empty scan does nothing, not even clearing the field.
                if (string.IsNullOrEmpty(batchNumber))
                    return;

                // A number already present only selects the first matching row and moves focus to
                // its quantity, with no service call.
                foreach (var sbi in AL.SerialBatchItems)
                {
                    // already in the underlying list
                    if (sbi.Number == batchNumber)
                    {
                        Screen.SelectSerialBatchItem(sbi);
                        Screen.ClearBatchNumberField();
                        Screen.FocusOnBatchQuantityField();
                        return;
                    }
                }

                // The warehouse of the first existing row limits the lookup, keeping new rows in
                // the single warehouse that OnProcessSelectedNumbers requires; with no rows, null
                // is passed.
                var currentWarehouse = AL.SerialBatchItems.Count > 0 ? AL.SerialBatchItems.FirstOrDefault().Warehouse : null;
                // The service wrapper is disposed when the using block ends, after the fetched
                // rows have been added to the screen.
                using (var pdcService = new PDCService())
                {
                    var serialBatchItemList = pdcService.Instance.GetBatchNumbersForItem(BLRequestCtx, AL.SerialBatchPickerCurrentMaterial.ItemCode, currentWarehouse);

                    // A null result and a result with no rows for the scanned number show the same
                    // message, naming the warehouse when one was used.
                    if (serialBatchItemList == null)
                    {
                        if (string.IsNullOrEmpty(currentWarehouse))
                            ShowErrorMessage("NoBatchNumberFoundForNumber", batchNumber);
                        else
                            ShowErrorMessage("NoBatchNumberFoundForNumberInSpecifiedWarehouse", batchNumber, currentWarehouse);
                    }
                    else
                    {
                        //clear out non matching batch numbers if there were any with multiple warehouses
                        serialBatchItemList.RemoveAll(sbi => sbi.Number != batchNumber);

                        if (serialBatchItemList.Count == 0)
                        {
                            if (string.IsNullOrEmpty(currentWarehouse))
                                ShowErrorMessage("NoBatchNumberFoundForNumber", batchNumber);
                            else
                                ShowErrorMessage("NoBatchNumberFoundForNumberInSpecifiedWarehouse", batchNumber, currentWarehouse);
                        }
                        else
                        {
                            foreach (var sbi in serialBatchItemList)
                            {
                                // fill in available bin locations, if there's multiple

                                var binLocationCode = sbi.BinLocationList != null && sbi.BinLocationList.Count > 0 && sbi.BinLocationList.Count(s => s.Key == binLocation) == 0
                                                          ? sbi.BinLocationList.FirstOrDefault().Key : binLocation;
                                // BinLocation is overwritten only when a bin list exists, so rows
                                // without one keep the bin the service returned.
                                if (sbi.BinLocationList != null)
                                    sbi.BinLocation = binLocationCode;

                                // Available quantity is the summed value of the chosen bin's
                                // entries, or AvailableQuantity when there is no bin list; with
                                // {B1:5, B2:3} and B1 it is 5.
                                var availableQuantity = sbi.BinLocationList == null ? sbi.AvailableQuantity : sbi.BinLocationList.Where(s => s.Key == binLocationCode).Sum(s => s.Value);
                                // With pre-fill enabled and a positive available quantity the row
                                // starts at that amount (5 in the example); otherwise it takes the
                                // scanned quantity.
                                sbi.SelectedQuantity = AL.Configuration.PDCPreFillBinLocationAvailableQuantities && availableQuantity > Decimal.Zero ? availableQuantity : quantity;

                                sbi.UI_AvailableQuantity = availableQuantity;
                                sbi.UI_WholeQuantity = sbi.AvailableQuantity;
                                // Total of this batch number in this warehouse over the rows just
                                // fetched; RefreshTotalQuantities below recomputes it over the
                                // whole list.
                                sbi.UI_TotalQuantity = serialBatchItemList.Where(s => s.Warehouse == sbi.Warehouse && s.Number == sbi.Number).Sum(s => s.SelectedQuantity);
                                Screen.AddBatchNumberItem(sbi);
                            }

                            // The first fetched row is selected on the screen.
                            Screen.SelectSerialBatchItem(serialBatchItemList.FirstOrDefault());
                        }
                    }
                }
                
                // Reached on every path except the empty-scan and existing-row returns, including
                // not-found messages, so the field is cleared and totals refreshed either way.
                Screen.ClearBatchNumberField();
                Screen.FocusOnBatchNumberField();
                RefreshTotalQuantities();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        /// <summary>
        /// Sum of SelectedQuantity over all rows regardless of warehouse or bin, 0 when there are
        /// none; it is recomputed on each read, so it reflects edits made just before.
        /// </summary>
        private decimal SelectedBatchItemsQuantity
        {
            get
            {
                decimal returnValue = 0;
                foreach (var serialBatchItem in AL.SerialBatchItems)
                {
                    returnValue += serialBatchItem.SelectedQuantity;
                }
                return returnValue;
            }
        }

        /// <summary>
        /// A null selection clears the bin field to null and the quantity to 0.
        /// </summary>
        public void OnSelectBatchNumber(SerialBatchItem serialBatchItem)
        {
            try
            {
                AL.SelectedSerialBatchItem = serialBatchItem;
                SelectedBatch = serialBatchItem;
                Screen.SetBinLocation(serialBatchItem != null ? serialBatchItem.BinLocation : null);
                Screen.SetQuantity(serialBatchItem != null ? serialBatchItem.SelectedQuantity : 0.0m);
                
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnCancelPressed()
        {
            try
            {
                Screen.CloseScreen();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnUpdateQuantity(decimal quantity)
        {
            RefreshQuantity(quantity);
        }

        private void RefreshQuantity(decimal quantity)
        {
            try
            {
                // Quantity edits need a selected row.
                if (AL.SelectedSerialBatchItem == null)
                {
                    ShowErrorMessage("YouShouldPickABatchNumberFirst");
                    return;
                }

                var enteredQuantity = quantity;
                // This check compares against the row's AvailableQuantity, the whole-batch amount,
                // while OnProcessSelectedNumbers compares against the per-bin
                // UI_AvailableQuantity.
                if (enteredQuantity > AL.SelectedSerialBatchItem.AvailableQuantity)
                {
                    if (AL.Configuration.PDCOverbookingPermission == 1)
                    {
                        ShowWarningMessage("BookedQuantityExceedsAvailableQuantity", AL.SelectedSerialBatchItem.Number);
                    }
                    else if (AL.Configuration.PDCOverbookingPermission == 0)
                    {
                        ShowErrorMessage("BookedQuantityExceedsAvailableQuantity", AL.SelectedSerialBatchItem.Number);
                        return;
                    }
                }

                AL.SelectedSerialBatchItem.SelectedQuantity = enteredQuantity;

                // Negative entries are stored as 0 after the overbooking check, so -3 becomes 0.
                if (AL.SelectedSerialBatchItem.SelectedQuantity < 0)
                    AL.SelectedSerialBatchItem.SelectedQuantity = 0;

                RefreshTotalQuantities();
                Screen.FocusOnBatchNumberField();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }
            
        /// <summary>
        /// Split adds a row with the same number, parent, warehouse, quantities and bin list but
        /// SelectedQuantity 0, so one batch can be spread over several bins; BinLocation is not
        /// copied, and the same bin list object is assigned.
        /// </summary>
        public void OnSplitPressed()
        {
            if (AL.SelectedSerialBatchItem == null)
            {
                ShowErrorMessage("YouShouldPickABatchNumberFirst");
            }
            else
            {
                var newSerialBatchItem = new SerialBatchItem();
                newSerialBatchItem.AvailableQuantity = AL.SelectedSerialBatchItem.AvailableQuantity;
                newSerialBatchItem.Number = AL.SelectedSerialBatchItem.Number;
                newSerialBatchItem.Parent = AL.SelectedSerialBatchItem.Parent;
                newSerialBatchItem.SelectedQuantity = 0.0m;
                newSerialBatchItem.UI_AvailableQuantity = AL.SelectedSerialBatchItem.UI_AvailableQuantity;
                newSerialBatchItem.UI_TotalQuantity = AL.SelectedSerialBatchItem.UI_TotalQuantity;
                newSerialBatchItem.UI_WholeQuantity = AL.SelectedSerialBatchItem.UI_WholeQuantity;
                newSerialBatchItem.Warehouse = AL.SelectedSerialBatchItem.Warehouse;
                newSerialBatchItem.BinLocationList = AL.SelectedSerialBatchItem.BinLocationList;

                Screen.AddBatchNumberItem(newSerialBatchItem);
                RefreshTotalQuantities();
                // The new row is selected so its bin and quantity can be entered straight away.
                OnSelectBatchNumber(newSerialBatchItem);
            }
        }

        public void OnDeletePressed()
        {
            try
            {
                if (AL.SelectedSerialBatchItem == null)
                {
                    ShowErrorMessage("YouShouldPickABatchNumberFirst");
                }
                else
                {
                    Screen.RemoveBatchNumberItem(AL.SelectedSerialBatchItem);
                }
                // Totals are refreshed even when no row was selected.
                RefreshTotalQuantities();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        /// <summary>
        /// Sends the selected total, booked quantity and unit to the screen, then recomputes each
        /// row: UI_AvailableQuantity from its current bin, UI_WholeQuantity from AvailableQuantity,
        /// and UI_TotalQuantity as the amount selected for that number and warehouse across all
        /// rows. Two rows of batch X in warehouse W with 3 and 2 both show 5.
        /// </summary>
        private void RefreshTotalQuantities()
        {
            Screen.UpdateQuantityFields(SelectedBatchItemsQuantity, AL.SerialBatchPickerCurrentMaterial.Quantity, AL.SerialBatchPickerCurrentMaterial.InventoryUoM);
            foreach (var serialBatch in AL.SerialBatchItems)
            {
                // update base quantity, if bin locations
                serialBatch.UI_AvailableQuantity = serialBatch.BinLocationList != null ? serialBatch.BinLocationList.Where(w => w.Key == serialBatch.BinLocation).Sum(s => s.Value) : serialBatch.AvailableQuantity;
                serialBatch.UI_WholeQuantity  = serialBatch.AvailableQuantity;
                serialBatch.UI_TotalQuantity = AL.SerialBatchItems.Where(s => s.Warehouse == serialBatch.Warehouse && s.Number == serialBatch.Number).Sum(s => s.SelectedQuantity);
            }
        }

        public void OnBinLocationCFLClicked()
        {
            try
            {
                // Offers all bin locations from AL.GetAllBinLocations, passing the screen's
                // current bin text and the Warehouse kind together with its name.
                UI.NewSimpleChooserScreen(Screen,
                                          AL.GetAllBinLocations(),
                                          Screen.GetBinLocation(),
                                          SimpleChooserKind.Warehouse,
                                          SimpleChooserKind.Warehouse.ToString());
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public BinLocation GetBinLocationByCode(string binLocationCode)
        {
            // An empty or null code falls back to the material's own bin location name.
            return string.IsNullOrEmpty(binLocationCode) ? AL.GetBinLocationByCode(AL.SerialBatchPickerCurrentMaterial.BinLocationName) : AL.GetBinLocationByCode(binLocationCode);
        }

        public void OnFieldValueChanged(string binLocation, decimal quantity)
        {
            var binLocationObject = GetBinLocationByCode(binLocation);

            // A non-empty code whose lookup gives an empty BinLocationCode counts as unknown; an
            // empty code is resolved through the material's default bin instead.
            if (!string.IsNullOrEmpty(binLocation) && string.IsNullOrEmpty(binLocationObject.BinLocationCode))
            {
                ShowErrorMessage("BinLocationDoesNotExist", binLocation);
            }
            else
            {
                Screen.SetBinLocation(binLocationObject.BinLocationCode);
                // The field always shows the resolved code, but the selected row takes it only
                // when AL.ValidateWarehouseBinLocation accepts it for that row's warehouse; totals
                // are recomputed then because UI_AvailableQuantity depends on the row's bin.
                if (AL.SelectedSerialBatchItem != null && AL.ValidateWarehouseBinLocation(binLocationObject.BinLocationCode, AL.SelectedSerialBatchItem.Warehouse))
                {
                    AL.SelectedSerialBatchItem.BinLocation = binLocationObject.BinLocationCode;
                    RefreshTotalQuantities();
                }
            }
        }

        public bool OnBinLocationValidate(string binLocationCode)
        {
            // Only null fails; empty and unknown codes pass this check.
            return binLocationCode != null;
        }
    }
}
