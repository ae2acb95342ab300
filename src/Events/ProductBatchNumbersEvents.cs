/*
 * Edits the batch number list of the current PDC booking's main product. A scan either selects an
 * existing entry or appends a new zero-quantity entry. The add and update handlers change the
 * quantity of the entry in AL.SelectedPDCSerialBatch, and delete removes that entry. After each
 * change UpdateQuantities sums completed and rejected quantities and shows them beside the
 * booking's totals. Done checks that both sums match the booking before copying them to the main
 * product and calling AL.PerformPDCBookingForCurrentByProducts. The booking's SerialBatchNumbers
 * list and the screen list are changed side by side in each handler, so both stay in step.
 */
using System;
using System.Collections.Generic;
using AppLogicBaseCustomization;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using BXPPSMobilePDCData;
using TransactionHeader = BXPPSMobilePDCData.TransactionHeader;

namespace PeltaLio.Events
{
    public class ProductBatchNumbersEvents : EventsBase, IProductBatchNumbersEvents
    {
        protected new IProductBatchNumbersScreen Screen
        {
            get { return (IProductBatchNumbersScreen)base.Screen; }
        }

        /// <summary>
        /// Exposed under the name SelectedItem. In this class it is written only in
        /// OnSetSelectedItem, together with AL.SelectedPDCSerialBatch.
        /// </summary>
        [CustomExposedProperty("SelectedItem")]
        private PDCSerialBatch SelectedBatch { get; set; }


        public ProductBatchNumbersEvents(IProductBatchNumbersScreen screen)
            : base(screen)
        {}

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();

