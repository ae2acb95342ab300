/*
 * Shows the selected QC operation with its parameters and posts the check result. Loading fills
 * the header from the shared selection, with work center and employee in in-house mode or supplier
 * and delivery otherwise, and lists AL.QCOperationParameters. Activation shows the quantities
 * already checked as good, rejected and repairable. Parameters are edited on the value screen,
 * which writes into the same list and refreshes rows through AL.QCResultsScreen, set in the
 * constructor. The three result buttons share ProcessParameters, which validates the input, builds
 * a QCJournalHead from the shared state, posts it and goes back to the QC menu screen.
 */
using System;
using PeltaLio.Screens;
using BXPPSMobilePDCData;
using AppLogicBaseCustomization;
using PeltaLio.EventInterfaces;

namespace PeltaLio.Events
{
    public class QCResultsEvents : EventsBase, IQCResultsEvents
    {
        [CustomExposedProperty("SelectedItem")]
        private OperationParameter SelectedOperationParam
        {
            get;
            set;
        }

        protected IQCResultsScreen Screen
        {
            get
            {
                return (IQCResultsScreen)base.Screen;
            }
        }

        public QCResultsEvents(IQCResultsScreen screen)
            : base(screen)
        {
            // Registered at construction so the value screen can refresh rows through
            // AL.QCResultsScreen.
            AL.QCResultsScreen = Screen;
        }

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();
                Screen.SetOperationField(AL.QCSelectedOperation);
                // The mode set by the menu or selection screen decides which header fields are
                // shown.
                if (AL.QCIsInhouseMode)
                {
                    Screen.SetWorkCenterField(AL.QCSelectedWorkCenter);
                    Screen.SetEmployeeField(AL.QCSelectedEmployee);
                }
                else
                {
                    Screen.SetSupplierField(AL.QCSelectedSupplier);
                    Screen.SetDeliveryField(AL.QCSelectedDelivery);
                }
                
                // SetUIFieldsInParameters is called before SetListValues, both with the same
                // shared list.
                Screen.SetUIFieldsInParameters(AL.QCOperationParameters);
                Screen.SetListValues(AL.QCOperationParameters);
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
                // Three service calls fetch the already checked quantities per result for the
                // selected operation.
                using (PDCService service = new PDCService())
                {
                    decimal checkedQuantityGood = service.Instance.GetCheckedQuantityOfOperation(BLRequestCtx,
                        AL.QCSelectedOperation.Code, QCResult.Good).Value;
                    decimal checkedQuantityRejected = service.Instance.GetCheckedQuantityOfOperation(BLRequestCtx,
                        AL.QCSelectedOperation.Code, QCResult.Rejected).Value;
                    decimal checkedQuantityRepairable = service.Instance.GetCheckedQuantityOfOperation(BLRequestCtx,
                        AL.QCSelectedOperation.Code, QCResult.Repairable).Value;
                    // The three totals are shown together after all three calls have returned; a
                    // failing call leaves the field unchanged and goes to the catch.
                    Screen.SetQuantityField(checkedQuantityGood, checkedQuantityRejected, checkedQuantityRepairable);
                }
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
        public void OnCancelPressed()
        {
            Screen.CloseScreen();
        }

        public void OnSelecteParameterChanged(OperationParameter parameter)
        {
            // Keeps the shared and local selection in step, so the value screen opens on the
            // focused parameter.
            AL.QCSelectedParameter = parameter;
            SelectedOperationParam = parameter;
        }
        public void OnButtonSetValuePressed()
        {
            try
            {
                // With nothing focused, the value screen is not opened, because it reads fields of
                // AL.QCSelectedParameter as soon as it loads.
                if (SelectedOperationParam == null)
                {
                    ShowErrorMessage("YouShouldPickAParameterFirst");
                    return;
                }

                // Copied again because Set next on the value screen may have moved
                // AL.QCSelectedParameter to another parameter.
                AL.QCSelectedParameter = SelectedOperationParam;
                UI.NewQCParameterValueScreen();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnButtonGoodPressed(decimal quantity)
        {
            try
            {
                ProcessParameters(quantity, QCResult.Good);
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnButtonRejectedPressed(decimal quantity)
        {
            try
            {
                ProcessParameters(quantity, QCResult.Rejected);
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }
        
        public void OnButtonRepairablePressed(decimal quantity)
        {
            try
            {
                ProcessParameters(quantity, QCResult.Repairable);
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Validates, then posts one journal for the whole check; callers catch any exception.
        /// </summary>
        private void ProcessParameters(decimal quantity, QCResult qcResult)
        {
            // Zero and negative quantities are refused; for example, 0 shows the message and
            // nothing is posted.
            if (quantity <= 0)
            {
                ShowErrorMessage("QuantityMustBeNonNegative");
            }
            else
            {
                int parameterLine = 1;
                foreach (OperationParameter param in AL.QCOperationParameters)
                {
                    // A null or empty value counts as missing; a value of spaces passes.
                    if (param.Mandatory && String.IsNullOrEmpty(param.Value))
                    {
                        ShowErrorMessage("ParameterInLineIsMandatory", parameterLine);
                        return;
                    }

                    parameterLine++;
                }

                using (PDCService service = new PDCService())
                {
                    QCJournalHead qcJournal = new QCJournalHead();
                    // In-house mode fills employee and work center; otherwise only the delivery
                    // DocEntry is filled, from the selections made on the menu or selection
                    // screen.
                    if (AL.QCIsInhouseMode)
                    {
                        qcJournal.IsInhouse = true;
                        qcJournal.EmployeeID = AL.QCSelectedEmployee.EmpNumber;
                        qcJournal.WorkCenterCode = AL.QCSelectedWorkCenter.Code;
                    }
                    else
                    {
                        qcJournal.IsInhouse = false;
                        qcJournal.DeliveryDocEntry = AL.QCSelectedDelivery.DocEntry;
                    }

                    // The inspector is the employee accepted on the login screen.
                    qcJournal.InspectorID = AL.Employee.EmpNumber;
                    // The operation's OperationCode and its Code fill two different journal
                    // fields.
                    qcJournal.OperationCode = AL.QCSelectedOperation.OperationCode;
                    qcJournal.OperationID = AL.QCSelectedOperation.Code;
                    qcJournal.Quantity = quantity;
                    qcJournal.Result = qcResult;
                    // The whole list is posted, including parameters that were never edited.
                    qcJournal.Parameters = AL.QCOperationParameters;

                    service.Instance.PostQCParameterJournals(BLRequestCtx, qcJournal);

                    // The message and the return to the menu follow the post; if the post throws,
                    // the caller's catch receives it and this screen stays open.
                    ShowInformationMessage("BookingFinishedSuccessfully");
                    UI.GoBackToScreen(AL.QCMenuScreen);
                }
            }
        }
    }
}
