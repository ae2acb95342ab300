/*
 * Drives the job confirmation screen, which shows a summary of the current PDC booking and sends
 * or changes it when the user presses Done, Approve or Reject. OnLoad chooses the caption and the
 * approval buttons from the booking mode and fills the summary from the quantity and count
 * properties. OnDonePressed branches on the same mode. Partial and Stop bookings build up in
 * AL.CreatedPDCBookings while AL.RunningJobsSelectedOperations is worked through from its head,
 * and they are sent together when that list is empty. When a step fails, the shared lists are put
 * back so that Done can be pressed again.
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
    public class JobConfirmationEvents :
        EventsBase,
        IJobConfirmationEvents
    {
        /// <summary>
        /// Query name passed to Customization_Event after bookings are sent, so a customization can
        /// react to that moment.
        /// </summary>
        public const string QUERY_ON_BOOKING_CREATED = "OnBookingCreated";


        /// <summary>
        /// Hides the base Screen with the confirmation screen type; the cast throws if the base
        /// screen is of another type.
        /// </summary>
        protected new IJobConfirmationScreen Screen { get { return (IJobConfirmationScreen)base.Screen; } }
        public JobConfirmationEvents(IJobConfirmationScreen screen) : base(screen) { }
        ///
        /// The logic to decide if we should go back to the Approve, the Login or the RunningJobs screen
        ///
        private IBXPPSMobilePDCScreenBase CallerScreen
        {
            get
            {
                // the screen: Approve is in the AL.ApproveScreen, therefore is someone came from Approve screen we go back to Approve screen
                if (AL.ApproveScreen != null)
                    return AL.ApproveScreen;
                else if (AL.Configuration.PDCLogoutAfterBooking)
                    return AL.LoginScreen;
                else
                    return AL.RunningJobsScreen;
            }
        }
        public override void OnLoad()
        {
            try
            {
                base.OnLoad();

                // Sets the screen state before the mode-specific captions and buttons, so those
                // settings apply on top of it.
                Screen.ScreenState = AL.GetScreenStateForCurrentPDCbooking();

                if (AL.CurrentPDCBookingBookingMode == BookingMode.Partial)
                {
                    // The caption is chosen by matching text in the booking code, and a Travel
                    // code gets the same setup caption as a Setup code.
                    if (AL.CurrentPDCBooking.PDCBookingCode.ToString().Contains("Setup"))
                        Screen.SetCaption("PartialSetupConfirmation");
                    else if (AL.CurrentPDCBooking.PDCBookingCode.ToString().Contains("Travel"))
                        Screen.SetCaption("PartialSetupConfirmation");
                    else
                        Screen.SetCaption("PartialJobConfirmation");

                    Screen.SetApproveButtonVisible(false);
                    Screen.SetRejectButtonVisible(false);
                }
                else if (AL.CurrentPDCBookingBookingMode == BookingMode.Stop)
                {
                    if (AL.CurrentPDCBooking.PDCBookingCode.ToString().Contains("Setup"))
                        Screen.SetCaption("CompleteSetupConfirmation");
                    else if (AL.CurrentPDCBooking.PDCBookingCode.ToString().Contains("Travel"))
                        Screen.SetCaption("CompleteSetupConfirmation");
                    else
                        Screen.SetCaption("CompleteJobConfirmation");

                    Screen.SetApproveButtonVisible(false);
                    Screen.SetRejectButtonVisible(false);
                }
                else if (AL.CurrentPDCBookingBookingMode == BookingMode.Start)
                {
                    Screen.SetCaption("StartJobConfirmation");
                    Screen.SetApproveButtonVisible(false);
                    Screen.SetRejectButtonVisible(false);
                }
                else if (AL.CurrentPDCBookingBookingMode == BookingMode.Modify)
                {
                    Screen.SetCaption("JobConfirmation");
                    // Approve and Reject appear only when the employee can approve jobs and the
                    // booking still needs approval; in every other mode both stay hidden.
                    Screen.SetApproveButtonVisible(AL.Employee.CanApproveJobs && AL.CurrentPDCBooking.NeedsApprove);
                    Screen.SetRejectButtonVisible(AL.Employee.CanApproveJobs && AL.CurrentPDCBooking.NeedsApprove);
                }
                else if (AL.CurrentPDCBookingBookingMode == BookingMode.View)
                {
                    Screen.SetCaption("JobConfirmation");
                    Screen.SetApproveButtonVisible(AL.Employee.CanApproveJobs && AL.CurrentPDCBooking.NeedsApprove);
                    Screen.SetRejectButtonVisible(AL.Employee.CanApproveJobs && AL.CurrentPDCBooking.NeedsApprove);
                    // View shows the same buttons as Modify but turns the other controls off, so
                    // the booking can only be approved, rejected or left.
                    Screen.DisableControlsInViewMode();
                }

                // A Setup booking never reports completion, even when IsJobCompleted is true.
                bool completionReported =
                    !AL.CurrentPDCBooking.PDCBookingCode.ToString().Contains("Setup") &&
                    AL.CurrentPDCBooking.IsJobCompleted;

                Screen.SetInformationTextBoxes(
                    AL.CurrentPDCBooking,
                    CompletedQuantity,
                    RejectedQuantity,
                    SerialNumbersCount,
                    BatchNumbersCount,
                    ByProductsCount,
                    MaterialsCount,
                    completionReported);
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
        public void OnCancelPressed()
        {
            try
            {
                Screen.CloseScreen();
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
                // Finishes the current booking before any branch adds it to the created list or
                // sends it.
                AL.FinishPDCBooking();

                if (AL.CurrentPDCBookingBookingMode == BookingMode.Partial)
                {
                    // In partial mode the operation leaves only the selected list and stays in
                    // AL.RunningJobsOperations, because the job keeps running.
                    AL.CreatedPDCBookings.Add(AL.CurrentPDCBooking);
                    // remove the job from the list of running
                    Operation selectedOperation = AL.RunningJobsSelectedOperations[0];
                    AL.RunningJobsSelectedOperations.RemoveAt(0);

                    // Sends nothing until every selected operation has been confirmed. For
                    // example, with two selected operations the first Done takes this method's
                    // else branch and the second one sends both bookings.
                    if (AL.RunningJobsSelectedOperations.Count == 0) // no more bookings to confirm
                    {
                        try
                        {
                            // The count is read before ProcessCreatedBookings, so the message
                            // gives the number of bookings that were sent.
                            int createdBookingsCount = AL.CreatedPDCBookings.Count;
                            AL.ProcessCreatedBookings();
                            OnBookingCreated();
                            ShowInformationMessage("PDCBookingHasBeenCreated", createdBookingsCount);
                            UI.GoBackToScreen(CallerScreen);
                        }
                        catch (Exception exc)
                        {
                            // On failure the operation is added back to the selected list, at its
                            // end, and the booking is taken off the created list, so a retry
                            // repeats this step.
                            AL.RunningJobsSelectedOperations.Add(selectedOperation);
                            AL.CreatedPDCBookings.Remove(AL.CurrentPDCBooking);
                            UI.HandleException(exc);
                        }
                    }
                    else
                    {
                        OnInnerStopJob();
                    }
                }
                else if (AL.CurrentPDCBookingBookingMode == BookingMode.Stop)
                {
                    // The stop booking is queued here. The setup question is asked for a
                    // CompleteSetup booking only, and every other stop goes straight on to
                    // OnFinishStopJob.
                    AL.CreatedPDCBookings.Add(AL.CurrentPDCBooking);

                    // Finishing a setup asks whether to start the job; OnFinishStopJob takes the
                    // operation off the lists once the question is answered.
                    if (AL.CurrentPDCBooking.PDCBookingCode == PDCPostingCodes.CompleteSetup)
                    {
                        UI.NewMessageBoxScreen(
                            this.Screen,
                            MessageType.Info,
                            UI.TranslateText("YouHaveJustFinishedSetup"),
                            "Yes", "No", null, null);
                    }
                    else
                    {
                        OnFinishStopJob();
                    }
                }
                else if (AL.CurrentPDCBookingBookingMode == BookingMode.Start)
                {
                    AL.CreatedPDCBookings.Add(AL.CurrentPDCBooking);
                    // Start bookings are sent at once through CreateStartPDCBooking, and do not
                    // wait for the other selected operations.
                    CreateStartPDCBooking();
                    OnBookingCreated();
                    ShowInformationMessage("PDCBookingHasBeenCreated", 1);
                    UI.GoBackToScreen(CallerScreen);
                }
                else if (AL.CurrentPDCBookingBookingMode == BookingMode.Modify)
                {
                    // Modify sends its change and then returns to the caller before showing its
                    // message, an order that differs from the start branch.
                    ModifyPDCBooking();
                    UI.GoBackToScreen(CallerScreen);
                    ShowInformationMessage("PDCBookingHasBeenModified");
                }
                else if (AL.CurrentPDCBookingBookingMode == BookingMode.View)
                {
                    UI.GoBackToScreen(CallerScreen);
                }
            }
            catch (Exception exc)
            {
                // Undo the Add of a start booking that was not sent, so Done can be pressed again
                // without the booking being queued twice.
                if (AL.CurrentPDCBookingBookingMode == BookingMode.Start)
                    AL.CreatedPDCBookings.Remove(AL.CurrentPDCBooking);
                UI.HandleException(exc);
            }
        }
        /// <summary>
        /// Exceptions from the customization hook are handled here and not passed up, so a failing
        /// hook does not undo bookings that were already sent.
        /// </summary>
        private void OnBookingCreated ()
        {
            try
            {
                Customization_Event(
                    Screen.Id,
                    QUERY_ON_BOOKING_CREATED,
                    this.Screen);
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }
        /// <summary>
        /// Handles the answer to the setup question. Button 1 queues an automatic start of the same
        /// job, and any other button only finishes the stop.
        /// </summary>
        public void OnStartJobPart(int button)
        {
            try
            {
                if (button == 1)
                {
                    // The stop booking added by OnDonePressed is the last entry in the created
                    // list, and the new start copies its order, operation and work-centre fields
                    // from it.
                    PDCBooking stopJobPDCBooking = AL.CreatedPDCBookings[AL.CreatedPDCBookings.Count - 1];

                    PDCBooking startJobPDCBooking = new PDCBooking();

                    DateTime serverTime = AL.ServerTime;

                    startJobPDCBooking.Date = serverTime.Date;
                    // The time of day is the server time minus its date, so 14:30 becomes a Time
                    // of 14:30:00 on the server's date.
                    startJobPDCBooking.Time = serverTime - serverTime.Date;
                    startJobPDCBooking.EmployeeID = AL.Employee.EmpNumber;
                    startJobPDCBooking.IsNew = true;
                    // The automatic booking uses the StartIdle code, not the setup code of the
                    // booking it follows.
                    startJobPDCBooking.PDCBookingCode = PDCPostingCodes.StartIdle;

                    startJobPDCBooking.OperationCode = stopJobPDCBooking.OperationCode;
                    startJobPDCBooking.ProductCode = stopJobPDCBooking.ProductCode;
                    startJobPDCBooking.ProductionOrderDocEntry = stopJobPDCBooking.ProductionOrderDocEntry;
                    startJobPDCBooking.ProductionOrderDocNum = stopJobPDCBooking.ProductionOrderDocNum;
                    startJobPDCBooking.WorkCenterCode = stopJobPDCBooking.WorkCenterCode;
                    startJobPDCBooking.ProductionOrderOperationID = stopJobPDCBooking.ProductionOrderOperationID;
                    startJobPDCBooking.ScannedOperationID = stopJobPDCBooking.ScannedOperationID;

                    startJobPDCBooking.OperationName = stopJobPDCBooking.OperationName;
                    startJobPDCBooking.ProductName = stopJobPDCBooking.ProductName;


                    AL.CreatedPDCBookings.Add(startJobPDCBooking);
                    // The booking is also recorded in AutoStartJobBookings, so OnFinishStopJob can
                    // tell it apart from user bookings if sending fails.
                    AL.AutoStartJobBookings.Add(startJobPDCBooking);
                }

                OnFinishStopJob();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }
        /// <summary>
        /// Completes a Stop (or setup answer): takes the head operation off the lists, then either
        /// sends everything queued or returns to the running jobs screen for the next operation.
        /// </summary>
        void OnFinishStopJob()
        {
            // The head operation is captured before the try, so the catch block can restore it
            // after the lists have changed.
            Operation selectedOperation = AL.RunningJobsSelectedOperations != null && AL.RunningJobsSelectedOperations.Count > 0 ? AL.RunningJobsSelectedOperations[0] : null;
            try
            {
                // A completion report leaves both operation lists as they are.
                if (!AL.CurrentBookingIsReportCompletion && selectedOperation != null)
                {
                    // Only non-partial stops take the operation off the running list; the selected
                    // list always loses its head.
                    if (AL.CurrentPDCBookingBookingMode != BookingMode.Partial)
                        AL.RunningJobsOperations.Remove(selectedOperation);
                    AL.RunningJobsSelectedOperations.RemoveAt(0);
                }
                // A completion report sends at once; otherwise sending waits until no selected
                // operations are left.
                if (AL.CurrentBookingIsReportCompletion || AL.RunningJobsSelectedOperations.Count == 0)
                {
                    int createdBookingsCount = AL.CreatedPDCBookings.Count;
                    AL.ProcessCreatedBookings();
                    OnBookingCreated();
                    ShowInformationMessage("PDCBookingHasBeenCreated", createdBookingsCount);
                    // In simple job mode the flow returns to the start job screen instead of the
                    // caller screen.
                    if (AL.IsSimpleJobMode)
                        UI.GoBackToScreen(AL.StartJobScreen);
                    else
                        UI.GoBackToScreen(CallerScreen);
                }
                else
                {
                    OnInnerStopJob();
                }
            }
            catch (Exception exc)
            {
                if (selectedOperation != null)
                {
                    // The Contains checks keep the restore from adding an operation twice when the
                    // failure came before it was removed.
                    if (!AL.RunningJobsOperations.Contains(selectedOperation))
                        AL.RunningJobsOperations.Add(selectedOperation);
                    if (!AL.RunningJobsSelectedOperations.Contains(selectedOperation))
                        AL.RunningJobsSelectedOperations.Add(selectedOperation);
                }

                // Undo the Add done by OnDonePressed, and the automatic start that OnStartJobPart
                // added last for it, so a retry does not send either booking twice.
                PDCBooking lastBooking = AL.CreatedPDCBookings.Count > 0 ? AL.CreatedPDCBookings[AL.CreatedPDCBookings.Count - 1] : null;
                if (AL.AutoStartJobBookings != null && AL.AutoStartJobBookings.Remove(lastBooking))
                    AL.CreatedPDCBookings.Remove(lastBooking);
                AL.CreatedPDCBookings.Remove(AL.CurrentPDCBooking);
                UI.HandleException(exc);
            }
        }
        /// <summary>
        /// Sends the current booking to ApproveOrRejectPDCbooking with its approval flags as they
        /// stand, and disposes the service afterwards. Modify, Approve and Reject all pass through
        /// here.
        /// </summary>
        private void ModifyPDCBooking()
        {
            using (PDCService context = new PDCService())
            {
                context.Instance.ApproveOrRejectPDCbooking(
                    this.BLRequestCtx,
                    AL.CurrentPDCBooking);
            }
        }
        private void CreateStartPDCBooking()
        {
            using (PDCService context = new PDCService())
            {
                // Sends the whole created list in one call and stores the returned value as the
                // booking code, with each comma replaced by "##".
                AL.CurrentPDCBooking.Code = context.Instance.CreatePDCBookings(
                    BLRequestCtx,
                    AL.CreatedPDCBookings).Value.Replace(",", "##");
                // Reloads the running operations from the service after the start, so the list
                // contains the new job.
                AL.RunningJobsOperations = context.Instance.GetActivePendingOperations(
                    this.BLRequestCtx,
                    AL.Employee.EmpNumber);
                // Creates the running jobs screen if none exists yet, so there is a screen to go
                // back to.
                if (AL.RunningJobsScreen == null)
                    UI.NewRunningJobsScreen();
            }
        }
        public void OnRejectPressed()
        {
            try
            {
                // Marks the booking as rejected before sending it. OnApprovePressed sets
                // ApprovalAccepted in the same way, and ModifyPDCBooking does the sending for
                // both.
                AL.CurrentPDCBooking.ApprovalRejected = true;
                ModifyPDCBooking();
                UI.GoBackToScreen(CallerScreen);
                ShowInformationMessage("PDCBookingHasBeenRejected");
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }
        public void OnApprovePressed()
        {
            try
            {
                AL.CurrentPDCBooking.ApprovalAccepted = true;
                ModifyPDCBooking();
                UI.GoBackToScreen(CallerScreen);
                ShowInformationMessage("PDCBookingHasBeenApproved");
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        /// <summary>
        /// Falls back to zero if the current booking cannot be read, so the summary can still be
        /// shown.
        /// </summary>
        decimal CompletedQuantity
        {
            get
            {
                try
                {
                    return AL.CurrentPDCBooking.CompletedQuantity;
                }
                catch
                {
                    return decimal.Zero;
                }
            }
        }
        decimal RejectedQuantity
        {
            get
            {
                try
                {
                    return AL.CurrentPDCBooking.RejectedQuantity;
                }
                catch
                {
                    return decimal.Zero;
                }
            }
        }
        /// <summary>
        /// Adds up the serial numbers of materials marked as serial. For example, two serial
        /// materials holding 3 and 2 numbers give 5. Materials without a number list are skipped,
        /// and an error gives 0.
        /// </summary>
        int SerialNumbersCount
        {
            get
            {
                try
                {
                    int cntSerialNumbers = 0;
                    foreach (PDCMaterial material in AL.CurrentPDCBooking.Materials)
                    {
                        if (material.SerialBatchNumbers != null && material.IsSerial)
                            cntSerialNumbers += material.SerialBatchNumbers.Count;
                    }
                    return cntSerialNumbers;
                }
                catch
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Counts only materials with a positive quantity, so a list with quantities 2, 0 and 1
        /// gives 2.
        /// </summary>
        int MaterialsCount
        {
            get
            {
                try
                {
                    int cntMaterials = 0;
                    foreach (PDCMaterial material in AL.CurrentPDCBooking.Materials)
                    {
                        if (material.Quantity > Decimal.Zero)
                            cntMaterials++;
                    }
                    return cntMaterials;
                }
                catch
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Counts a by-product when its completed and rejected quantities add up to more than zero,
        /// so 0 completed and 2 rejected still counts.
        /// </summary>
        int ByProductsCount
        {
            get
            {
                try
                {
                    int cntByProducts = 0;
                    foreach (PDCProduct byProduct in AL.CurrentPDCBooking.ByProducts)
                    {
                        if (byProduct.CompletedQuantity + byProduct.RejectedQuantity > Decimal.Zero)
                            cntByProducts++;
                    }
                    return cntByProducts;
                }
                catch
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Works like SerialNumbersCount but for batch materials; a material flagged as both serial
        /// and batch counts in both totals.
        /// </summary>
        int BatchNumbersCount
        {
            get
            {
                try
                {
                    int cntBatchNumbers = 0;

                    foreach (PDCMaterial material in AL.CurrentPDCBooking.Materials)
                    {
                        if (material.SerialBatchNumbers != null && material.IsBatch)
                            cntBatchNumbers += material.SerialBatchNumbers.Count;
                    }
                    return cntBatchNumbers;
                }
                catch
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// Sets the shared AL.RunningJobsForceStopScreen flag before going back to the running jobs
        /// screen, where the next selected operation is handled.
        /// </summary>
        void OnInnerStopJob()
        {
            try
            {
                AL.RunningJobsForceStopScreen = true;
                UI.GoBackToScreen(AL.RunningJobsScreen);
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }
    }
}