                {
                    UpdateQuantities();
                   
                    // The screen state comes from the current booking, and view mode then
                    // additionally disables the editing controls.
                    Screen.ScreenState = AL.GetScreenStateForCurrentPDCbooking();

                    if (AL.CurrentPDCBookingBookingMode == BookingMode.View)
                        Screen.DisableControlsInViewMode();

                    // Sets each entry's label before the list is bound: translated text for
                    // rejected entries and an empty string for the others.
                    foreach (PDCSerialBatch batch in AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers)
                    {
                        batch.UI_RejectedString = 
                            batch.IsQuantityRejected ? UI.TranslateText("Rejected") : ""; 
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
       
        /// <summary>
        /// Splits each entry's Quantity by its reject flag. For example, entries of 4 good, 3 good
        /// and 2 rejected give completed 7 and rejected 2, shown next to the booking's
        /// CompletedQuantity and RejectedQuantity.
        /// </summary>
        private void UpdateQuantities()
        {
            decimal completedQty = decimal.Zero;
            decimal rejectedQty = decimal.Zero;
            foreach (PDCSerialBatch batch in AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers)
            {
                completedQty += batch.IsQuantityRejected ? decimal.Zero : batch.Quantity;
                rejectedQty += batch.IsQuantityRejected ? batch.Quantity : decimal.Zero;
            }

            Screen.UpdateQuantityFields(completedQty, AL.CurrentPDCBooking.CompletedQuantity, rejectedQty, 
                AL.CurrentPDCBooking.RejectedQuantity, AL.CurrentPDCBooking.MainProduct.InventoryUoM);
        }

        public void OnBatchNumberScanned(string batchNumber, bool isRejected)
        {
            try
            {
                if (string.IsNullOrEmpty(batchNumber))
                    return;

                foreach (PDCSerialBatch item in AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers)
                {
                    // A match needs the same number and the same reject flag, so one batch number
                    // can have one good and one rejected entry. A repeat scan only selects the
                    // existing entry and leaves quantities untouched.
                    if (item.SerialBatchNumber == batchNumber &&
                        item.IsQuantityRejected == isRejected)
                    {
                        Screen.ClearBatchNumberField();
                        Screen.SetRejectedField(false);

                        Screen.SelectSerialBatchItem(item);

                        Screen.FocusOnBatchNumberField();
                        return;
                    }
                }

                // New entries start at quantity zero. Focus then moves to the quantity field, so
                // the next input sets the amount through add or update.
                PDCSerialBatch batchNumberItem = new PDCSerialBatch {IsNew = true};

                batchNumberItem.IsSerial = false;
                batchNumberItem.IsQuantityRejected = isRejected;
                batchNumberItem.UI_RejectedString = isRejected ? UI.TranslateText("Rejected") : "";

                batchNumberItem.Code = "";
                batchNumberItem.Name = "";

                batchNumberItem.Quantity = decimal.Zero;
                batchNumberItem.SerialBatchNumber = batchNumber;

                // The entry goes into the booking list and the screen list before it is selected.
                AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers.Add(batchNumberItem);
                Screen.AddBatchNumberItem(batchNumberItem);

                Screen.SelectSerialBatchItem(batchNumberItem);

                Screen.ClearBatchNumberField();
                Screen.SetRejectedField(false);

                Screen.ClearBatchQuantityField();
                Screen.FocusOnBatchQuantityField();

                UpdateQuantities();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnAddPressed(decimal quantity)
        {
            RefreshQuantity(quantity, false);
        }

        public void OnUpdatePressed(decimal quantity)
        {
            RefreshQuantity(quantity, true);
        }

        /// <summary>
        /// Add raises the current Quantity and update replaces it, and a negative result is clamped
        /// to zero. For example, a quantity of 5 plus -8 gives -3, which is stored as 0; an update
        /// with 2 gives 2.
        /// </summary>
        private void RefreshQuantity(decimal quantity, bool isForUpdate)
        {
            try
            {
                // Without a selected entry nothing changes; the quantity input is cleared and
                // refocused.
                if (AL.SelectedPDCSerialBatch == null)
                {
                    ShowErrorMessage("YouShouldPickABatchNumberFirst");

                    Screen.ClearBatchQuantityField();
                    Screen.FocusOnBatchQuantityField();
                    return;
                }

                if (isForUpdate)
                    AL.SelectedPDCSerialBatch.Quantity = quantity;
                else
                    AL.SelectedPDCSerialBatch.Quantity += quantity;

                if (AL.SelectedPDCSerialBatch.Quantity < decimal.Zero)
                    AL.SelectedPDCSerialBatch.Quantity = decimal.Zero;

                Screen.RefreshBatchNumberItem(AL.SelectedPDCSerialBatch);

                Screen.ClearBatchQuantityField();
                Screen.FocusOnBatchNumberField();

                // Recomputed after every change so the shown totals follow the list.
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
                // In view mode no check is made, and the main product's quantities are left as
                // they are.
                if (AL.CurrentPDCBookingBookingMode != BookingMode.View)
                {
                    decimal completedQty = decimal.Zero;
                    decimal rejectedQty = decimal.Zero;

                    foreach (PDCSerialBatch item in AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers)
                    {
                        completedQty += item.IsQuantityRejected ? decimal.Zero : item.Quantity;
                        rejectedQty += item.IsQuantityRejected ? item.Quantity : decimal.Zero;
                    }
                    // Both sums must equal the booking's totals exactly. For example, a booking of
                    // 10 completed and 1 rejected, with entries summing to 9 and 1, shows the
                    // error and stops before any booking.
                    if (completedQty != AL.CurrentPDCBooking.CompletedQuantity ||
                        rejectedQty != AL.CurrentPDCBooking.RejectedQuantity)
                    {
                        ShowErrorMessage("SerialBatchQuantityError",
                                        AL.CurrentPDCBooking.MainProduct.ProductCode);
                        return;
                    }
                    AL.CurrentPDCBooking.MainProduct.CompletedQuantity = completedQty;
                    AL.CurrentPDCBooking.MainProduct.RejectedQuantity = rejectedQty;
                }

                // Also reached in view mode.
                AL.PerformPDCBookingForCurrentByProducts();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }


        /// <summary>
        /// Called on a selection change. It has no catch of its own, and it points both selection
        /// holders at the same entry.
        /// </summary>
        public void OnSetSelectedItem(PDCSerialBatch item)
        {
            AL.SelectedPDCSerialBatch = item;
            SelectedBatch = item;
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


                // Removed from the booking list first and then from the screen, after which the
                // totals are recounted.
                AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers.Remove(AL.SelectedPDCSerialBatch);
                Screen.RemoveBatchNumberItem(AL.SelectedPDCSerialBatch);

                UpdateQuantities();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }
    }
}
