/*
 * Lets the inspector pick the operation, work center and employee for an in-house check by hand.
 * Each choice is kept in AL.QCSelectedOperation, AL.QCSelectedWorkCenter and
 * AL.QCSelectedEmployee. Loading clears all three fields and values. Scanning an operation fetches
 * it and fills the work center and employee, either as the only candidate or by keeping the
 * earlier choice when it is still among the candidates. The work center and employee can also be
 * typed and checked through PDCService, or picked in the simple chooser, whose result comes back
 * through OnItemSelectedByChooser. OK requires all three values before it sets in-house mode,
 * loads the operation's parameters and opens the results screen.
 */
using System;
using PeltaLio.Screens;
using BXPPSMobilePDCData;
using PeltaLio.EventInterfaces;
using System.Collections.Generic;

namespace PeltaLio.Events
{
    public class QCOperationSelectionEvents : EventsBase, IQCOperationSelectionEvents
    {
        protected IQCOperationSelectionScreen Screen
        {
            get
            {
                return (IQCOperationSelectionScreen)base.Screen;
            }
        }
        public QCOperationSelectionEvents(IQCOperationSelectionScreen screen)
            : base(screen)
        {
        }

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();
                // Both the fields and the shared values are cleared, because the menu screen may
                // have left a selection in AL from an earlier check.
                Screen.ClearOperationField();
                Screen.ClearWorkCenterField();
                Screen.ClearEmployeeField();
                AL.QCSelectedOperation = null;
                AL.QCSelectedWorkCenter = null;
                AL.QCSelectedEmployee = null;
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
                // An emptied operation field drops the operation together with the work center and
                // employee, since both are chosen for that operation.
                if (string.IsNullOrEmpty(operationID))
                {
                    AL.QCSelectedOperation = null;
                    AL.QCSelectedWorkCenter = null;
                    Screen.ClearWorkCenterField();
                    AL.QCSelectedEmployee = null;
                    Screen.ClearEmployeeField();
                }
                else
                {
                    using (PDCService service = new PDCService())
                    {
                        // The result replaces the operation even when it is null, so after a
                        // failed lookup no operation is selected and the work center, employee and
                        // OK handlers refuse.
                        AL.QCSelectedOperation = service.Instance.GetOperationByIDQC(BLRequestCtx, operationID);
                        if (AL.QCSelectedOperation == null)
                        {
                            Screen.FocusOnOperationField();
                            ShowErrorMessage("NoOperationFound", operationID);
                            AL.QCSelectedWorkCenter = null;
                            Screen.ClearWorkCenterField();
                            AL.QCSelectedEmployee = null;
                            Screen.ClearEmployeeField();
                        }
                        else
                        {
                            Screen.FillOperation(AL.QCSelectedOperation);

                            // Select work center
                            List<WorkCenter> availableWorkCenters = service.Instance.GetAvailableWorkCentersForOperationQC(BLRequestCtx, AL.QCSelectedOperation.Feature);
                            // With exactly one candidate, that candidate is taken. Otherwise an
                            // earlier work center is kept only if a candidate has the same code,
                            // and with no earlier choice the value stays null. For example,
                            // candidates A and B with an earlier B keep B; candidates A and C with
                            // an earlier B clear the value.
                            if (availableWorkCenters.Count == 1)
                            {
                                AL.QCSelectedWorkCenter = availableWorkCenters[0];
                            }
                            else
                            {
                                if (AL.QCSelectedWorkCenter != null)
                                {
                                    WorkCenter workCenter = null;
                                    foreach (WorkCenter wc in availableWorkCenters)
                                    {
                                        // string.Compare here is culture-sensitive and
                                        // case-sensitive, so two codes that differ only in case do
                                        // not match.
                                        if (string.Compare(wc.Code, AL.QCSelectedWorkCenter.Code) == 0)
                                        {
                                            workCenter = wc;
                                            break;
                                        }
                                    }
                                    if (workCenter != null)
                                        AL.QCSelectedWorkCenter = workCenter;
                                    else
                                        AL.QCSelectedWorkCenter = null;
                                }
                            }
                            // Called even when nothing was chosen, so in that case the field is
                            // filled with null.
                            Screen.FillWorkCenter(AL.QCSelectedWorkCenter);

                            // Select employee
                            List<Employee> employees = service.Instance.QueryAllEmployeesForOperation(BLRequestCtx, AL.QCSelectedOperation.Code);
                            // Follows the same rule as the work center: a single employee for the
                            // operation is taken, and otherwise an earlier employee is kept only
                            // if the list has the same EmpNumber.
                            if (employees.Count == 1)
                            {
                                AL.QCSelectedEmployee = employees[0];
                            }
                            else
                            {
                                if (AL.QCSelectedEmployee != null)
                                {
                                    Employee employee = null;
                                    foreach (Employee emp in employees)
                                    {
                                        if (emp.EmpNumber == AL.QCSelectedEmployee.EmpNumber)
                                        {
                                            employee = emp;
                                            break;
                                        }
                                    }
                                    if (employee != null)
                                        AL.QCSelectedEmployee = employee;
                                    else
                                        AL.QCSelectedEmployee = null;
                                }
                            }
                            // Like the work center, this is filled with null when no employee was
                            // kept.
                            Screen.FillEmployee(AL.QCSelectedEmployee);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnWorkCenterCodeEntered(string workCenterCode)
        {
            try
            {
                // An empty code only drops the work center; the field is not cleared and focus
                // does not move.
                if (string.IsNullOrEmpty(workCenterCode))
                {
                    AL.QCSelectedWorkCenter = null;
                }
                else
                {
                    // Without an operation there is no Feature to check the code against, so the
                    // field is cleared and focus goes back to the operation field.
                    if (AL.QCSelectedOperation == null)
                    {
                        Screen.ClearWorkCenterField();
                        Screen.FocusOnOperationField();
                        ShowErrorMessage("PleaseSelectAnOperationFirst");
                        return;
                    }
                    using (PDCService service = new PDCService())
                    {
                        // The lookup uses the code together with the operation's Feature; a null
                        // result leaves no work center selected and the field empty.
                        AL.QCSelectedWorkCenter = service.Instance.GetWorkCenterByWorkCenterCodeAndFeature(BLRequestCtx, workCenterCode, AL.QCSelectedOperation.Feature);
                        if (AL.QCSelectedWorkCenter == null)
                        {
                            Screen.ClearWorkCenterField();
                            Screen.FocusOnWorkCenterField();
                            ShowErrorMessage("NoWorkCenterFoundForCodeOrWorkCenterCannotBeUsedForSelectedOperation", workCenterCode);
                        }
                        else
                        {
                            Screen.FillWorkCenter(AL.QCSelectedWorkCenter);
                            // On success focus moves on to the employee field, the next input.
                            Screen.FocusOnEmployeeField();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnEmployeeIDEntered(string employeeID)
        {
            try
            {
                // An empty ID only drops the employee, mirroring the work center field.
                if (string.IsNullOrEmpty(employeeID))
                {
                    AL.QCSelectedEmployee = null;
                }
                else
                {
                    if (AL.QCSelectedOperation == null)
                    {
                        Screen.ClearEmployeeField();
                        Screen.FocusOnOperationField();
                        ShowErrorMessage("PleaseSelectAnOperationFirst");
                        return;
                    }

                    using (PDCService service = new PDCService())
                    {
                        // The employee is looked up for the operation's Code, so the ID alone does
                        // not decide the result; a null result leaves AL.QCSelectedEmployee null.
                        AL.QCSelectedEmployee = service.Instance.GetEmployeeDetailsForOperation(BLRequestCtx, employeeID, AL.QCSelectedOperation.Code);
                        if (AL.QCSelectedEmployee == null)
                        {
                            Screen.ClearEmployeeField();
                            Screen.FocusOnEmployeeField();
                            ShowErrorMessage("NoEmployeeFoundForIDOrThisEmployeeHaveNotBookedOnThisOperationYet", employeeID);
                        }
                        else
                        {
                            Screen.FillEmployee(AL.QCSelectedEmployee);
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
        /// The id is the string the chooser was opened with, the SimpleChooserKind name passed by
        /// OnOpenEmployeeCFL or OnOpenWorkCenterCFL, so it tells which field the item belongs to.
        /// Any other id is ignored, and an item of the wrong type becomes null through the as
        /// casts.
        /// </summary>
        public void OnItemSelectedByChooser(String id, object item)
        {
            try
            {
                if (id == SimpleChooserKind.WorkCenter.ToString())
                {
                    AL.QCSelectedWorkCenter = item as WorkCenter;
                    Screen.FillWorkCenter(item as WorkCenter);
                }
                else if (id == SimpleChooserKind.Employee.ToString())
                {
                    AL.QCSelectedEmployee = item as Employee;
                    Screen.FillEmployee(item as Employee);
                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnOpenEmployeeCFL()
        {
            try
            {
                if (AL.QCSelectedOperation == null)
                {
                    ShowErrorMessage("PleaseSelectAnOperationFirst");
                    return;
                }
                List<Employee> employees;
                using (PDCService service = new PDCService())
                {
                    // This is the same query the scan handler uses, so the chooser offers the
                    // employees that automatic selection considered.
                    employees = service.Instance.QueryAllEmployeesForOperation(BLRequestCtx, AL.QCSelectedOperation.Code);
                }
                Screen.SetEmployeeNames(employees);

                // The current employee is passed as the item to focus, and the kind's name as the
                // id that returns to OnItemSelectedByChooser.
                UI.NewSimpleChooserScreen(Screen, employees, AL.QCSelectedEmployee, SimpleChooserKind.Employee, SimpleChooserKind.Employee.ToString());
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnOpenWorkCenterCFL()
        {
            try
            {
                if (AL.QCSelectedOperation == null)
                {
                    ShowErrorMessage("PleaseSelectAnOperationFirst");
                    return;
                }
                List<WorkCenter> workCenters;
                using (PDCService service = new PDCService())
                {
                    // The candidates come from the operation's Feature, the same list used after a
                    // scan.
                    workCenters = service.Instance.GetAvailableWorkCentersForOperationQC(BLRequestCtx, AL.QCSelectedOperation.Feature);
                }
                UI.NewSimpleChooserScreen(Screen, workCenters, AL.QCSelectedWorkCenter, SimpleChooserKind.WorkCenter, SimpleChooserKind.WorkCenter.ToString());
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
                // The checks run in the order operation, work center, employee, so the first
                // missing value gets the message and the focus.
                if (AL.QCSelectedOperation == null)
                {
                    ShowErrorMessage("PleaseSelectAnOperationFirst");
                    Screen.FocusOnOperationField();
                    return;
                }

                if (AL.QCSelectedWorkCenter == null)
                {
                    ShowErrorMessage("PleaseSelectAValidWorkCenterFirst");
                    Screen.FocusOnWorkCenterField();
                    return;
                }
                if (AL.QCSelectedEmployee == null)
                {
                    ShowErrorMessage("PleaseTypeAValidEmployeeIDFirst");
                    Screen.FocusOnEmployeeField();
                    return;
                }
                // Set to in-house so the results screen shows work center and employee and the
                // posted journal carries them.
                AL.QCIsInhouseMode = true;

                using (PDCService service = new PDCService())
                {
                    // The parameters are loaded fresh for this operation and replace any list left
                    // from an earlier check.
                    AL.QCOperationParameters =
                        service.Instance.QueryOperationParameters(BLRequestCtx, AL.QCSelectedOperation.Code);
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
    }
}
