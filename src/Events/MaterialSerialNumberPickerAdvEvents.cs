/*
 * Lets the user pick serial numbers for the material in AL.SerialBatchPickerCurrentMaterial,
 * working on the AL.SerialBatchItems list that the screen shows. A scan either selects a row
 * already in the list or looks the number up through PDCService and hands the result to the
 * screen. Delete removes the selected row through the screen. OnProcessSelectedNumbers commits the
 * list: it checks the count against the material quantity and that all serials share a warehouse,
 * then merges the list into the material's SerialBatchNumbers, adding new entries and dropping
 * ones no longer listed. In view mode the commit is skipped and the screen just closes.
 */
using System;
using System.Linq;
using AppLogicBaseCustomization;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using BXPPSMobilePDCData;
using BXPPSMobilePDCServices;

namespace PeltaLio.Events
{
    public class MaterialSerialNumberPickerAdvEvents : EventsBase, IMaterialSerialNumberPickerAdvEvents
    {
        protected new IMaterialSerialNumberPickerAdvScreen Screen
        {
            get { return (IMaterialSerialNumberPickerAdvScreen)base.Screen; }
        }

        public MaterialSerialNumberPickerAdvEvents(IMaterialSerialNumberPickerAdvScreen screen) : base(screen) { }

        /// <summary>
        /// Set alongside AL.SelectedSerialBatchItem in OnSelectSerialNumber and tagged with
        /// CustomExposedProperty under the name SelectedItem.
        /// </summary>
        [CustomExposedProperty("SelectedItem")]
        private SerialBatchItem SelectedSerial { get; set; }

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();
                // Shows the count of listed serials against the material's target quantity and
                // unit. The same call is repeated after each scan and delete so the figures follow
                // the list.
                Screen.UpdateQuantityFields(AL.SerialBatchItems.Count, (int)AL.SerialBatchPickerCurrentMaterial.Quantity, AL.SerialBatchPickerCurrentMaterial.InventoryUoM);
                Screen.ScreenState = AL.GetScreenStateForCurrentPDCbooking();

                // In view mode the controls are disabled here, and OnProcessSelectedNumbers also
                // skips every change, so the screen stays read-only.
                if (AL.CurrentPDCBookingBookingMode == BookingMode.View)
                    Screen.DisableControlsInViewMode();

                Screen.SetListDataSource(AL.SerialBatchItems);
                Screen.SetInformationTextBoxes(AL.SerialBatchPickerCurrentMaterial, AL.CurrentPDCBooking);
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

