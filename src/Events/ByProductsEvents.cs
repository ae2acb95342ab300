/*
 * Runs the by-products step of the current PDC booking. On load it lists the booking's main
 * product first, but only when it is flagged IsMainProduct, followed by all by-products, and it
 * fills the booking information fields. The focused row is kept in SelectedProduct. Add and update
 * calls change that product's quantity and bin location and then reset the input fields. Done can
 * check each listed product for serial/batch adjustment before it books materials. Scanning a code
 * selects a matching by-product. Most handlers pass any exception to UI.HandleException.
 */
using System;
using System.Collections.Generic;

using AppLogicBaseCustomization;
using AppLogicBaseInterfaces;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using BXPPSMobilePDCData;

namespace PeltaLio.Events
{
    public class ByProductsEvents : EventsBase, IByProductsEvents
    {
        /// <summary>
        /// Narrows the base screen to the by-products interface so the screen-specific calls below
        /// compile; the constructor only accepts an IByProductsScreen.
        /// </summary>
        protected new IByProductsScreen Screen
        {
            get { return (IByProductsScreen) (base.Screen); }
        }

        #region Custom event-involved custom exposed properties
        /// <summary>
        /// Exposed to the screen under the name "SelectedItem". It is set only by
        /// OnFocusedProductChanged and stays null until a row is focused, which RefreshSelectedItem
        /// guards against.
        /// </summary>
        [CustomExposedProperty("SelectedItem")]
        private PDCProduct SelectedProduct { get; set; }
        #endregion

        public ByProductsEvents(IByProductsScreen screen): base(screen)
        {
        }

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();
                // Screen state comes from the current booking before view mode can disable
                // controls, so the disabled state is applied last.
                Screen.ScreenState = AL.GetScreenStateForCurrentPDCbooking();
                if (AL.CurrentPDCBookingBookingMode == BookingMode.View)
                    Screen.DisableControlsInViewMode();

                var products = new List<PDCProduct>();
                // The main product is listed only if it exists and is flagged as main, so the list
                // order is main product, then by-products in their stored order.
                if (AL.CurrentPDCBooking.MainProduct != null && AL.CurrentPDCBooking.MainProduct.IsMainProduct)
                    products.Add(AL.CurrentPDCBooking.MainProduct);
                products.AddRange(AL.CurrentPDCBooking.ByProducts);

                // The list is new, but its entries are the booking's own product objects, so edits
                // made through SelectedProduct change the booking directly.
                Screen.SetListDataSource(products);
                Screen.SetInformationTextBoxes(AL.CurrentPDCBooking);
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

        #region IByProductsEvents Members

        public void OnAddSelectedItem(decimal quantity, BinLocation binLocation)
        {   
            // Add mode: the entered quantity is added to the by-product's completed quantity.
            RefreshSelectedItem(quantity, false, binLocation);
        }

        public void OnUpdateSelectedItem(decimal quantity, BinLocation binLocation)
        {
            // Update mode: the entered quantity replaces the by-product's completed quantity.
            RefreshSelectedItem(quantity, true, binLocation);
        }

