/*
 * Edits the serial number list of the current PDC booking's main product, where each entry counts
 * as one unit. A scan either selects a matching entry or appends a new entry with quantity one.
 * Reject flips the flag of the entry in AL.SelectedPDCSerialBatch, and delete removes that entry.
 * After each change UpdateQuantities counts good and rejected entries and shows them beside the
 * booking's totals. Done checks those counts against the booking before writing them to the main
 * product and calling AL.PerformPDCBookingForCurrentByProducts.
 */
using System;
using System.Collections.Generic;
using AppLogicBaseCustomization;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using BXPPSMobilePDCData;

namespace PeltaLio.Events
{
    public class ProductSerialNumbersEvents : EventsBase, IProductSerialNumbersEvents
    {

        protected new IProductSerialNumbersScreen Screen
        {
            get { return (IProductSerialNumbersScreen)base.Screen; }
        }

        /// <summary>
        /// Exposed under the name SelectedItem. In this class it is written only in
        /// OnSelectedSerialNumberChanged, together with AL.SelectedPDCSerialBatch.
        /// </summary>
        [CustomExposedProperty("SelectedItem")]
        private PDCSerialBatch SelectedSerial { get; set; }

        public ProductSerialNumbersEvents(IProductSerialNumbersScreen screen)
            : base(screen)
        {}

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();

                {
                    UpdateQuantities();

                    Screen.ScreenState = AL.GetScreenStateForCurrentPDCbooking();
                    
                    // View mode disables the editing controls, and Done then skips its checks.
                    if (AL.CurrentPDCBookingBookingMode == BookingMode.View)
                        Screen.DisableControlsInViewMode();

                    // Fills the label text before binding: translated text for rejected entries
                    // and an empty string for the others.
                    foreach (PDCSerialBatch batch in AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers)
                    {
                        batch.UI_RejectedString = batch.IsQuantityRejected ? UI.TranslateText("Rejected") : "";
                    }

                    Screen.SetListDataSource(AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers);
                    Screen.SetInformationTextBoxes(AL.CurrentPDCBooking);
                }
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

        public void OnSerialNumberScanned(string serialNumber)
        {
            try
            {
                // An empty scan changes nothing.
                if (string.IsNullOrEmpty(serialNumber))
                    return;

                foreach (PDCSerialBatch item in AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers)
                {
                    // Matching ignores the reject flag and case, so a serial number can appear only
                    // once. A repeat scan only selects the existing entry.
                    if (item.SerialBatchNumber.ToUpper() == serialNumber.ToUpper())
                    {
                        Screen.SelectSerialBatchItem(item);

                        Screen.ClearSerialNumberField();
                        Screen.FocusOnSerialNumberField();
                        return;
                    }
                }

                
                // New serial entries always start as not rejected; OnRejectPressed can flip the
                // flag afterwards.
                PDCSerialBatch serialItem = new PDCSerialBatch {IsNew = true};

                serialItem.IsSerial = true; 
                serialItem.IsQuantityRejected = false;
                serialItem.UI_RejectedString = "";
                
                serialItem.Code = "";
                serialItem.Name = "";


                // One unit per serial number. The counts in UpdateQuantities and Done use the
                // number of entries, not this value.
                serialItem.Quantity = decimal.One;
                serialItem.SerialBatchNumber = serialNumber;

                AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers.Add(serialItem);
                Screen.AddSerialNumberItem(serialItem);

                Screen.ClearSerialNumberField();
                Screen.FocusOnSerialNumberField();

                UpdateQuantities();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        /// <summary>
        /// Counts entries instead of summing Quantity. The booking totals are cast to int, which
        /// drops any fraction, so 3.7 becomes 3. For example, 5 entries with 1 rejected show 4 and
        /// 1.
        /// </summary>
        private void UpdateQuantities()
        {
            int completedQty = 0;
            int rejectedQty = 0;
            foreach (PDCSerialBatch batch in AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers)
            {
                completedQty += batch.IsQuantityRejected ? 0 : 1;
                rejectedQty += batch.IsQuantityRejected ? 1 : 0;
            }

            Screen.UpdateQuantityFields(completedQty, (int)AL.CurrentPDCBooking.CompletedQuantity, rejectedQty,
                (int)AL.CurrentPDCBooking.RejectedQuantity, AL.CurrentPDCBooking.MainProduct.InventoryUoM);
        }

        public void OnSelectedSerialNumberChanged(PDCSerialBatch serialItem)
        {
            try
            {
                // Both selection holders point at the entry reported by the screen; a null clears
                // them.
                AL.SelectedPDCSerialBatch = serialItem;
                SelectedSerial = serialItem;
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnDeletePressed()
        {
            try
            {
                if (AL.SelectedPDCSerialBatch == null)
                {
                    ShowErrorMessage("YouShouldPickASerialNumberFirst");
                    return;
                }
                

                // Removed from the booking list first and then from the screen, after which the
                // counts are recounted.
                AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers.Remove(AL.SelectedPDCSerialBatch);
                Screen.RemoveSerialNumberItem(AL.SelectedPDCSerialBatch);

                UpdateQuantities();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnRejectPressed()
        {
            try
            {
                if (AL.SelectedPDCSerialBatch == null)
                {
                    ShowErrorMessage("YouShouldPickASerialNumberFirst");
                    return;
                }

                // A toggle, so pressing twice restores the entry. The label is updated to match
                // before the list row is refreshed.
                AL.SelectedPDCSerialBatch.IsQuantityRejected = !AL.SelectedPDCSerialBatch.IsQuantityRejected;
                AL.SelectedPDCSerialBatch.UI_RejectedString = AL.SelectedPDCSerialBatch.IsQuantityRejected ? UI.TranslateText("Rejected") : "";

                Screen.RefreshSerialNumberItem(AL.SelectedPDCSerialBatch);
                UpdateQuantities();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnDonePressed()
        {
            try
            {
                if (AL.CurrentPDCBookingBookingMode != BookingMode.View)
                {
                    // Two checks: the good count must equal CompletedQuantity, and the entry count
                    // must equal CompletedQuantity plus RejectedQuantity. For example, a booking
                    // of 3 completed and 1 rejected needs 4 entries, exactly one of them rejected.
                    int completedQty = 0;

                    foreach (PDCSerialBatch item in AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers)
                    {
                        completedQty += item.IsQuantityRejected ? 0 : 1;
                    }
                    if (completedQty != AL.CurrentPDCBooking.CompletedQuantity ||
                        AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers.Count !=
                        AL.CurrentPDCBooking.CompletedQuantity + AL.CurrentPDCBooking.RejectedQuantity)
                    {
                        ShowErrorMessage("SerialBatchQuantityError",
                                         AL.CurrentPDCBooking.MainProduct.ProductCode);
                        return;
                    }
                    AL.CurrentPDCBooking.MainProduct.CompletedQuantity = completedQty;
                    // Rejected is entries minus good ones, which after the checks equals the
                    // booking's RejectedQuantity.
                    AL.CurrentPDCBooking.MainProduct.RejectedQuantity = AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers.Count - completedQty;
                }

                // Also reached in view mode, where the main product keeps its quantities.
                AL.PerformPDCBookingForCurrentByProducts();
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
    }
}