        public void OnSerialNumberScanned(string serialNumber)
        {
            try
            {
                // An empty scan is ignored without clearing the field or moving focus.
                if (String.IsNullOrEmpty(serialNumber)) return;

                // A number already in the list is matched case-insensitively and only selected
                // again. Scanning "ab12" when "AB12" is listed adds nothing and calls no service.
                foreach (var sbItem in AL.SerialBatchItems)
                {
                    if (sbItem.Number.Equals(serialNumber, StringComparison.OrdinalIgnoreCase))
                    {
                        Screen.SelectSerialBatchItem(sbItem);
                        Screen.ClearSerialNumberField();
                        Screen.FocusOnSerialNumberField();
                        return;
                    }
                }

                // An unlisted number is looked up for the material's item code. Whatever the
                // result, the field is cleared and refocused and the counts refreshed, so the next
                // scan can follow at once.
                using (var service = new PDCService())
                {
                    var serialNumberInfo = service.Instance
                        .GetSerialNumberForItem(BLRequestCtx,
                                                AL.SerialBatchPickerCurrentMaterial.ItemCode,
                                                serialNumber);

                    if (serialNumberInfo == null)
                    {
                        ShowErrorMessage("NoSerialNumberFoundForNumber", serialNumber);
                    }
                    else
                    {
                        Screen.AddSerialNumberItem(serialNumberInfo);
                    }

                    Screen.ClearSerialNumberField();
                    Screen.FocusOnSerialNumberField();
                    Screen.UpdateQuantityFields(AL.SerialBatchItems.Count, (int)AL.SerialBatchPickerCurrentMaterial.Quantity, AL.SerialBatchPickerCurrentMaterial.InventoryUoM);
                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnProcessSelectedNumbers()
        {
            try
            {
                if (AL.CurrentPDCBookingBookingMode != BookingMode.View)
                {
                    // A quantity of 0 means there is no fixed target: any count passes, and the
                    // quantity is set to that count further down. With a quantity of 5 and 4
                    // listed serials, the error is shown and nothing changes.
                    if (AL.SerialBatchPickerCurrentMaterial.Quantity != AL.SerialBatchItems.Count && AL.SerialBatchPickerCurrentMaterial.Quantity != 0)
                    {
                        ShowErrorMessage("SerialBatchQuantityError", AL.SerialBatchPickerCurrentMaterial.ItemCode);
                        return;
                    }

                    // deletedSerials starts as every existing entry, and each listed serial found
                    // in existingSerials is struck off; whatever remains at the end is removed.
                    // Example: existing A and B with listed B and C adds C as new, keeps B and
                    // removes A.
                    var deletedSerials = new System.Collections.Generic.List<PDCSerialBatch>(AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers);
                    var existingSerials = new System.Collections.Generic.Dictionary<string, PDCSerialBatch>();

                    foreach (var nr in AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers)
                    {
                        // Indexes the current entries by number. Dictionary.Add throws on a
                        // repeated number, and the catch passes that exception to
                        // UI.HandleException.
                        existingSerials.Add(nr.SerialBatchNumber, nr);
                    }

                    string warehouse = null;

                    // All scanned serials must share one warehouse; the first mismatch is selected
                    // and aborts before anything is removed, and entries added earlier in this
                    // loop are taken off again.
                    foreach (var sbItem in AL.SerialBatchItems)
                    {
                        if (warehouse != null && warehouse != sbItem.Warehouse)
                        {
                            AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers.RemoveAll(s => !existingSerials.ContainsKey(s.SerialBatchNumber));
                            Screen.SelectSerialBatchItem(sbItem);
                            ShowErrorMessage("SerialBatchNumberMustHaveSameWarehouse", sbItem.Number);
                            return;
                        }

                        warehouse = sbItem.Warehouse;

                        // This lookup uses the dictionary's default, case-sensitive string
                        // comparison, unlike the case-insensitive match used when scanning.
                        if (existingSerials.ContainsKey(sbItem.Number))
                        {
                            deletedSerials.Remove(existingSerials[sbItem.Number]);
                        }
                        else
                        {
                            // A new serial takes its bin from the listed item's BinLocation code,
                            // stored as both internal number and code, with Quantity 1 because
                            // each serial is one unit.
                            var bl = AL.GetBinLocationByCode(sbItem.BinLocation);

                            AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers.Add(new PDCSerialBatch
                            {
                                Code = "",
                                Name = "",
                                IsNew = true,
                                IsQuantityRejected = false,
                                Quantity = 1,
                                IsSerial = true,
                                BinLocation = bl.InternalNumber,
                                BinLocationName = bl.BinLocationCode,
                                SerialBatchNumber = sbItem.Number,
                            });
                        }
                    }

                    // A zero target is filled from the count, and only after every listed serial
                    // has passed the warehouse check.
                    if (AL.SerialBatchPickerCurrentMaterial.Quantity == 0)
                        AL.SerialBatchPickerCurrentMaterial.Quantity = AL.SerialBatchItems.Count;

                    // Removal runs only after the loop finishes, so an aborted warehouse check
                    // leaves the original entries in place.
                    foreach (var deletedSerial in deletedSerials)
                    {
                        AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers.Remove(deletedSerial);
                    }
                }

                Screen.CloseScreen();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnSelectSerialNumber(SerialBatchItem serialBatchItem)
        {
            try
            {
                // AL.SelectedSerialBatchItem is the value OnDeletePressed reads.
                AL.SelectedSerialBatchItem = serialBatchItem;
                SelectedSerial = serialBatchItem;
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
                // Without a selection only the error is shown; the counts are refreshed in both
                // branches.
                if (AL.SelectedSerialBatchItem == null)
                {
                    ShowErrorMessage("YouShouldPickASerialNumberFirst");
                }
                else
                {
                    Screen.RemoveSerialNumberItem(AL.SelectedSerialBatchItem);
                }
                Screen.UpdateQuantityFields(AL.SerialBatchItems.Count, (int)AL.SerialBatchPickerCurrentMaterial.Quantity, AL.SerialBatchPickerCurrentMaterial.InventoryUoM);
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }
    }
}
