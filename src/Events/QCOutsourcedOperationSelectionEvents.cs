/*
 * Drives a quality-control selection screen for outsourced operations, where the user picks an
 * operation, then a supplier for it, then a delivery for that pair. The three choices live in
 * shared state (AL.QCSelectedOperation, AL.QCSelectedSupplier, AL.QCSelectedDelivery), and each
 * screen field mirrors one of them. Any change higher in the chain re-checks or clears what lies
 * below it, either directly or through RefreshDeliveriesList. Choices can be typed, scanned or
 * picked from a chooser screen, whose result returns through OnItemSelectedByChooser. OK needs all
 * three choices, then loads the operation's parameters and opens the results screen.
 */
using System;
using System.Collections.Generic;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using BXPPSMobilePDCData;

namespace PeltaLio.Events
{
    public class QCOutsourcedOperationSelectionEvents : EventsBase, IQCOutsourcedOperationSelectionEvents
    {
        #region Constructors
        public QCOutsourcedOperationSelectionEvents(IQCOutsourcedOperationSelectionScreen screen)
            : base(screen)
        {
        }

        #endregion


        #region Properties
        /// <summary>
        /// Hides the base property with the typed screen interface; the cast assumes the
        /// constructor received an IQCOutsourcedOperationSelectionScreen, which its signature
        /// enforces.
        /// </summary>
        protected new IQCOutsourcedOperationSelectionScreen Screen
        {
            get { return (IQCOutsourcedOperationSelectionScreen)base.Screen; }
        }
        #endregion

        #region IQCOutsourcedOperationSelectionEvents Members

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();

                // Every load starts from empty fields and a null selection, so choices from an
                // earlier visit never carry over.
                Screen.ClearOperationField();
                Screen.ClearSupplierField();
                Screen.ClearDeliveryField();

                AL.QCSelectedOperation = null;
                AL.QCSelectedSupplier = null;
                AL.QCSelectedDelivery = null;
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


