/*
 * Drives a PTM booking screen. A scanned employee ID is looked up and kept in AL.PTMEmployee
 * together with their last PTM record, and a reason can then be scanned or picked from a chooser.
 * Login or logout first validates against configuration, may write an automatic correction record,
 * writes the booking, breaks the employee's active operations, reports the outcome, clears the
 * employee and reason, and closes the screen. AL.PTMEmployee is shared state: cancel, timeout, a
 * rejected scan and a completed booking all set it to null, and login, logout and the log screen
 * refuse to run without it.
 */
using System;
using System.Collections.Generic;

using BXPPSMobilePDCData;

namespace PeltaLio.Events
{
    public class PTMEvents : EventsBase, PeltaLio.EventInterfaces.IPTMEvents
    {
        protected PeltaLio.Screens.IPTMScreen Screen { get { return (PeltaLio.Screens.IPTMScreen)base.Screen; } }
        /// <summary>
        /// Set by a scan, including to null when a scanned code is unknown, or by the chooser. It
        /// is cleared only after a completed booking.
        /// </summary>
        protected Reason PTMReason { get; set; }
        /// <summary>
        /// The last record shown beside the employee. PerformLoginOrLogout fetches its own fresh
        /// copy instead of using this one.
        /// </summary>
        protected PTMRecord PTMRecord { get; set; }

        public PTMEvents(PeltaLio.Screens.IPTMScreen screen) : base(screen) { }
        #region EventsBase
        public override void OnLoad()
        {
            try
            {
                base.OnLoad();
                if (AL.Configuration.LoginTextIsPasswordProtected)
                    Screen.SetLoginTextToPasswordProtected();
            }
            catch (Exception ex) { UI.HandleException(ex); }
        }

        public void OnActivate()
        {
        }

        public override void OnUnload()
        {
            base.OnUnload();
        }
        #endregion
        #region IPTMEvents
        #region Page
        /// <summary>
        /// On timeout the employee is dropped before closing, so a half-finished session cannot be
        /// booked later.
        /// </summary>
        public override void OnTimeOut() {
            try {
                ShowWarningMessage("SessionExpired");
                AL.PTMEmployee = null;
                Screen.CloseScreen();
            } catch(Exception ex) { UI.HandleException(ex); }
        }
        #endregion

        #region typingl
        public void OnEmployeeNameScanned(string employeeID)
        {
            try {
                using(PDCService service = new PDCService()) {
                    // An empty scan returns without a lookup and leaves any previously scanned
                    // employee in AL.
                    if(string.IsNullOrEmpty(employeeID))
                        return;
                    AL.PTMEmployee = service.Instance.GetEmployeeDetails(BLRequestCtx, employeeID);
                    if(AL.PTMEmployee == null) {
                        ShowErrorMessage("NoEmployeeFoundForID", employeeID);
                        Screen.SetEmployeeField(null, null);
                        Screen.FocusOnEmployeeField();
                    } else if(!AL.PTMEmployee.CanUsePTMTerminal) {
                        ShowErrorMessage("NotAPTMEmployee", AL.PTMEmployee.FirstName, AL.PTMEmployee.LastName);
                        Screen.SetEmployeeField(null, null);
                        AL.PTMEmployee = null;
                        Screen.FocusOnEmployeeField();
                    } else {
                        PTMRecord = service.Instance.GetEmployeeLastPTMRecord(BLRequestCtx, AL.PTMEmployee.EmpNumber);
                        Screen.SetEmployeeField(AL.PTMEmployee, PTMRecord);
                        // After a valid scan, the employee number becomes the context user of the
                        // server configuration.
                        AppLogic.Me.BLServerCfg.ContextUser = AL.PTMEmployee.EmpNumber.ToString();
                    }
                }
            } catch(Exception ex) { UI.HandleException(ex); }
        }
        #endregion

        #region Buttons
        public void OnCancelPressed()
        {
            try {
                // The scanned employee is dropped, so the next user cannot book under them.
                AL.PTMEmployee = null;
                Screen.CloseScreen();
            } catch(Exception ex) { UI.HandleException(ex); }
        }

        public void OnLoginPressed()
        {
            try {
                PerformLoginOrLogout(true);
            } catch(Exception ex) { UI.HandleException(ex); }
        }

        public void OnLogoutPressed()
        {
            try {
                PerformLoginOrLogout(false);
            } catch(Exception ex) { UI.HandleException(ex); }
        }

