/*
 * Handles the start-job screen, where an employee scans an operation, settles on a work center and
 * then starts a setup, a job or an approval. The scanned operation, the work centers it allows and
 * the chosen work center are kept in private properties, and these gate every later action. Start
 * actions run a chain of server checks, then a server user query; a warning answer opens a message
 * box whose id, on OK, is routed back through OnOKAnsweredForUserQueryWarningResponse to the same
 * deferred start method. Setup in simple job mode builds back-dated bookings in memory and moves
 * to the stop-job screen, while setup outside that mode posts one booking at once. A job start
 * prepares shared booking state and hands off to AL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using BXPPSMobilePDCData;

namespace PeltaLio.Events
{
    public class StartJobEvents : EventsBase, IStartJobEvents
    {
        #region Constructors
        public StartJobEvents(IStartJobScreen screen)
            : base(screen)
        {
            // Keeps the screen in shared application state as well as in the base class.
            AL.StartJobScreen = screen;
        }
        #endregion


        #region Properties
        protected new IStartJobScreen Screen
        {
            get { return (IStartJobScreen)base.Screen; }
        }
        #endregion

        #region IStartJobEvents Members

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();

                // The cancel caption depends on whether this screen was reached from the
                // running-jobs screen, which also decides in OnLogout whether cancel closes the
                // screen or logs out.
                Screen.SetCancelButtonCaption(AL.StartJobScreenComesFromRunningJobs);


                // The terminal configuration supplies the default work center and decides whether
                // the operation chooser is enabled and whether the work center can be edited.
                Screen.FillDefaultWorkCenterCode(AL.ExtendedTerminalConfiguration.WorkCenter);
                Screen.SetOperationCFLEnabled(AL.ExtendedTerminalConfiguration.OperationSelectFromList);
                Screen.SetWorkCenterEditable(AL.ExtendedTerminalConfiguration.WorkCenterModification);
                if (AL.IsSimpleJobMode)
                    Screen.SetSimplePDCModeControlState();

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

        public void OnLogout()
        {
            try
            {
                // Reached from running jobs, the screen just closes; otherwise the user is logged
                // out.
                if (AL.StartJobScreenComesFromRunningJobs)
                    Screen.CloseScreen();
                else
                    AL.Logout();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Message box ids: each warning box carries one, so an OK answer can be sent back to the
        /// matching deferred action.
        /// </summary>
        public const string MSGBXID_StartNewOperation_Job = "SNO_Job";
        public const string MSGBXID_StartNewOperation_Setup = "SNO_Setup";
        public const string MSGBXID_StartNewOperation_Admin = "SNO_Admin";

        /// <summary>
        /// Operation from the last successful scan; null means no valid operation, and the start
        /// and chooser actions refuse to run.
        /// </summary>
        private Operation ScannedOperation { get; set; }
        /// <summary>
        /// Work centers allowed for ScannedOperation; null until an operation is scanned, and
        /// OnWorkCenterScanned uses that null to ask for an operation first.
        /// </summary>
        private List<WorkCenter> AvailableWorkCenters { get; set; }
        /// <summary>
        /// Current work center choice; it can outlive an operation rescan if the new operation also
        /// offers it.
        /// </summary>
        private WorkCenter SelectedWorkCenter { get; set; }

        public void OnOperationIDScanned(string operationID)
        {
            try
            {
                if (string.IsNullOrEmpty(operationID))
                {
                    ScannedOperation = null;
                    AvailableWorkCenters = null;
                    SelectedWorkCenter = null;
                    Screen.ClearOperationWorkCenterAndDetailsFields();
                }
                else
                {
                    using (PDCService pdcService = new PDCService())
                    {
                        ScannedOperation = pdcService.Instance.GetOperationByID(BLRequestCtx, operationID);

                        if (ScannedOperation == null || ScannedOperation.IsPDCEnabled == false)
                        {
                            // Records whether the operation was found but not PDC-enabled before
                            // the reference is cleared, so the right message can be chosen.
                            bool operationNotEnabled = (ScannedOperation != null);
                            ScannedOperation = null;
                            AvailableWorkCenters = null;
                            SelectedWorkCenter = null;
                            Screen.ClearOperationWorkCenterAndDetailsFields();
                            Screen.FocusOnOperationField();
                            if (operationNotEnabled)
                            {
                                // When the terminal is bound to a work center, the message names
                                // it; otherwise a general "not allowed" message is shown.
                                ShowErrorMessage((!string.IsNullOrEmpty(AL.ExtendedTerminalConfiguration.WorkCenter)
                                        ? "YouAreNotAllowedToBookOperationThisWorkCenter"
                                        : "BookingOnOperationIsNotAllowed"),
                                    operationID, AL.ExtendedTerminalConfiguration.WorkCenter
                                );
                            }
                            else
                                ShowErrorMessage("NoOperationFound", operationID);
                        }
                        else
                        {
                            // Outsourced operations are rejected unless the terminal allows them;
                            // the fields are not cleared, but the operation cannot be started.
                            if (AL.ExtendedTerminalConfiguration.OutsourcedOperations == false && ScannedOperation.IsOutsourced)
                            {
                                ScannedOperation = null;
                                ShowErrorMessage("BookingOnOutsourcedOperationIsNotAllowed", operationID);
                                return;
                            }

                            Screen.FillOperation(ScannedOperation);
                            // The warehouse flag of the scanned operation goes into shared state
                            // as soon as the operation is accepted.
                            AL.IsPMXManagedWarehouse = ScannedOperation.IsPMXManagedWarehouse;

                            AvailableWorkCenters = pdcService.Instance.GetAvailableWorkCentersForOperation(BLRequestCtx, ScannedOperation.Feature);

                            // A terminal bound to a work center skips every other rule: that code
                            // must appear in the allowed list, or the scan is rejected through
                            // FillDefaultWorkCenter.
                            if (!string.IsNullOrEmpty(AL.ExtendedTerminalConfiguration.WorkCenter))
                            {
                                WorkCenter workCenter = (from wc in AvailableWorkCenters
                                                         where wc.Code == AL.ExtendedTerminalConfiguration.WorkCenter
                                                         select wc).FirstOrDefault();

                                FillDefaultWorkCenter(pdcService, workCenter);
                                return;
                            }

                            // A work center kept from an earlier scan is reused only when the new
                            // operation also offers it.
                            if (SelectedWorkCenter != null)
                            {
                                foreach (WorkCenter availableWorkCenter in AvailableWorkCenters)
                                {
                                    if (availableWorkCenter.Code.Equals(SelectedWorkCenter.Code))
                                    {
                                        Screen.FillWorkCenterCode(SelectedWorkCenter);
                                        return;
                                    }
                                }

                                // Not offered by the new operation: the field is emptied and the
                                // selection dropped.
                                Screen.EmptyWorkCenter();
                                SelectedWorkCenter = null;
                            }
                            else
                            {
                                // With no prior choice, a single allowed work center is taken,
                                // otherwise the operation's preferred one if it is in the list. If
                                // the preferred code is not in the list, nothing is filled and the
                                // choice stays null.
                                if (AvailableWorkCenters.Count == 1)
                                {
                                    Screen.FillWorkCenterCode(AvailableWorkCenters[0]);
                                    SelectedWorkCenter = AvailableWorkCenters[0];
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(ScannedOperation.PreferredWorkCenter))
                                    {
                                        foreach (WorkCenter availableWorkCenter in AvailableWorkCenters)
                                        {
                                            if (availableWorkCenter.Code.Equals(ScannedOperation.PreferredWorkCenter))
                                            {
                                                Screen.FillWorkCenterCode(availableWorkCenter);
                                                SelectedWorkCenter = availableWorkCenter;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        Screen.FillWorkCenterCode(null);
                                        SelectedWorkCenter = null;
                                    }
                                }

                                // Focus moves to the work center field so the user can confirm or
                                // change the proposal.
                                Screen.FocusOnWorkCenterField();
                            }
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
        /// At its one call site the terminal work center is non-empty, so the first message is the
        /// one shown. A null work center means the terminal's own work center is not allowed for
        /// the operation, and every field is reset.
        /// </summary>
        private void FillDefaultWorkCenter(PDCService pdcService, WorkCenter workCenter)
        {
            if (workCenter == null)
            {
                ShowErrorMessage((!string.IsNullOrEmpty(AL.ExtendedTerminalConfiguration.WorkCenter)
                        ? "YouAreNotAllowedToBookOperationThisWorkCenter"
                        : "BookingOnOperationIsNotAllowed"),
                    ScannedOperation.ScannedOperationID, AL.ExtendedTerminalConfiguration.WorkCenter
                );

                OnClearAllFields();
            }
            else
            {
                Screen.FillWorkCenterCode(workCenter);
                SelectedWorkCenter = workCenter;
            }
        }

        public void OnClearAllFields()
        {
            try
            {
                // SelectedWorkCenter is not reset here, so a later scan can keep it if the new
                // operation offers it.
                ScannedOperation = null;
                AvailableWorkCenters = null;

                Screen.ClearOperationWorkCenterAndDetailsFields();
                Screen.FocusOnOperationField();

            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnWorkCenterScanned(string workCenterCode)
        {
            try
            {
                // With no current choice the old code is "", so an empty scan matches and just
                // refills the field with null.
                string oldWorkCenterCode = SelectedWorkCenter == null ? "" : SelectedWorkCenter.Code;
                // The typed code goes into shared state before any validation, even if it is then
                // rejected.
                AL.SelectedWorkCenterCode = workCenterCode;

                // Rescanning the current code, compared without case, only refreshes the field;
                // for example "wc01" after "WC01" takes this path.
                if (oldWorkCenterCode.Equals(workCenterCode, StringComparison.OrdinalIgnoreCase))
                {
                    Screen.FillWorkCenterCode(SelectedWorkCenter);
                    return;
                }

                if (string.IsNullOrEmpty(workCenterCode))
                {
                    SelectedWorkCenter = null;
                }
                else
                {
                    // No allowed list means no valid operation was scanned yet.
                    if (AvailableWorkCenters == null)
                    {
                        SelectedWorkCenter = null;
                        Screen.FocusOnOperationField();

                        ShowErrorMessage("PleaseTypeAValidOperationIDFirst");
                    }
                    else
                    {
                        bool found = false;
                        foreach (WorkCenter workCenter in AvailableWorkCenters)
                        {
                            if (workCenter.Code.Equals(workCenterCode, StringComparison.OrdinalIgnoreCase))
                            {
                                Screen.FillWorkCenterCode(workCenter);
                                SelectedWorkCenter = workCenter;

                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            // After a failed match the field is emptied and the selection dropped.
                            Screen.FillWorkCenterCode(null);
                            SelectedWorkCenter = null;
                            Screen.FocusOnWorkCenterField();

                            ShowErrorMessage("NoWorkCenterFoundForCode", workCenterCode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnWorkCenterCFLClicked()
        {
            try
            {
                if (ScannedOperation == null)
                {
                    ShowErrorMessage("PleaseTypeAValidOperationIDFirst");
                    Screen.FocusOnOperationField();
                    return;
                }

                // The chooser gets the allowed work centers and the current choice; its kind's
                // string doubles as the id.
                UI.NewSimpleChooserScreen(Screen, AvailableWorkCenters, SelectedWorkCenter, SimpleChooserKind.WorkCenter, SimpleChooserKind.WorkCenter.ToString());
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnStartSetupPressed()
        {
            try
            {
                // Checks run in a fixed order, and the first failing one shows its message and
                // stops the start.
                using (PDCService pdcService = new PDCService())
                {
                    if (ScannedOperation == null)
                    {
                        ShowErrorMessage("PleaseTypeAValidOperationIDFirst");
                        return;
                    }

                    if (SelectedWorkCenter == null)
                    {
                        ShowErrorMessage("PleaseSelectAValidWorkCenterFirst");
                        return;
                    }

                    // Value is read directly from the nullable result of each server check.
                    if (pdcService.Instance.CheckOperationWasClosedAndFinished(BLRequestCtx, ScannedOperation.ScannedOperationID).Value)
                    {
                        ShowErrorMessage("ThisOperationHasBeenAlreadyClosed");
                        return;
                    }

                    // The setup-bookings switch is checked only outside simple job mode; simple
                    // mode always allows a setup start.
                    if (!AL.IsSimpleJobMode)
                    {
                        if (!AL.Configuration.SetupBookingsEnabled)
                        {
                            ShowErrorMessage("SetupBookingsAreNotAllowed");
                            return;
                        }
                    }

                    if (pdcService.Instance.CheckOperationIsAlreadyStartedByEmployeeOnWorkCenter(BLRequestCtx, ScannedOperation.ScannedOperationID, AL.Employee.EmpNumber, (SelectedWorkCenter == null ? "" : SelectedWorkCenter.Code)).Value)
                    {
                        ShowErrorMessage("YouHaveAlreadyStartedThisJobOnThisWorkCenter");
                        return;
                    }

                    List<Operation> activeOps = pdcService.Instance.GetActivePendingOperations(BLRequestCtx, AL.Employee.EmpNumber);
                    // The limit applies only when MaximumParallelOperations is at least 1. For
                    // example, with a maximum of 2 and 2 active operations the start is refused,
                    // while a maximum of 0 means no limit.
                    if (activeOps.Count >= AL.Employee.MaximumParallelOperations && AL.Employee.MaximumParallelOperations >= 1)
                    {
                        ShowErrorMessage("TooManyActiveOperationsBreakAnActiveOperationToOpenANewOne");
                        return;
                    }

                    Response validation = pdcService.Instance.StartNewOperationUserQuery(BLRequestCtx, 
                        1, 
                        AL.Employee.EmpNumber, 
                        ScannedOperation.ScannedOperationID, 
                        true, 
                        AL.UIConnector.GetTerminalID());

                    
                    // A server error aborts. Otherwise Result true starts at once, and false shows
                    // the warning, whose OK answer runs _OnStartSetupPressed through the Setup
                    // message box id.
                    if (!string.IsNullOrEmpty(validation.Error))
                    {
                        ShowErrorMessage("PDCBookingValidationFailed", validation.Error);
                        return;
                    }

                    if (validation.Result)
                        _OnStartSetupPressed();
                    else
                    {
                        UI.NewMessageBoxScreen(Screen,
                           MessageType.Warning,
                           validation.Warning,
                           "OK",
                           "Cancel",null,
                           MSGBXID_StartNewOperation_Setup);
                    }


                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Simple job mode builds the bookings in memory, dated backwards from server time, and
        /// opens the stop-job screen. Otherwise one StartSetup booking is posted to the server
        /// straight away.
        /// </summary>
        private void _OnStartSetupPressed()
        {
            using (PDCService pdcService = new PDCService())
            {
                DateTime serverTime = AL.ServerTime;
				PDCBooking pdcBooking = GetNewPDCBooking(PDCPostingCodes.StartSetup, serverTime);

				if (AL.IsSimpleJobMode)
                {
                    AL.CreatedPDCBookings = new List<PDCBooking>();
                    AL.CurrentPDCBookingBookingMode = BookingMode.Stop;
                    // With setup time S and job time J before server time T: StartSetup is at
                    // T-(S+J), CompleteSetup at T-J, StartIdle at T-J. For example, with S=600,
                    // J=1800 and T 10:00:00, that gives 09:20:00, then 09:30:00 and 09:30:00.
                    // Without setup time only the StartIdle booking is added.
                    if (ScannedOperation.SetupTimeInSeconds > 0)
                    {
                        double totalseconds = Convert.ToDouble(ScannedOperation.SetupTimeInSeconds) + Convert.ToDouble(ScannedOperation.JobTimeInSeconds);
                        // The booking made at server time is re-dated here, splitting the shifted
                        // moment into its date and its time since midnight.
                        pdcBooking.Date = serverTime.AddSeconds(-totalseconds).Date;
                        pdcBooking.Time = serverTime.AddSeconds(-totalseconds) - serverTime.AddSeconds(-totalseconds).Date;
						AL.CreatedPDCBookings.Add(pdcBooking);
                        pdcBooking = GetNewPDCBooking(PDCPostingCodes.CompleteSetup, serverTime.AddSeconds(-Convert.ToDouble(ScannedOperation.JobTimeInSeconds)));
                        
						AL.CreatedPDCBookings.Add(pdcBooking);
                    }

                    pdcBooking = GetNewPDCBooking(PDCPostingCodes.StartIdle, serverTime.AddSeconds(-Convert.ToDouble(ScannedOperation.JobTimeInSeconds)));
                    
					AL.CreatedPDCBookings.Add(pdcBooking);

                    // The final StartIdle booking is stored on the operation, which becomes the
                    // only entry in AL.RunningJobsSelectedOperations before the stop-job screen
                    // opens.
                    ScannedOperation.LastPDCBookingCode = pdcBooking.PDCBookingCode;
                    ScannedOperation.LastPDCBookingDate = pdcBooking.Date;
                    ScannedOperation.LastPDCBookingTime = pdcBooking.Time;
                    ScannedOperation.LastPDCBookingWorkCenter = SelectedWorkCenter.Code;
                    
AL.RunningJobsSelectedOperations = new List<Operation>();
                    
AL.RunningJobsSelectedOperations.Add(ScannedOperation);

                    UI.NewStopJobScreen();
                }
                else
                {
                    // An existing current booking is reused; only its Code is replaced.
                    if (AL.CurrentPDCBooking == null)
                        AL.CurrentPDCBooking = new PDCBooking();
                    
					// The server's comma-separated result is stored with "##" as separator, so
					// "12,13" becomes "12##13".
					AL.CurrentPDCBooking.Code = 
						pdcService.Instance.CreatePDCBookings(BLRequestCtx, new List<PDCBooking>(new[] { pdcBooking })).Value.Replace(",", "##");

                    ShowInformationMessage("PDCBookingSuccessfullyCreated");

                    // After a successful booking the user either returns to the login screen, per
                    // configuration, or to the running-jobs screen, which is reused if one already
                    // exists.
                    if (AL.Configuration.PDCLogoutAfterBooking)
                        UI.GoBackToScreen(AL.LoginScreen);
                    else
                    {
                        if (AL.RunningJobsScreen != null)
                            UI.GoBackToScreen(AL.RunningJobsScreen);
                        else
                            UI.NewRunningJobsScreen();
                    }
                }
            }
        }

        /// <summary>
        /// Builds an unsaved booking for ScannedOperation and the chosen work center, so
        /// ScannedOperation must not be null. The moment is split into Date and Time: 14:30:15
        /// gives Date at midnight of that day and Time 14:30:15 as a span since midnight.
        /// </summary>
        private PDCBooking GetNewPDCBooking(PDCPostingCodes postingCode, DateTime bookingDateTime)
        {
			PDCBooking tmpPdcBooking = new PDCBooking();

            tmpPdcBooking.EmployeeID = AL.Employee.EmpNumber;
            tmpPdcBooking.PDCBookingCode = postingCode;
            tmpPdcBooking.IsNew = true;

            tmpPdcBooking.ScannedOperationID = ScannedOperation.ScannedOperationID;
            tmpPdcBooking.Date = bookingDateTime.Date;
            tmpPdcBooking.Time = bookingDateTime - bookingDateTime.Date;
            tmpPdcBooking.OperationCode = ScannedOperation.OperationCode;
            tmpPdcBooking.ProductCode = ScannedOperation.MainProductCode;
            tmpPdcBooking.ProductionOrderDocEntry = ScannedOperation.ProductionOrderDocEntry;
            tmpPdcBooking.ProductionOrderDocNum = ScannedOperation.ProductionOrderDocNum;
            tmpPdcBooking.ProductionOrderOperationID = ScannedOperation.Code;
            // An empty string stands for no chosen work center.
            tmpPdcBooking.WorkCenterCode = SelectedWorkCenter == null ? "" : SelectedWorkCenter.Code;
            tmpPdcBooking.OperationName = ScannedOperation.OperationName;
            tmpPdcBooking.ProductName = ScannedOperation.MainProductName;
            return tmpPdcBooking;
        }

        /// <summary>
        /// Runs the deferred action for the message box answered with OK; an id matching none of
        /// the three constants does nothing.
        /// </summary>
        public void OnOKAnsweredForUserQueryWarningResponse(string messageBoxId)
		{
			try
			{
				if (messageBoxId == MSGBXID_StartNewOperation_Setup)
					_OnStartSetupPressed();
				if (messageBoxId == MSGBXID_StartNewOperation_Job)
					_OnStartjobPressed();
                if (messageBoxId == MSGBXID_StartNewOperation_Admin)
                    _OnApprovePressed();
            }
			catch (Exception ex)
			{
				UI.HandleException(ex);
			}
		}

		public void OnStartjobPressed()
        {
            try
            {
                using (PDCService pdcService = new PDCService())
                {
                    if (ScannedOperation == null)
                    {
                        ShowErrorMessage("PleaseTypeAValidOperationIDFirst");
                        return;
                    }

                    if (SelectedWorkCenter == null)
                    {
                        ShowErrorMessage("PleaseSelectAValidWorkCenterFirst");
                        return;
                    }

                    if (pdcService.Instance.CheckOperationWasClosedAndFinished(BLRequestCtx, ScannedOperation.ScannedOperationID).Value)
                    {
                        ShowErrorMessage("ThisOperationHasBeenAlreadyClosed");
                        return;
                    }

                    if (pdcService.Instance.CheckOperationIsAlreadyStartedByEmployeeOnWorkCenter(BLRequestCtx, ScannedOperation.ScannedOperationID, AL.Employee.EmpNumber, (SelectedWorkCenter == null ? "" : SelectedWorkCenter.Code)).Value)
                    {
                        ShowErrorMessage("YouHaveAlreadyStartedThisJobOnThisWorkCenter");
                        return;
                    }

                    // When planned setups are enforced, an operation with setup time needs an
                    // existing setup booking on this work center before the job can start.
                    if (AL.Configuration.EnforcePlannedSetups)
                    {
                        if (ScannedOperation.SetupTimeInSeconds > 0)
                        {
                            bool hasSetup = pdcService.Instance.PDCBookingHasSetup(BLRequestCtx, ScannedOperation.Code,
                                        (SelectedWorkCenter == null ? "" : SelectedWorkCenter.Code)).Value;

                            if (!hasSetup)
                            {
                                ShowErrorMessage("StartSetupIsRequiredBeforeStartingJob");
                                return;
                            }
                        }

                    
                    }

                    // Independent of that setting, an open setup on the same operation and work
                    // center blocks the job start.
                    bool setupHasOpen = pdcService.Instance.PDCBookingHasSetupOpen(BLRequestCtx, ScannedOperation.Code, (SelectedWorkCenter == null ? "" : SelectedWorkCenter.Code)).Value;
                    if (setupHasOpen)
                    {
                        ShowErrorMessage("PleaseFirstCloseTheSetupJobForThisOperationAndWorkCenter");
                        return;
                    }

                    List<Operation> activeOps = pdcService.Instance.GetActivePendingOperations(BLRequestCtx, AL.Employee.EmpNumber);
                    if (activeOps.Count >= AL.Employee.MaximumParallelOperations && AL.Employee.MaximumParallelOperations >= 1)
                    {
                        ShowErrorMessage("TooManyActiveOperationsBreakAnActiveOperationToOpenANewOne");
                        return;
                    }


                    // Unlike the setup start, this query is sent with ScannedOperation.Code and
                    // signal false.
                    Response validation = pdcService.Instance.StartNewOperationUserQuery(BLRequestCtx, 
                        1, 
                        AL.Employee.EmpNumber, 
                        ScannedOperation.Code,
                        signal: false, 
                        terminalID: UI.GetTerminalID());

                    if (!string.IsNullOrEmpty(validation.Error))
                    {
                        ShowErrorMessage("PDCBookingValidationFailed", validation.Error);
                        return;
                    }

                    // Result true starts at once; otherwise the warning is shown, and an OK answer
                    // reaches _OnStartjobPressed through the Job message box id.
                    if (validation.Result)
                        _OnStartjobPressed();
                    else
                        UI.NewMessageBoxScreen(Screen,
                           MessageType.Warning,
                           validation.Warning,
                           "OK",
                           "Cancel",null,
                           MSGBXID_StartNewOperation_Job);

                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        private void _OnStartjobPressed()
        {
            // Shared booking mode, posting code and posting time are set before the booking is
            // created and handed to AL.PerformPDCBookingForCurrentProduct.
            AL.CurrentPDCBookingBookingMode = BookingMode.Start;
            AL.IsPartialBookAndStay = false;
            AL.CurrentPDCBookingPostingCode = PDCPostingCodes.StartIdle;
            AL.RunningJobsPostingDateTime = AL.ServerTime;

            // A fresh list replaces any bookings left from an earlier flow.
            AL.CreatedPDCBookings = new List<PDCBooking>();

            AL.CurrentPDCBooking = AL.CreateNewPDCBooking(ScannedOperation, SelectedWorkCenter.Code, 0, 0, null, false);

            AL.PerformPDCBookingForCurrentProduct();
        }

        private void _OnApprovePressed()
        {
            
            UI.NewApproveScreen();
        }

        /// <summary>
        /// Needs no scanned operation. Result true opens the approval screen, a warning asks for
        /// confirmation through the Admin message box id, and any other answer shows the server's
        /// error text.
        /// </summary>
        public void OnApprovePressed()
        {
            try
            {
                Response validation = null;
                using (PDCService pdcService = new PDCService())
                {
                    validation = pdcService.Instance.StartNewOperationUserQuery(BLRequestCtx, 
                        3,
                        AL.Employee.EmpNumber, 
                        null,
                        signal: false, 
                        terminalID: UI.GetTerminalID());

                }

                if (validation.Result)
                    _OnApprovePressed();
                else if (!string.IsNullOrEmpty(validation.Warning))
                {
                    UI.NewMessageBoxScreen(Screen,
                       MessageType.Warning,
                        validation.Warning,
                       "OK",
                       "Cancel", null,
                       MSGBXID_StartNewOperation_Admin);
                }
                else
                {

                    UI.ShowErrorMessage(validation.Error);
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
