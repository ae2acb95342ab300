/*
 * Handles the events of a batch-attribute screen. OnLoad fills the screen from the current booking
 * and the selected serial batch. OnSetSelectedItem records the chosen attribute, and
 * OnSetValuePressed opens a picker for it. OnDonePressed checks required values and writes the
 * attribute list onto the selected serial batch before closing. Exceptions raised in load, unload
 * or done are passed to UI.HandleException instead of propagating.
 */
using System;
using System.Collections.Generic;
using BXPPSMobilePDCData;
using BLServicesBaseInterfaces;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using AppLogicBaseCustomization;
using AppLogicBaseInterfaces;

namespace PeltaLio.Events
{
    public class BatchAttributesEvents: EventsBase, IBatchAttributesEvents 
    {
        /// <summary>
        /// Shadows the base Screen with the batch-attribute screen type; the cast relies on the
        /// constructor's IBatchAttributesScreen argument being what base.Screen returns.
        /// </summary>
        new protected IBatchAttributesScreen Screen
        {
            get { return (IBatchAttributesScreen)base.Screen; }
        }

        public BatchAttributesEvents(IBatchAttributesScreen screen)
            : base(screen)
        {
        }

        #region ALScreenEvents

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();

                Screen.ScreenState = AL.GetScreenStateForCurrentPDCbooking();
                
                // In view mode the controls are disabled, but the list and fields below are still
                // filled so the values can be read.
                if (AL.CurrentPDCBookingBookingMode == BookingMode.View)
                    Screen.DisableControlsInViewMode();

                Screen.SetListDataSource(AL.SelectedBatchAttributes);
                Screen.SetInformationTextBoxes(AL.CurrentPDCBooking);
                Screen.SetItemText(AL.SerialBatchPickerCurrentProduct);
                Screen.SetBatchNumber(AL.SelectedPDCSerialBatch.SerialBatchNumber);
                Screen.SetQuantity(AL.SelectedPDCSerialBatch.Quantity);
                Screen.SetUpdateableBatchAttributesEnabled(AL.Configuration.UpdateablePDCBatchAttributes);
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

        public void OnDonePressed()
        {
            try
            {
                // Attributes are written back only when the configuration allows updates and the
                // booking is not in view mode; otherwise Done just closes the screen.
                if (AL.Configuration.UpdateablePDCBatchAttributes)
                {
                    if (AL.CurrentPDCBookingBookingMode != BookingMode.View)
                    {
                        // The first required attribute with a null or empty displayed value stops
                        // the save, shows an error naming it and leaves the screen open, with
                        // nothing changed yet.
                        foreach (BatchAttribute ba in AL.SelectedBatchAttributes)
                        {
                            if (ba.IsRequired && string.IsNullOrEmpty(ba.UI_DisplayedAttributeValue))
                            {
                                ShowErrorMessage("BatchAttributeValueNotSet", ba.AttributeName);
                                return;
                            }
                        }

                        // The old list is replaced, not merged; the serial batch receives the
                        // objects returned by AL.CopyBatchAttributes rather than the screen list's
                        // own entries.
                        AL.SelectedPDCSerialBatch.BatchAttributes = new List<BatchAttribute>();
                        foreach (BatchAttribute ba in AL.SelectedBatchAttributes)
                        {
                            BatchAttribute newBa = AL.CopyBatchAttributes(ba);
                            AL.SelectedPDCSerialBatch.BatchAttributes.Add(newBa);
                        }
                    }
                }

                Screen.CloseScreen();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnCancelPressed()
        {
            Screen.CloseScreen();
        }

        /// <summary>
        /// Opening the picker needs a prior selection through OnSetSelectedItem; without one only
        /// an error is shown.
        /// </summary>
        public void OnSetValuePressed()
        {
            if (AL.SelectedBatchAttribute != null)
                UI.NewBatchAttributePickerScreen();
            else
                ShowErrorMessage("YouShouldPickABatchAttributeFirst");
        }

        public void OnSetSelectedItem(BatchAttribute batchAttribute)
        {
            AL.SelectedBatchAttribute = batchAttribute;
        }
    }
}