        /// <summary>
        /// action is true for login and false for logout, which matches how last.Action is compared
        /// below. Exceptions are not caught here and reach the handlers in the calling button
        /// methods.
        /// </summary>
        private void PerformLoginOrLogout(bool action)
        {
            using(PDCService service = new PDCService()) {
                // Server time is used. Date is the server day at midnight and Time is the offset
                // from it, so 14:30 gives Date = today and Time = 14:30:00.
                DateTime now = AL.ServerTime;
                DateTime today = now.Date;
                //recupero dipendente
                if(AL.PTMEmployee == null) {
                    ShowErrorMessage("PleaseTypeAValidEmployeeIDFirst");
                    return;
                }
                #region excepttions
                //reasoncode mmonandatory on logout (config)
                if(!action && AL.Configuration.PTMReasonMandatoryOnLogout
                    && PTMReason == null) {
                    ShowErrorMessage("ReasonIsMandatoryOnLogout");
                    return;
                }
                //no logout se ci sono bookings pending
                if(!action && AL.Configuration.PTMDisableLeaveOnPendingOperations) {
                    // Applies only to logout: any active pending operation blocks it.
                    if(service.Instance.GetActivePendingOperations(BLRequestCtx, AL.PTMEmployee.EmpNumber).Count != 0) {
                        ShowErrorMessage("ThereAreOpenPDCBookings");
                        return;
                    }
                }
                #endregion
                // The license is checked before anything is written, so a failure here aborts the
                // booking.
                service.Instance.CheckPTMLicense(BLRequestCtx, "");
                bool isDouble = false;
                //recupero ultimo ptmrecord
                PTMRecord last = service.Instance.GetEmployeeLastPTMRecord(BLRequestCtx, AL.PTMEmployee.EmpNumber);
                //gestione doble login
                if(last != null && action == last.Action) {
                    if(AL.Configuration.PTMEnforceInOutBookings) {
                        ShowErrorMessage("CannotBookSameActionAsLastAction");
                        return;
                    } else if(AL.Configuration.PTMEnableAutomaticEntryCorrection) {
                        DateTime recordtimeplusinterval = (last.Date + last.Time).AddMinutes(AL.Configuration.PTMAutomaticEntryCorrectionInterval);
                        if(recordtimeplusinterval < now) {
                            if(action) {
                                // Example: last login 08:00, interval 600 and duration 480. At
                                // 18:01 the check 18:00 < now holds, so a logout is inserted at
                                // 16:00 on the last record's day. If the sum passes midnight, Date
                                // rolls over to the next day.
                                recordtimeplusinterval = (last.Date + last.Time).AddMinutes(AL.Configuration.PTMAutomaticEntryCorrectionDuration);
                                // The correction record carries no reason code or name.
                                PTMRecord correctionRecord = new PTMRecord
                                {
                                    Action = !action,
                                    EmployeeID = AL.PTMEmployee.EmpNumber,
                                    Date = recordtimeplusinterval.Date,
                                    Time = recordtimeplusinterval - recordtimeplusinterval.Date,
                                };
                                service.Instance.PerfomLoginOrLogout(BLRequestCtx, correctionRecord);
                            }
                        }
                        else 
                            isDouble = true;
                    } else 
                        isDouble = true;
                }
                PTMRecord ptmRecord = new PTMRecord
                {
                    Action = action,
                    EmployeeID = AL.PTMEmployee.EmpNumber,
                    Date = today,
                    Time = now - today,
                    ReasonCode = PTMReason == null ? null : PTMReason.Code,
                    ReasonName = PTMReason == null ? null : PTMReason.Name,
                };
                // The booking is written even when isDouble is set. Double only changes the
                // message text and shows it as a warning.
                service.Instance.PerfomLoginOrLogout(BLRequestCtx, ptmRecord);
                // Runs after every booking, login or logout. A nonzero broken count is appended to
                // the message, for example "(… 2 …)".
                var response = service.Instance.BreakActiveOperations(BLRequestCtx, AL.PTMEmployee.EmpNumber);
                int brokenOperations = response.BrokenOperations;
                string message = "";
                if(!isDouble)
                    message = UI.TranslateText(action ? "SuccessfullLogin" : "SuccessfullLogout", AL.PTMEmployee.FirstName, AL.PTMEmployee.LastName);
                else
                    message = UI.TranslateText(action ? "DoubleLoginBooked" : "DoubleLogoutBooked", AL.PTMEmployee.FirstName, AL.PTMEmployee.LastName);
                if(brokenOperations != 0)
                    message += " (" + UI.TranslateText("OperationsHasBeenBroken", brokenOperations) + ")";
                if(isDouble)
                    UI.ShowWarningMessage(message);
                else
                    UI.ShowInformationMessage(message);
                // Clears employee and reason so the next user starts empty.
                AL.PTMEmployee = null;
                PTMReason = null;
                Screen.CloseScreen();
            }

        }
        #endregion

        #region Reason Code
        public void OnReasonScanned(string reasonCode)
        {
            try {
                using(PDCService service = new PDCService()) {
                    if(string.IsNullOrEmpty(reasonCode))
                        return;
                    // If the code is unknown, PTMReason becomes null, which fails a mandatory
                    // logout reason check.
                    PTMReason = service.Instance.GetReason(BLRequestCtx, reasonCode);
                    if(PTMReason == null) {
                        ShowErrorMessage("NoReasonFoundForCode", reasonCode);
                        Screen.SetReasonField(null);
                        Screen.FocusOnReasonField();
                    } else {
                        Screen.SetReasonField(PTMReason);
                    }
                }
            } catch(Exception ex) { UI.HandleException(ex); }
        }

        public void OnReasonCFLPressed()
        {
            try {
                List<Reason> reasons;
                using(PDCService service = new PDCService()) {
                    reasons = service.Instance.QueryAllReasons(BLRequestCtx);
                }
                // Passes the full reason list, the current reason and the chooser kind, whose name
                // also serves as the id.
                UI.NewSimpleChooserScreen(Screen, reasons, PTMReason, SimpleChooserKind.Reason,
                    SimpleChooserKind.Reason.ToString());
            } catch(Exception ex) { UI.HandleException(ex); }
        }

        public void OnResonSelectedByChooser(Reason reason)
        {
            try {
                PTMReason = reason;
                Screen.SetReasonField(reason);
            } catch(Exception ex) { UI.HandleException(ex); }
        }
        #endregion
        #region log
        public void OnLogPressed()
        {
            try {
                // Same guard as login: the log needs a scanned employee.
                if(AL.PTMEmployee == null) {
                    ShowErrorMessage("PleaseTypeAValidEmployeeIDFirst");
                    return;
                }
                UI.NewPTMLogScreen();
            } catch(Exception ex) { UI.HandleException(ex); }
        }
        #endregion
        #endregion
    }
}