        public override void OnTimeOut()
        {
            try
            {
                AL.QCTimeOut();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnOperationIDScanned(string operationID)
        {
            try
            {
                // An empty scan drops the operation and everything below it, because a supplier or
                // delivery is only valid for a selected operation.
                if (string.IsNullOrEmpty(operationID))
                {
                    AL.QCSelectedOperation = null;
                    AL.QCSelectedSupplier = null;
                    Screen.ClearSupplierField();
                    AL.QCSelectedDelivery = null;
                    Screen.ClearDeliveryField();
                }
                else
                {
                    using (PDCService pdcService = new PDCService())
                    {
                        // One service instance is shared by the lookup, the supplier query and the
                        // delivery refresh, and it is disposed when the using block ends.
                        AL.QCSelectedOperation = pdcService.Instance.GetOperationByIDQC(BLRequestCtx, operationID);

                        if (AL.QCSelectedOperation == null)
                        {
                            // Focus goes back to the operation field so the user can rescan; the
                            // supplier and delivery are cleared because they no longer have an
                            // operation to belong to.
                            Screen.FocusOnOperationField();

                            ShowErrorMessage("NoOperationFound", operationID);
                            AL.QCSelectedSupplier = null;
                            Screen.ClearSupplierField();
                            AL.QCSelectedDelivery = null;
                            Screen.ClearDeliveryField();
                        }
                        else
                        {
                            Screen.FillOperationField(AL.QCSelectedOperation);

                            // Reconciles the supplier with the new operation: a single supplier is
                            // taken automatically, otherwise the previous choice survives only if
                            // its Code is in the new list. For example, with a previous supplier
                            // S1 and a new list [S1, S2], the S1 object from the new list replaces
                            // the old one; with [S2, S3] the supplier becomes null. With no
                            // previous supplier and several candidates it stays null.
                            List<BusinessPartner> suppliers = pdcService.Instance.QueryAllSuppliersForOperation(BLRequestCtx, AL.QCSelectedOperation.Code);

                            if (suppliers.Count == 1)
                            {
                                AL.QCSelectedSupplier = suppliers[0];
                            }
                            else
                            {
                                if (AL.QCSelectedSupplier != null)
                                {
                                    BusinessPartner newSupplier = null;

                                    foreach (BusinessPartner item in suppliers)
                                    {
                                        if (String.Compare(item.Code, AL.QCSelectedSupplier.Code) == 0)
                                        {
                                            newSupplier = item;
                                            break;
                                        }
                                    }

                                    if (newSupplier != null)
                                        AL.QCSelectedSupplier = newSupplier;
                                    else
                                        AL.QCSelectedSupplier = null;
                                }
                            }

                            // The field is filled even when the supplier is null, which empties
                            // it.
                            Screen.FillSupplierField(AL.QCSelectedSupplier);

                            // Deliveries depend on both operation and supplier, so they are
                            // refreshed after the supplier settles.
                            RefreshDeliveriesList(pdcService);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Applies the same rule to deliveries as OnOperationIDScanned applies to suppliers,
        /// matching by DocEntry. With no supplier the list is empty, so any previous delivery is
        /// dropped. It expects AL.QCSelectedOperation to be set whenever a supplier is set, because
        /// it reads the operation's Code.
        /// </summary>
        protected void RefreshDeliveriesList(PDCService pdcService)
        {
            List<Delivery> deliveries = AL.QCSelectedSupplier == null ? new List<Delivery>() : pdcService.Instance.QueryAllDeliveriesForOperationAndSupplier(BLRequestCtx, AL.QCSelectedOperation.Code, AL.QCSelectedSupplier.Code);
            if (deliveries.Count == 1)
            {
                AL.QCSelectedDelivery = deliveries[0];
            }
            else
            {
                if (AL.QCSelectedDelivery != null)
                {
                    Delivery newDelivery = null;

                    foreach (Delivery item in deliveries)
                    {
                        if (item.DocEntry == AL.QCSelectedDelivery.DocEntry)
                        {
                            newDelivery = item;
                            break;
                        }
                    }

                    if (newDelivery != null)
                        AL.QCSelectedDelivery = newDelivery;
                    else
                        AL.QCSelectedDelivery = null;
                }
            }

            // A null delivery empties the field.
            Screen.FillDeliveryfield(AL.QCSelectedDelivery);
        }


        public void OnSupplierCodeEntered(string supplierCode)
        {
            try
            {
                // Clearing the supplier text leaves the delivery selection and field as they are.
                if (string.IsNullOrEmpty(supplierCode))
                {
                    AL.QCSelectedSupplier = null;
                }
                else
                {
                    // A supplier is only looked up within an operation, so without one the input
                    // is discarded and the user is sent to the operation field.
                    if (AL.QCSelectedOperation == null)
                    {
                        Screen.ClearSupplierField();
                        Screen.FocusOnOperationField();
                        ShowErrorMessage("PleaseSelectAnOperationFirst");
                        return;
                    }

                    using (PDCService pdcService = new PDCService())
                    {
                        // The lookup returns null both for an unknown code and for a supplier not
                        // assigned to the operation; one message covers both.
                        AL.QCSelectedSupplier = pdcService.Instance.GetSupplierBySupplierCodeAndOperationID(BLRequestCtx, supplierCode, AL.QCSelectedOperation.Code);

                        if (AL.QCSelectedSupplier == null)
                        {
                            AL.QCSelectedDelivery = null;
                            Screen.ClearSupplierField();
                            Screen.ClearDeliveryField();
                            Screen.FocusOSupplierField();

                            ShowErrorMessage("NoSupplierFoundForCodeOrSupplierIsNotAssignedToSelectedOperation", supplierCode);
                        }
                        else
                        {

                            Screen.FillSupplierField(AL.QCSelectedSupplier);
                            // A newly entered supplier may invalidate the current delivery, so the
                            // list is reconciled again.
                            RefreshDeliveriesList(pdcService);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnDeliveryNumberEntered(string deliveryNumber)
        {
            try
            {
                if (string.IsNullOrEmpty(deliveryNumber))
                {
                    AL.QCSelectedDelivery = null;
                }
                else
                {
                    // Both operation and supplier must be chosen first, checked in that order so
                    // the message points to the earliest missing field.
                    if (AL.QCSelectedOperation == null)
                    {
                        Screen.ClearDeliveryField();
                        Screen.FocusOnOperationField();
                        ShowErrorMessage("PleaseSelectAnOperationFirst");
                        return;
                    }

                    if (AL.QCSelectedSupplier == null)
                    {
                        Screen.ClearDeliveryField();
                        Screen.FocusOSupplierField();
                        ShowErrorMessage("PleaseSelectASupplierFirst");
                        return;
                    }

                    int deliveryNum;

                    // Text that is not an integer counts as not found; for example "12a" fails
                    // TryParse, leaves the delivery null and shows the error with "12a".
                    if (int.TryParse(deliveryNumber, out deliveryNum))
                    {
                        using (PDCService pdcService = new PDCService())
                        {
                            AL.QCSelectedDelivery = pdcService.Instance.GetDeliveryByNumberSupplierCodeAndOperationID(BLRequestCtx, deliveryNum,
                                                                                                AL.QCSelectedOperation.Code,
                                                                                                AL.QCSelectedSupplier.Code);
                        }
                    }
                    else
                    {
                        AL.QCSelectedDelivery = null;
                    }

                    if (AL.QCSelectedDelivery == null)
                    {
                        Screen.ClearDeliveryField();
                        Screen.FocusOnDeliveryField();

                        ShowErrorMessage("NoDeliveryFoundForNumberOrDeliveryDoesNotBelongToSelectedOperationOrSupplier", deliveryNumber);
                    }
                    else
                    {

                        Screen.FillDeliveryfield(AL.QCSelectedDelivery);
                    }
                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }
        /// <summary>
        /// Opens the supplier chooser with the operation's suppliers and the current choice. The id
        /// passed last is what OnItemSelectedByChooser compares against to route the picked item.
        /// </summary>
        public void OnOpenSupplierCFL()
        {
            try
            {
                if (AL.QCSelectedOperation == null)
                {
                    ShowErrorMessage("PleaseSelectAnOperationFirst");
                    return;
                }

                List<BusinessPartner> suppliers;

                using (PDCService pdcService = new PDCService())
                {
                    suppliers = pdcService.Instance.QueryAllSuppliersForOperation(BLRequestCtx, AL.QCSelectedOperation.Code);
                }

                UI.NewSimpleChooserScreen(Screen, suppliers, AL.QCSelectedSupplier, SimpleChooserKind.BusinessPartner, SimpleChooserKind.BusinessPartner.ToString());
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnOpenDeliveryCFL()
        {
            try
            {
                if (AL.QCSelectedOperation == null)
                {
                    ShowErrorMessage("PleaseSelectAnOperationFirst");
                    return;
                }

                if (AL.QCSelectedSupplier == null)
                {
                    ShowErrorMessage("PleaseSelectASupplierFirst");
                    return;
                }

                List<Delivery> deliveries;

                using (PDCService pdcService = new PDCService())
                {
                    deliveries = pdcService.Instance.QueryAllDeliveriesForOperationAndSupplier(BLRequestCtx, AL.QCSelectedOperation.Code, AL.QCSelectedSupplier.Code);
                }

                // Delivery names are set on the screen before the chooser opens with the same
                // list.
                Screen.SetDeliveryNames(deliveries);

                UI.NewSimpleChooserScreen(Screen, deliveries, AL.QCSelectedDelivery, SimpleChooserKind.Delivery, SimpleChooserKind.Delivery.ToString());
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnOkPressed()
        {
            try
            {
                // Checks run from operation to delivery, so focus lands on the first missing
                // field.
                if (AL.QCSelectedOperation == null)
                {
                    ShowErrorMessage("PleaseSelectAnOperationFirst");
                    Screen.FocusOnOperationField();
                    return;
                }

                if (AL.QCSelectedSupplier == null)
                {
                    ShowErrorMessage("PleaseSelectASupplierFirst");
                    Screen.FocusOSupplierField();
                    return;
                }

                if (AL.QCSelectedDelivery == null)
                {
                    ShowErrorMessage("PleaseSelectADeliveryFirst");
                    Screen.FocusOnDeliveryField();
                    return;
                }

                // Marks the QC run as outsourced rather than in-house before the results screen
                // opens.
                AL.QCIsInhouseMode = false;

                using (PDCService pdcService = new PDCService())
                {
                    // Operation parameters are loaded before UI.NewQCResultsScreen, so they are
                    // already in shared state when that screen is created.
                    AL.QCOperationParameters = pdcService.Instance.QueryOperationParameters(BLRequestCtx, AL.QCSelectedOperation.Code);
                }

                UI.NewQCResultsScreen();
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
        /// A supplier picked from the chooser refreshes the delivery, as a typed supplier code does.
        /// An item of another type sets the selection to null.
        /// </summary>
        public void OnItemSelectedByChooser(string id, object item)
        {
            try
            {
                if (id == SimpleChooserKind.BusinessPartner.ToString())
                {
                    AL.QCSelectedSupplier = item as BusinessPartner;
                    Screen.FillSupplierField(item as BusinessPartner);
                    // Picking a supplier can invalidate the current delivery, so a short-lived
                    // service is opened only to reconcile it.
                    using (PDCService pdcService = new PDCService())
                        RefreshDeliveriesList(pdcService);
                }
                else if (id == SimpleChooserKind.Delivery.ToString())
                {
                    AL.QCSelectedDelivery = item as Delivery;
                    Screen.FillDeliveryfield(item as Delivery);
                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }
        #endregion
    }
}