        /// <summary>
        /// Shared path for add and update. Example with CompletedQuantity 5: adding 3 gives 8,
        /// updating with 3 gives 3, and adding -10 gives -5, which is clamped to 0. For the main
        /// product only the bin location changes here.
        /// </summary>
        private void RefreshSelectedItem(decimal quantity, bool isForUpdate, BinLocation binLocation)
        {
            try
            {
                // With no product selected the entry is rejected and the product code field is
                // reset so the user scans again.
                if (SelectedProduct == null)
                {
                    ShowErrorMessage("PleaseSelectAProductlFirst");
                    Screen.ClearProductCodeField();
                    Screen.FocusOnProductCodeField();
                    return;
                }

                if (!SelectedProduct.IsMainProduct)
                {
                    if (isForUpdate)
                        SelectedProduct.CompletedQuantity = quantity;
                    else
                        SelectedProduct.CompletedQuantity += quantity;
                }
                            
                // A null bin location clears the product's bin, with internal number 0 and a null
                // name. GetBinLocationByCode returns null for an empty code.
                if (binLocation != null)
                {
                    SelectedProduct.BinLocation = binLocation.InternalNumber;
                    SelectedProduct.BinLocationName = binLocation.BinLocationCode;
                }
                else
                {
                    SelectedProduct.BinLocation = 0;
                    SelectedProduct.BinLocationName = null;
                }

                // By-product quantities never stay negative after a subtraction through add mode
                // or a negative update value.
                if (!SelectedProduct.IsMainProduct && SelectedProduct.CompletedQuantity < 0)
                    SelectedProduct.CompletedQuantity = 0;

                // The row is refreshed first, then the list, and only after that are the input
                // fields cleared and focus returned for the next scan.
                Screen.RefreshByProductQuantity(SelectedProduct);
                Screen.UpdateProductsOnScreen();
                Screen.ClearProductCodeField();
                Screen.ClearQuantityField();
                Screen.FocusOnProductCodeField();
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
                // When this configuration flag is off, materials are booked without checking
                // serial/batch lines.
                if(AppLogic.Me.Configuration.PDCForceEnterProductSerialBatchQuantities)
                {
                    // Walks the products currently bound to the list, main and by-products alike.
                    // The first product that needs adjustment stops the booking and names its
                    // product code.
                    foreach (var product in Screen.GetListDataSource())
                    {
                        //Check for main and by products if they are modified and the serial/batch lines should be created
                        if (AL.CheckProductsNeedSerialBatchAdjusting(product))
                        {
                            ShowErrorMessage("SerialBatchQuantityError", product.ProductCode);
                            return;
                        }
                    }
                }

                // Reached only if no listed product needs serial/batch adjusting, or the check is
                // switched off.
                AL.PerformPDCBookingForMaterials();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnTextProductScanned(string productCode)
        {
            try
            {
                // A null or empty scan is ignored without any message.
                if (!string.IsNullOrEmpty(productCode))
                {
                    using (var service = new PDCService())
                    {
                        // Only by-products are searched, so the main product cannot be selected by
                        // scanning. The comparison is ordinal and case-sensitive, and the first
                        // match wins.
                        foreach (var product in AL.CurrentPDCBooking.ByProducts)
                        {
                            if (product.ProductCode.Equals(productCode))
                            {
                                Screen.SelectProduct(product);
                                return;
                            }
                        }

                        // No by-product matched, so the code is reported and the field is reset
                        // for a new scan.
                        ShowErrorMessage("InvalidProductCode", productCode);
                        Screen.ClearProductCodeField();
                        Screen.FocusOnProductCodeField();
                    }
                }
             }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnFocusedProductChanged(PDCProduct product)
        {
            try
            {
                // May be null, which makes later add or update calls show the selection error.
                // Clearing both fields stops input typed for the previous row from being applied
                // to this one.
                SelectedProduct = product;
                Screen.ClearProductCodeField();
                Screen.ClearQuantityField();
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

        /// <summary>
        /// Only null fails validation.
        /// </summary>
        public bool OnBinLocationValidate(string binLocationCode)
        {
            // We'll allow empty bin location, i.e. no bin location.
            return binLocationCode != null;
        }

        /// <summary>
        /// A non-empty code is resolved by AL, and its result is returned unchanged.
        /// </summary>
        public BinLocation GetBinLocationByCode(string binLocationCode)
        {
            // An empty code means no bin location, so the product's bin is cleared.
            return string.IsNullOrEmpty(binLocationCode) ? null : AL.GetBinLocationByCode(binLocationCode);
        }

        public void OnBinLocationCFLClicked()
        {
            try
            {
                // Opens a chooser over all bin locations with the screen's current bin
                // preselected; the Warehouse kind name serves as the chooser id.
                UI.NewSimpleChooserScreen(Screen, AL.GetAllBinLocations(), Screen.GetBinLocation(), SimpleChooserKind.Warehouse, SimpleChooserKind.Warehouse.ToString());
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        #endregion
    }
}
