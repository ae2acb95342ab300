/*
 * Drives the materials screen for the current PDC booking held in AL. The screen lists the
 * booking's materials. Scanning an item code selects the matching row or, when configuration
 * allows, adds a new material to the booking. Quantities the user enters are added to or replace
 * the selected material's quantity. Unless configuration skips the serial/batch screen, the serial
 * or batch picker is prepared through shared AL state and opened. OnDonePressed can check every
 * material's serial or batch distribution before posting at once or opening the job confirmation
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BXPPSMobilePDCData;
using BXPPSMobilePDCServices;
using BLServicesBaseInterfaces;
using AppLogicBaseInterfaces;
using PeltaLio.Screens;
using AppLogicBaseCustomization;

namespace PeltaLio.Events
{
    /// <summary>
    /// Handles the events of the Materials screen.
    /// </summary>
    public class MaterialsEvents : EventsBase, EventInterfaces.IMaterialsEvents
    {
        /// <summary>
        /// Gives typed access to the screen that the constructor handed to the base class.
        /// </summary>
        protected new IMaterialsScreen Screen { get { return (IMaterialsScreen)base.Screen; } }

        /// <summary>
        /// The item which is currently focused on the UI.
        /// </summary>
        [CustomExposedProperty("SelectedItem")]
        PDCMaterial SelectedMaterial { get; set; }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="screen"></param>
        public MaterialsEvents(IMaterialsScreen screen)
            : base(screen)
        {
        }

        /// <summary>
        /// Called when the screen is loaded.
        /// </summary>
        public override void OnLoad()
        {
            try
            {
                #region prepare

                base.OnLoad();
                // Takes the screen state from the current booking before any fields are filled.
                Screen.ScreenState = AL.GetScreenStateForCurrentPDCbooking();
                #endregion

                #region fill data
                // In View mode the controls are disabled, but the list and information fields are
                // still filled below.
                if (AL.CurrentPDCBookingBookingMode == BookingMode.View)
                    Screen.DisableControlsInViewMode();

                // The list is given the booking's own Materials collection. OnTextItemScanned adds
                // new materials to that same collection.
                this.Screen.SetListDataSource(AL.CurrentPDCBooking.Materials);
                this.Screen.SetInformationTextBoxes(AL.CurrentPDCBooking);
                // The serial/batch button is disabled when configuration skips that screen.
                // RefreshSelectedItem and OnSerialBatchPressed make the same check before opening
                // a picker.
                this.Screen.SetSerialBatchButtonEnabled(!AL.Configuration.PDCSkipMaterialSerialBatchQuantitiesScreen);

                // Shows the bin location already chosen in AL, if there is one.
                if (AL.SelectedBinLocation != null)
                    Screen.SetBinLocation(AL.SelectedBinLocation.BinLocationCode);

                #endregion
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }

        }

        /// <summary>
        /// Called when the screen gets focused.
        /// </summary>
        public void OnActivate()
        {
            // Refreshes the fields every time the screen regains focus, for example after a picker
            // screen opened from here closes.
            Screen.RefreshUIFields();
        }

        /// <summary>
        /// Called when the screen unloaded.
        /// </summary>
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
        /// Adds the user specified selected amount to the selected item's quantity.
        /// </summary>
        /// <param name="quantity"></param>
        public void OnAddSelectedItem(decimal quantity, BinLocation binLocation)
        {
            // Add mode: entering 2 when the material holds 3 gives 5.
            this.RefreshSelectedItem(quantity, binLocation, false);
        }

        /// <summary>
        /// Sets the user specified selected amount to the selected item's quantity.
        /// </summary>
        /// <param name="quantity"></param>
        public void OnUpdateSelectedItem(decimal quantity, BinLocation binLocation)
        {
            // Replace mode: entering 2 gives 2, whatever the material held before.
            this.RefreshSelectedItem(quantity, binLocation, true);
        }

        /// <summary>
        /// Refreshes the selected material.
        /// </summary>
        /// <param name="quantity"></param>
        /// <param name="isUpdate"></param>
        private void RefreshSelectedItem(decimal quantity, BinLocation binLocation, bool isUpdate)
        {
            #region update UI

            try
            {
                // Without a selected row nothing changes; the item field is reset for a new scan.
                if (this.SelectedMaterial == null)
                {
                    this.ShowErrorMessage("PleaseSelectAMaterialFirst");
                    this.Screen.ClearItemCodeField();
                    this.Screen.FocusOnItemCodeField();
                    return;
                }

                if (isUpdate)
                    SelectedMaterial.Quantity = quantity;
                else
                    SelectedMaterial.Quantity += quantity;

                // A null bin location clears the material's bin, storing 0 with no name. Otherwise
                // both the internal number and the code are copied.
                if (binLocation != null)
                {
                    this.SelectedMaterial.BinLocation = binLocation.InternalNumber; //id
                    this.SelectedMaterial.BinLocationName = binLocation.BinLocationCode;
                }
                else
                {
                    this.SelectedMaterial.BinLocation = 0; //id
                    this.SelectedMaterial.BinLocationName = null;
                }

                // Negative results are clamped after the add. Holding 3 and adding -5 gives -2,
                // which is stored as 0.
                if (SelectedMaterial.Quantity < 0)
                    SelectedMaterial.Quantity = 0;

                this.Screen.RefreshUIFields();
                this.Screen.UpdateMaterialOnScreen();

                #endregion

                // After each change the serial or batch picker is prepared for this material
                // unless configuration skips it. For a material that is neither serial nor batch,
                // HandleSerialBatchAdjusting only sets the current material and opens no picker.
                if (!AL.Configuration.PDCSkipMaterialSerialBatchQuantitiesScreen)
                    this.HandleSerialBatchAdjusting();

                // Clears the item and quantity inputs and returns focus to the item field for the
                // next scan.
                this.Screen.ClearItemCodeField();
                this.Screen.ClearQuantityField();
                this.Screen.FocusOnItemCodeField();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Checks whether the serial/batch quantities of the material differ from its booked quantity.
        /// </summary>
        /// <param name="material"></param>
        /// <returns>true if forbids booking</returns>
        private bool IsMaterialNeedSerialBatchAdjusting(PDCMaterial material)
        {
            // Materials that are neither serial nor batch never need adjusting. A serial item
            // needs one serial number per unit; its quantity is truncated to int first, so 3.7 is
            // compared with a count of 3.
            if (material.IsSerial)
                return (int)material.Quantity != material.SerialBatchNumbers.Count;
            else if (material.IsBatch)
            {
                // Sums the batch quantities and compares the sum with the material quantity.
                // Overbooking, such as batches of 2 and 4 against 5, is allowed with a warning
                // when PDCOverbookingPermission is 1 and refused with an error when it is 0. Any
                // other setting falls through to the inequality test.
                decimal distributed = 0;
                foreach (var item in material.SerialBatchNumbers)
                {
                    distributed += item.Quantity;
                }

                if (distributed > material.Quantity)
                {
                    if (AL.Configuration.PDCOverbookingPermission == 1)
                    {
                        this.ShowWarningMessage("QuantityExceedsBookedQuantity", material.ItemCode);
                        return false;
                    }
                    else if (AL.Configuration.PDCOverbookingPermission == 0)
                    {
                        this.ShowErrorMessage("QuantityExceedsBookedQuantity", material.ItemCode);
                        return true;
                    }
                }

                // Any remaining difference needs adjusting, including under-distribution such as 4
                // against 5.
                return distributed != material.Quantity;
            }
            else
                return false;

        }

        private void HandleSerialBatchAdjusting()
        {
            // The picker screens read the material and the candidate items from AL, so both are
            // set before a picker opens.
            AL.SerialBatchPickerCurrentMaterial = this.SelectedMaterial;


            using (var svc = new PDCService())
            {
                #region init serial batch qty DTOs

                if (AL.SerialBatchPickerCurrentMaterial.IsSerial)
                {
                    // For serial items only the numbers already booked are looked up. A number the
                    // service does not find for this item and warehouse is left out.
                    AL.SerialBatchItems = new List<SerialBatchItem>();

                    foreach (var sn in AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers)
                    {
                        var serialItem = svc.Instance.GetSerialNumberForItem(BLRequestCtx, AL.SerialBatchPickerCurrentMaterial.ItemCode, sn.SerialBatchNumber, AL.SerialBatchPickerCurrentMaterial.WarehouseCode);
                        if (serialItem != null)
                            AL.SerialBatchItems.Add(serialItem);
                    }

                    UI.NewMaterialSerialNumberPickerScreen();
                }
                else if (AL.SerialBatchPickerCurrentMaterial.IsBatch)
                {
                    // For batch items every batch of the item in its warehouse is loaded and keyed
                    // by number. The keying lets the booked quantities be written onto the same
                    // objects held in AL.SerialBatchItems. Booked numbers not in the list are
                    // ignored. A repeated batch number makes Dictionary.Add throw, which the
                    // calling handler reports.
                    AL.SerialBatchItems = svc.Instance.GetBatchNumbersForItem(BLRequestCtx, AL.SerialBatchPickerCurrentMaterial.ItemCode, AL.SerialBatchPickerCurrentMaterial.WarehouseCode);

                    var batchItems = new Dictionary<string, SerialBatchItem>();

                    foreach (SerialBatchItem item in AL.SerialBatchItems)
                    {
                        batchItems.Add(item.Number, item);
                    }

                    foreach (PDCSerialBatch bookedBatch in AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers)
                    {
                        if (batchItems.ContainsKey(bookedBatch.SerialBatchNumber))
                            batchItems[bookedBatch.SerialBatchNumber].SelectedQuantity = bookedBatch.Quantity;
                    }

                    UI.NewMaterialBatchNumberPickerScreen();
                }

                #endregion
            }
        }

        /// <summary>
        /// Called when another item is selected on the UI.
        /// </summary>
        /// <param name="material"></param>
        public void OnFocusedMaterialChanged(PDCMaterial material)
        {
            try
            {
                // Selecting a row clears the inputs, so a quantity typed for one material is not
                // applied to another.
                this.SelectedMaterial = material;
                this.Screen.ClearItemCodeField();
                this.Screen.ClearQuantityField();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Called when the user hits the Cancel (red) key.
        /// </summary>
        public void OnCancelPressed()
        {
            try
            {
                this.Screen.CloseScreen();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Called when the user hits Serial/Batch number pick button.
        /// </summary>
        public void OnSerialBatchPressed()
        {
            try
            {
                if (this.SelectedMaterial == null)
                {
                    this.ShowErrorMessage("PleaseSelectAMaterialFirst");
                    this.Screen.ClearItemCodeField();
                    this.Screen.FocusOnItemCodeField();
                    return;
                }

                // Only serial or batch materials have numbers to pick.
                if (!this.SelectedMaterial.IsBatch && !this.SelectedMaterial.IsSerial)
                {
                    this.ShowErrorMessage("ThisMaterialIsNotASerialNeitherABatchItem");
                    this.Screen.ClearItemCodeField();
                    this.Screen.FocusOnItemCodeField();
                    return;
                }

                // When configuration skips the picker the button does nothing further; OnLoad also
                // disables it in that case.
                if (!AL.Configuration.PDCSkipMaterialSerialBatchQuantitiesScreen)
                    this.HandleSerialBatchAdjusting();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Called when the user wants to book this order (hits the checkmark).
        /// </summary>
        public void OnDonePressed()
        {
            try
            {
                // The serial/batch check runs only outside View mode, when the picker screen is in
                // use and configuration forces entering quantities. The first failing material
                // stops the booking with an error. For overbooked batches,
                // IsMaterialNeedSerialBatchAdjusting may already have shown its own message.
                if (AL.CurrentPDCBookingBookingMode != BookingMode.View && !AL.Configuration.PDCSkipMaterialSerialBatchQuantitiesScreen &&
                    AppLogic.Me.Configuration.PDCForceEnterMaterialSerialBatchQuantities)
                {
                    foreach (var material in AL.CurrentPDCBooking.Materials)
                    {
                        if (this.IsMaterialNeedSerialBatchAdjusting(material))
                        {
                            this.ShowErrorMessage("SerialBatchQuantityError", material.ItemCode);
                            return;
                        }
                    }
                }

                // When IsPartialBookAndStay is set, the booking is posted at once through AL;
                // otherwise the confirmation screen opens.
                if (AL.IsPartialBookAndStay)
                    AL.PerformPDCBooking();
                else
                    UI.NewJobConfirmationScreen();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Called when item is scanned (manually it is only when the enterkey is pressed, not when the user clicks outside)
        /// </summary>
        /// <param name="itemCode"></param>
        public void OnTextItemScanned(string itemCode)
        {
            try
            {
                #region find matching item

                // An empty code does nothing. Matching uses string.Equals, so it is exact and
                // case-sensitive, and the first matching material is selected.
                if (!string.IsNullOrEmpty(itemCode))
                {
                    foreach (var item in AL.CurrentPDCBooking.Materials)
                    {
                        if (item.ItemCode.Equals(itemCode))
                        {
                            Screen.SelectItem(item);
                            return;
                        }
                    }

                    // An unknown code is added as a new material only when configuration allows
                    // inserting materials. If it does not, or if the service has no such item, the
                    // field is reset with an error.
                    if (AL.Configuration.PDCCanInsertNewMaterialsIntoPOs)
                    {
                        using (var svc = new PDCService())
                        {
                            var item = svc.Instance.GetItemByItemCode(BLRequestCtx, itemCode);
                            if (item == null)
                            {
                                this.Screen.ClearItemCodeField();
                                this.Screen.FocusOnItemCodeField();
                                ShowErrorMessage("InvalidItemCode", itemCode);
                                return;
                            }

                            //this is a new material! jump, like it was selected already
                            PDCMaterial newMaterial = new PDCMaterial();
                            // The new material starts with zero planned and booked quantity and a
                            // base of 1. It takes the item's unit, serial and batch flags and
                            // default warehouse, gets an empty serial/batch list, and uses the
                            // current booking's operation ID.
                            newMaterial.InventoryUoM = item.UoM;
                            newMaterial.IsNew = true;
                            newMaterial.IsBatch = item.isBatch;
                            newMaterial.IsSerial = item.IsSerial;
                            newMaterial.ItemCode = item.Code;
                            newMaterial.ItemName = item.Name;
                            newMaterial.PlannedQuantity = 0;
                            newMaterial.Quantity = 0;
                            newMaterial.QuantityBase = 1;
                            newMaterial.SerialBatchNumbers = new List<PDCSerialBatch>();
                            newMaterial.WarehouseCode = item.DefaultWarehouseCode;
                            newMaterial.MaterialType = 1;

                            newMaterial.ProductionOrderOperationID = AL.CurrentPDCBooking.ProductionOrderOperationID;

                            // Adding the material to the booking's list makes it one of the
                            // materials that OnDonePressed checks.
                            AL.CurrentPDCBooking.Materials.Add(newMaterial);

                            // Refreshes and selects the new row, so the next quantity entry
                            // applies to it.
                            this.Screen.RefreshUIFieldsOfMaterial(newMaterial);
                            this.Screen.SelectItem(newMaterial);
                        }
                    }
                    else
                    {
                        this.Screen.ClearItemCodeField();
                        this.Screen.FocusOnItemCodeField();
                        ShowErrorMessage("InvalidItemCode", itemCode);
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public BinLocation GetBinLocationByCode(string binLocationCode)
        {
            // An empty code returns the bin already selected in AL, which can be null.
            if (string.IsNullOrEmpty(binLocationCode))
                return AL.SelectedBinLocation;

            return AL.GetBinLocationByCode(binLocationCode);
        }

        public void OnBinLocationCFLClicked()
        {
            try
            {
                // Offers bin locations under the Warehouse chooser kind and passes along the
                // screen's current bin.
                this.UI.NewSimpleChooserScreen(this.Screen, AL.GetAllBinLocations(), this.Screen.GetBinLocation(), SimpleChooserKind.Warehouse, SimpleChooserKind.Warehouse.ToString());
            }
            catch (Exception ex)
            {
                this.UI.HandleException(ex);
            }
        }

        public bool OnBinLocationValidate(string binLocationCode)
        {
            // Only null is rejected; any other code passes, including an empty one.
            if (binLocationCode == null)
                return false;

            return true;
        }

    }
}
