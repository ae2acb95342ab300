/*
 * Lists the operations awaiting quality control and turns a chosen one into the shared QC state
 * that the results screen reads. On activation or reload the list is fetched again from PDCService
 * and handed to the screen. Selecting an entry fetches the operation and then either its work
 * center and employee (in-house) or its supplier and delivery (outsourced). It then sets
 * AL.QCIsInhouseMode and the operation's parameters and opens the results screen. The in-house and
 * outsourced buttons open manual selection screens instead, and the screen registered in
 * AL.QCMenuScreen is the one the results screen goes back to after booking.
 */
using System;
using System.Collections.Generic;
using PeltaLio.Screens;
using BXPPSMobilePDCData;
using AppLogicBaseCustomization;
using PeltaLio.EventInterfaces;

namespace PeltaLio.Events
{
    public class QCMenuEvents : EventsBase, IQCMenuEvents
    {
        /// <summary>
        /// Set by OnFocusedChanged from the focused list entry; an entry of another type leaves it
        /// null.
        /// </summary>
        [CustomExposedProperty("SelectedItem")]
        private OperationToQC SelectedOperation { get; set; }

        protected IQCMenuScreen Screen
        {
            get
            {
                return (IQCMenuScreen)base.Screen;
            }
        }

        /// <summary>
        /// Holds the last list fetched by RefreshList; each refresh replaces it as a whole.
        /// </summary>
        private List<OperationToQC> OperationsToQC { get; set; }

        public QCMenuEvents(IQCMenuScreen screen)
            : base(screen)
        {
            AL.QCMenuScreen = screen;
        }

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();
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

                AL.QCMenuScreen = null;
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnActivate()
        {
            try
            {
                RefreshList();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }
        /// <summary>
        /// The list is fetched before it is shown, so the screen gets the current server list; the
        /// service is disposed before the screen call.
        /// </summary>
        private void RefreshList()
        {
            using (PDCService service = new PDCService())
            {
                OperationsToQC = service.Instance.QueryOperationsToQC(BLRequestCtx);
            }

            Screen.ShowOrHideList(OperationsToQC);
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

        public void OnInHousePressed()
        {
            try
            {
                UI.NewQCoperationSelectionScreen();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnOutSourcedPressed()
        {
            try
            {
                UI.NewQCOutsourcedOperationSelectionScreen();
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
                // Dropping AL.Employee means the login screen's button needs a new accepted scan
                // before this menu is reached again.
                AL.Employee = null;
                Screen.Close();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnOperationSelected(OperationToQC operationToQC)
        {
            try
            {
                // A null entry means nothing was selected; no service call is made.
                if (operationToQC == null)
                {
                    ShowErrorMessage("PleaseSelectAnOperationFirst");
                    return;
                }
                using (PDCService service = new PDCService())
                {
                    AL.QCSelectedOperation = service.Instance.GetOperationByIDQC(BLRequestCtx, operationToQC.ProductionOrderDocEntry + "-" + operationToQC.ProductionOrderOperationLineNum);
                    
                    // Only the values of the matching mode are replaced; those left from an
                    // earlier selection of the other mode are not cleared here, and the results
                    // screen ignores them through AL.QCIsInhouseMode.
                    if (operationToQC.IsInhouse)
                    {
                        AL.QCSelectedWorkCenter = service.Instance.GetWorkCenterByWorkCenterCode(BLRequestCtx, operationToQC.WorkCenterCode);
                        AL.QCSelectedEmployee = service.Instance.GetEmployeeDetailsForOperation(BLRequestCtx, operationToQC.EmployeeId.ToString(), AL.QCSelectedOperation.Code);
                    }
                    else
                    {
                        AL.QCSelectedSupplier = service.Instance.GetSupplierBySupplierCodeAndOperationID(BLRequestCtx, operationToQC.SupplierCode, AL.QCSelectedOperation.Code);
                        // Uses the supplier fetched on the line before, so the order of the two
                        // calls matters; a null supplier makes the Code access throw into the
                        // catch, and the results screen does not open.
                        AL.QCSelectedDelivery = service.Instance.GetDeliveryByNumberSupplierCodeAndOperationID(BLRequestCtx, operationToQC.DeliveryDocNum, AL.QCSelectedOperation.Code, AL.QCSelectedSupplier.Code);
                    }

                    AL.QCIsInhouseMode = operationToQC.IsInhouse;

                    // This is the list that the results and value screens edit and that the
                    // results screen posts with the journal.
                    AL.QCOperationParameters =
                        service.Instance.QueryOperationParameters(BLRequestCtx, AL.QCSelectedOperation.Code);

                }
                // Reached only after every fetch above succeeded; any exception skips it.
                UI.NewQCResultsScreen();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnReloadPressed()
        {
            try
            {
                RefreshList();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }
        public void OnFocusedChanged(object item)
        {
            try
            {
                SelectedOperation = item as OperationToQC;
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }
    }
}
