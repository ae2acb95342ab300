/*
 * Runs the screen that books partial, stop, modify and view postings for a production operation.
 * OnLoad resolves the operation to show, fills the screen according to the booking mode, and sets
 * the posting code that later bookings use. OnDoneClick checks the entered values and stores them
 * in fields. It then runs a job-quantities user query through PDCService and either books at once
 * or opens an OK/Cancel warning. The warning's message box id later sends
 * OnOKansweredForWarningResultedUserQuery to the matching booking path. State is shared through
 * AL: current booking, posting code, selected bin location and book-and-stay flag.
 * CalculateJobStartDate back-dates start times in simple job mode.
 */
namespace PeltaLio.Events
{
    using BXPPSMobilePDCData;
    using PeltaLio.Screens;
    using PeltaLio.EventInterfaces;
    using AppLogicBaseCustomization;
    using System.Linq;
    using AppLogicBaseInterfaces;
    using BXPPSMobilePDCServices;
    using System;
    using System.Collections.Generic;

    public class StopJobEvents : EventsBase, IStopJobEvents
    {
        /// <summary>
        /// Message box id for a warning raised on the Modify/View path;
        /// OnOKansweredForWarningResultedUserQuery compares against it to run
        /// _OnDoneClick_ModifyView after the user confirms.
        /// </summary>
        public const string MSGBXID_JobQuantities_ModifyView = "JQ_MW";
        /// <summary>
        /// Message box id for a warning raised on the new-booking path; a confirmed warning with
        /// this id runs _OnDoneClick_New.
        /// </summary>
        public const string MSGBXID_JobQuantities_New = "JQ_New";
        /// <summary>
        /// Quantity captured in OnDoneClick so the booking can still use it when it is deferred
        /// until a warning is confirmed.
        /// </summary>
        private decimal myStopJobScreenQuantity;
        private decimal myStopJobScreenRejectedQuantity;
        private string myStopJobScreenComment;
        /// <summary>
        /// Operation fetched by ID and cached on first read. Both CurrentOperation branches share
        /// it, so whichever branch fills it first wins, and later reads never refetch it even if
        /// the booking's scanned operation changes.
        /// </summary>
        private Operation myDummyOperation;
        /// <summary>
        /// Set from the isBookAndStay argument in OnDoneClick; while true, OnUnload leaves
        /// AL.StopJobScreen registered.
        /// </summary>
        private bool myIsPartialBookAndStay;
        /// <summary>
        /// Completion flag updated by OnCompletedChanged and OnDoneClick and passed to
        /// CreateNewPDCBooking.
        /// </summary>
        private bool myIsJobCompleted;

        /// <summary>
        /// Narrows the base screen to IStopJobScreen with a cast, so the stop-job specific setters
        /// can be called.
        /// </summary>
        protected new IStopJobScreen Screen
        {
            get
            {
                return (IStopJobScreen)base.Screen;
            }
        }

        /// <summary>
        /// Resolves the operation in order: for a report completion, the operation fetched by its
        /// scanned ID and stamped with that booking's date, time and codes; otherwise the first
        /// selected running job; otherwise the current booking's scanned operation; otherwise null.
        /// Every read that reaches a branch also updates AL.IsPMXManagedWarehouse, except repeat
        /// reads of a cached report-completion operation.
        /// </summary>
        [CustomExposedProperty("StopJobOperation")]
        private Operation CurrentOperation
        {
            get
            {
                if (this.AL.CurrentBookingIsReportCompletion)
                {
                    if (this.myDummyOperation == null)
                    {
                        using (var service = new PDCService())
                        {
                            this.myDummyOperation = service.Instance.GetOperationByID(this.BLRequestCtx, this.AL.ReportCompletionBooking.ScannedOperationID);
                            // Stamping the last-booking fields lets OnLoad and ReloadWorkTime
                            // compute elapsed minutes and pick the Setup caption from the
                            // report-completion booking.
                            this.myDummyOperation.LastPDCBookingDate = this.AL.ReportCompletionBooking.Date;
                            this.myDummyOperation.LastPDCBookingCode = this.AL.ReportCompletionBooking.PDCBookingCode;
                            this.myDummyOperation.LastPDCBookingID = this.AL.ReportCompletionBooking.Code;
                            this.myDummyOperation.LastPDCBookingTime = this.AL.ReportCompletionBooking.Time;

                            this.AL.IsPMXManagedWarehouse = this.myDummyOperation.IsPMXManagedWarehouse;
                        }
                    }

                    return this.myDummyOperation;
                }
                else
                {
                    // A non-empty list of selected running jobs takes precedence over the current
                    // booking; only its first entry is used.
                    if (this.AL.RunningJobsSelectedOperations != null && this.AL.RunningJobsSelectedOperations.Count > 0)
                    {
                        this.AL.IsPMXManagedWarehouse = this.AL.RunningJobsSelectedOperations[0].IsPMXManagedWarehouse;
                        return this.AL.RunningJobsSelectedOperations[0];
                    }

                    if (this.AL.CurrentPDCBooking != null)
                    {
                        this.AL.IsPMXManagedWarehouse = this.AL.CurrentPDCBooking.IsPmxManagedWarehouse;

                        if (this.myDummyOperation == null)
                        {
                            using (var service = new PDCService())
                            {
                                this.myDummyOperation = service.Instance.GetOperationByID(this.BLRequestCtx, this.AL.CurrentPDCBooking.ScannedOperationID);
                            }
                        }

                        return this.myDummyOperation;
                    }

                    return null;
                }
            }
        }

        public StopJobEvents(IStopJobScreen screen)
            : base(screen)
        {
            // Registers the screen in AL; OnUnload clears it again unless book-and-stay is active.
            this.AL.StopJobScreen = screen;
        }

        #region Overrides

        public override void OnLoad()
        {
            try
            {
                this.Screen.SetCommentsVisible(this.AL.ExtendedTerminalConfiguration.CommentVisible);
                base.OnLoad();

                // Screen state comes from AL before the mode-specific setup below runs.
                this.Screen.ScreenState = this.AL.GetScreenStateForCurrentPDCbooking();

                this.Screen.SetControlsPropertiesInSimpleJobMode(this.AL.IsSimpleJobMode);
                
                // Reading CurrentOperation here sets IsPMXManagedWarehouse, which
                // SetBinLocationEditable below uses; a null CurrentOperation throws here
                // and ends up in the exception handler.
                this.Screen.SetIsCompletedEditable(
                    !this.CurrentOperation.LastPDCBookingCode.ToString().Contains("Setup")
                    && (
                    this.AL.CurrentPDCBookingBookingMode == BookingMode.Modify
                    || this.AL.CurrentPDCBookingBookingMode == BookingMode.Stop)
                    && this.AL.ExtendedTerminalConfiguration.IsCompletedEditable);
                // Bin location is selectable from a list only when the terminal allows it and the
                // warehouse is not PMX-managed; the flag was refreshed by the CurrentOperation
                // read just above.
                this.Screen.SetBinLocationEditable(this.AL.ExtendedTerminalConfiguration.BinLocationSelectFromList
                    && !this.AL.IsPMXManagedWarehouse);
                // Default values for Completed and bin location; the Modify and View cases below
                // overwrite both with the booking's own values.
                this.Screen.SetCompletedValue(this.GetJobCompletedDefaultValue());
                this.Screen.SetBinLocationValue(this.GetBinLocation());                                                                                                                                                     
                
                if (this.AL.IsSimpleJobMode)
                {
                    this.Screen.SetDurationEditable(this.AL.ExtendedTerminalConfiguration.ManualJobDuration);
                    // The setup checkbox is editable only when the operation has a setup time.
                    this.Screen.SetSetupEditable(this.CurrentOperation != null && this.CurrentOperation.SetupTimeInSeconds > 0);
                    // Pre-checks setup when a StartSetup booking was already created in this
                    // session.
                    this.Screen.SetSetupValue(this.AL.CreatedPDCBookings != null ? this.AL.CreatedPDCBookings.Count(w => w.PDCBookingCode == PDCPostingCodes.StartSetup) > 0 : false);
                }

                this.Screen.SetRejectedQuantityEditable(this.AL.ExtendedTerminalConfiguration.RejectedQuantity);

                // Guarantees a booking object; Partial and Stop replace it anyway, but Modify and
                // View read from it directly.
                if (this.AL.CurrentPDCBooking == null)
                    this.AL.CurrentPDCBooking = new PDCBooking();

                switch (this.AL.CurrentPDCBookingBookingMode)
                {
                    case BookingMode.Partial:
                        this.AL.CurrentPDCBooking = new PDCBooking();

                        // Caption and posting code are chosen by substring on the last booking
                        // code. A code containing "Travel" (and not "Setup") matches neither
                        // branch, so caption and posting code keep their previous values.
                        if (this.CurrentOperation.LastPDCBookingCode.ToString().Contains("Setup"))
                        {
                            this.Screen.SetCaption("PartialSetup");
                            this.AL.CurrentPDCBookingPostingCode = PDCPostingCodes.PartialSetup;
                        }
                        else if (!this.CurrentOperation.LastPDCBookingCode.ToString().Contains("Travel"))
                        {
                            this.Screen.SetCaption("PartialJob");
                            this.AL.CurrentPDCBookingPostingCode = PDCPostingCodes.PartialBooking;
                        }

                        this.Screen.SetProductionOrderText(this.CurrentOperation.ProductionOrderDocNum, this.CurrentOperation.MainProductCode, this.CurrentOperation.MainProductName);
                        this.Screen.SetOperationText(this.CurrentOperation.ScannedOperationID, this.CurrentOperation.OperationCode, this.CurrentOperation.OperationName);
                        // Elapsed minutes from the last booking's start to server time, e.g.
                        // started 08:00, server 09:30 gives 90. Convert.ToInt32 rounds to nearest
                        // with ties to even, so 90.5 becomes 90.
                        this.Screen.SetTotalMinutesValue(Convert.ToInt32((this.AL.ServerTime - (this.CurrentOperation.LastPDCBookingDate + this.CurrentOperation.LastPDCBookingTime)).TotalMinutes));
                        this.Screen.SetStartDatetimeText(this.CurrentOperation.LastPDCBookingDate, this.CurrentOperation.LastPDCBookingTime);
                        if (!this.AL.Configuration.IsPartialBookAndStayEnabled)
                            this.Screen.HideBookAndStay();
                        // Partial shows the fresh booking's quantities, while Stop below starts
                        // from zero.
                        this.Screen.SetValues(this.AL.CurrentPDCBooking.CompletedQuantity, this.AL.CurrentPDCBooking.RejectedQuantity);
                        break;
                    case BookingMode.Stop:
                        this.AL.CurrentPDCBooking = new PDCBooking();

                        if (this.CurrentOperation.LastPDCBookingCode.ToString().Contains("Setup"))
                        {
                            this.Screen.SetCaption("CompleteSetup");
                            this.AL.CurrentPDCBookingPostingCode = PDCPostingCodes.CompleteSetup;
                        }
                        else if (!this.CurrentOperation.LastPDCBookingCode.ToString().Contains("Travel"))
                        {
                            this.Screen.SetCaption("CompleteJob");

                            this.AL.CurrentPDCBookingPostingCode = PDCPostingCodes.CompleteBooking;
                        }
                        
                        this.Screen.SetProductionOrderText(this.CurrentOperation.ProductionOrderDocNum, this.CurrentOperation.MainProductCode, this.CurrentOperation.MainProductName);
                        this.Screen.SetOperationText(this.CurrentOperation.ScannedOperationID, this.CurrentOperation.OperationCode, this.CurrentOperation.OperationName);
                        // In simple job mode the minutes are left for CalculateJobStartDate to
                        // fill.
                        if (!this.AL.IsSimpleJobMode)
                            this.Screen.SetTotalMinutesValue(Convert.ToInt32((this.AL.ServerTime - (this.CurrentOperation.LastPDCBookingDate + this.CurrentOperation.LastPDCBookingTime)).TotalMinutes));
                        this.Screen.SetStartDatetimeText(this.CurrentOperation.LastPDCBookingDate, this.CurrentOperation.LastPDCBookingTime);

                        // Book-and-stay is never offered when stopping a job.
                        this.Screen.HideBookAndStay();

                        this.Screen.SetValues(0, 0);
                        break;
                    case BookingMode.Modify:
                        this.Screen.SetProductionOrderText(this.AL.CurrentPDCBooking.ProductionOrderDocNum, this.AL.CurrentPDCBooking.ProductCode, this.AL.CurrentPDCBooking.ProductName);
                        this.Screen.SetOperationText(this.AL.CurrentPDCBooking.ScannedOperationID, this.AL.CurrentPDCBooking.OperationCode, this.AL.CurrentPDCBooking.OperationName);
                        // MachineDuration is treated as seconds, e.g. 5400 shows 90 minutes.
                        this.Screen.SetTotalMinutesValue(Convert.ToInt32(this.AL.CurrentPDCBooking.MachineDuration / 60));
                        this.Screen.SetStartDatetimeText(this.AL.CurrentPDCBooking.Date, this.AL.CurrentPDCBooking.Time);
                        this.Screen.SetValues(this.AL.CurrentPDCBooking.CompletedQuantity, this.AL.CurrentPDCBooking.RejectedQuantity);
                        this.Screen.SetCompletedValue(this.AL.CurrentPDCBooking.IsJobCompleted);
                        this.Screen.SetBinLocationValue(this.AL.GetBinLocationByCode(this.AL.CurrentPDCBooking.BinLocationName));
                        // Modify and View keep the booking's own posting code instead of deriving
                        // one from the operation.
                        this.AL.CurrentPDCBookingPostingCode = this.AL.CurrentPDCBooking.PDCBookingCode;
                        this.Screen.HideBookAndStay();
                        this.Screen.SetCaption("Modify");

                        break;
                    case BookingMode.View:
                        this.Screen.SetProductionOrderText(this.AL.CurrentPDCBooking.ProductionOrderDocNum, this.AL.CurrentPDCBooking.ProductCode, this.AL.CurrentPDCBooking.ProductName);
                        this.Screen.SetOperationText(this.AL.CurrentPDCBooking.ScannedOperationID, this.AL.CurrentPDCBooking.OperationCode, this.AL.CurrentPDCBooking.OperationName);
                        this.Screen.SetTotalMinutesValue(Convert.ToInt32(this.AL.CurrentPDCBooking.MachineDuration / 60));
                        this.Screen.SetStartDatetimeText(this.AL.CurrentPDCBooking.Date, this.AL.CurrentPDCBooking.Time);
                        this.Screen.SetValues(this.AL.CurrentPDCBooking.CompletedQuantity, this.AL.CurrentPDCBooking.RejectedQuantity);
                        this.Screen.SetCompletedValue(this.AL.CurrentPDCBooking.IsJobCompleted);
                        this.Screen.SetBinLocationValue(this.AL.GetBinLocationByCode(this.AL.CurrentPDCBooking.BinLocationName));
                        this.AL.CurrentPDCBookingPostingCode = this.AL.CurrentPDCBooking.PDCBookingCode;
                        this.Screen.SetCaption("View");
                        this.Screen.HideBookAndStay();
                        // View disables the controls, but OnDoneClick still treats View like
                        // Modify if Done is triggered.
                        this.Screen.DisableControlsInViewMode();
                        break;
                }

                // Runs after the switch so it sees the booking the chosen case left in AL.
                this.SetInformationTextBoxes();
            }
            catch (Exception ex)
            {
                this.UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Prefers the operation's unit of measure and last comment. Only when no operation
        /// resolves does it fall back to the current booking, and the unit of measure is skipped if
        /// the booking has no main product.
        /// </summary>
        private void SetInformationTextBoxes()
        {
            if (this.CurrentOperation != null)
            {
                this.Screen.SetUoMText(this.CurrentOperation.MainProductUoM);
                this.Screen.SetCommentsText(this.CurrentOperation.LastPDCBookingComment);
            }
            else if (this.AL.CurrentPDCBooking != null)
            {
                if (this.AL.CurrentPDCBooking.MainProduct != null)
                    this.Screen.SetUoMText(this.AL.CurrentPDCBooking.MainProduct.InventoryUoM);
                this.Screen.SetCommentsText(this.AL.CurrentPDCBooking.Comment);
            }
        }

        /// <summary>
        /// Returns the inverse of the user query result: a true Result means Completed starts
        /// unchecked.
        /// </summary>
        private bool GetJobCompletedDefaultValue()
        {
            Response response = null;

            using (var service = new PDCService())
            {
                response = service.Instance.ExecuteJobCompletionDefaultValueUserQuery(this.BLRequestCtx, this.AL.Employee.EmpNumber, this.UI.GetTerminalID());
            }

            return !response.Result;
        }

        /// <summary>
        /// Bin location comes from the terminal configuration first. Otherwise it comes from the
        /// work center, using the selected work center code if set, else the terminal's work
        /// center. The validate call already looks the code up and stores it in
        /// AL.SelectedBinLocation, and the return value looks it up again.
        /// </summary>
        private BinLocation GetBinLocation()
        {
            string binLocationCode;

            if (!string.IsNullOrEmpty(this.AL.ExtendedTerminalConfiguration.BinLocationName))
            {
                binLocationCode = this.AL.ExtendedTerminalConfiguration.BinLocationName;
            }
            else
            {
                using (var service = new PDCService())
                {
                    WorkCenter wc = service.Instance.GetWorkCenterByWorkCenterCode(this.BLRequestCtx,
                        string.IsNullOrEmpty(AL.SelectedWorkCenterCode) ? this.AL.ExtendedTerminalConfiguration.WorkCenter : this.AL.SelectedWorkCenterCode);
                    // A missing work center yields a null code, which validation rejects, so the
                    // method returns null.
                    binLocationCode = wc == null ? null : wc.BinLocationName;
                }
            }

            return this.OnBinLocationValidate(binLocationCode) ? GetBinLocationByCode(binLocationCode) : null;
        }

        /// <summary>
        /// OnUnload keeps the screen registered in AL during book-and-stay.
        /// </summary>
        public override void OnUnload()
        {
            try
            {
                base.OnUnload();
                if (!this.myIsPartialBookAndStay)
                    this.AL.StopJobScreen = null;
            }
            catch (Exception ex)
            {
                this.UI.HandleException(ex);
            }
        }
        #endregion

        #region Interface

        /// <summary>
        /// After a book-and-stay posting the screen is reactivated; this refreshes elapsed time and
        /// quantities from the updated operation.
        /// </summary>
        public void OnActivate()
        {
            try
            {
                if (this.AL.IsPartialBookAndStay)
                    this.ReloadWorkTime();
            }
            catch (Exception ex)
            {
                this.UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Partial and Stop ask for confirmation because leaving discards the entry; Modify and
        /// View close directly.
        /// </summary>
        public void OnCancelPressed()
        {
            try
            {
                if (this.AL.CurrentPDCBookingBookingMode == BookingMode.Partial || this.AL.CurrentPDCBookingBookingMode == BookingMode.Stop)
                {
                    this.UI.NewMessageBoxScreen(this.Screen, MessageType.Warning, this.UI.TranslateText("ThisWillCancelAllOfYourWork"), "Yes", "No", null, null);
                }
                else
                    this.Screen.CloseScreen();
            }
            catch (Exception ex)
            {
                this.UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Checks run in order quantity, rejected quantity, duration, and the first negative value
        /// stops with an error before any state changes.
        /// </summary>
        public void OnDoneClick(
            decimal quantity,
            decimal rejectedQuantity,
            bool isBookAndStay,
            decimal duration,
            string binLocation,
            string comment,
            bool isJobCompleted)
        {
            try
            {
                if (quantity < 0)
                {
                    this.ShowErrorMessage("QuantityMustBeNonNegative");
                    return;
                }

                if (rejectedQuantity < 0)
                {
                    this.ShowErrorMessage("RejectedQuantityMustBeNonNegative");
                    return;
                }

                if (duration < 0)
                {
                    this.ShowErrorMessage("JobMinutesMustBeNonNegative");
                    return;
                }

                // Reads AL.IsPartialBookAndStay before the next line overwrites it, so the posting
                // time is stamped based on the previous Done's choice or simple mode.
                if (this.AL.IsPartialBookAndStay || this.AL.IsSimpleJobMode)
                    this.AL.RunningJobsPostingDateTime = this.AL.ServerTime;

                // Values are kept in fields because the booking itself may run later from
                // OnOKansweredForWarningResultedUserQuery.
                this.AL.IsPartialBookAndStay = this.myIsPartialBookAndStay = isBookAndStay;
                this.myStopJobScreenQuantity = quantity;
                this.myStopJobScreenRejectedQuantity = rejectedQuantity;
                this.myStopJobScreenComment = comment;
                // In Partial and Stop this is the fresh booking from OnLoad, which
                // _OnDoneClick_New replaces; the flag reaches the new booking through
                // myIsJobCompleted.
                this.AL.CurrentPDCBooking.IsJobCompleted = this.myIsJobCompleted = isJobCompleted;

                // An unknown code shows an error and stores null here, but Done continues.
                this.AL.SelectedBinLocation = this.GetBinLocationByCode(binLocation);
                this.AL.SelectedOperation = this.CurrentOperation;

                // Modify and View query with the existing booking's operation ID, posting code and
                // work center; new bookings use the operation and the posting code set in OnLoad.
                if (this.AL.CurrentPDCBookingBookingMode == BookingMode.Modify || this.AL.CurrentPDCBookingBookingMode == BookingMode.View)
                {
                    // Custom field values are captured before the query, so they are saved on the
                    // booking even if the user later cancels the warning.
                    this.SaveBookingCustomFieldValues();
                    Response response = null;

                    using (var service = new PDCService())
                    {
                        response = service.Instance.JobQuantitiesUserQuery(this.BLRequestCtx,
                            1,
                            this.AL.Employee.EmpNumber,
                            this.AL.CurrentPDCBooking.ProductionOrderOperationID,
                            quantity,
                            rejectedQuantity,
                            this.AL.CurrentPDCBooking.PDCBookingCode,
                            0,
                            this.AL.CurrentPDCBooking.WorkCenterCode,
                            this.UI.GetTerminalID());
                    }

                    // True books at once; a warning opens an OK/Cancel box tagged with the path's
                    // id; otherwise the error is shown and nothing is booked.
                    if (response.Result)
                        this._OnDoneClick_ModifyView();
                    else
                        if (!string.IsNullOrEmpty(response.Warning))
                    {
                        this.UI.NewMessageBoxScreen(this.Screen, MessageType.Warning, response.Warning, "OK", "Cancel", null, MSGBXID_JobQuantities_ModifyView);
                    }
                    else
                    {
                        this.UI.ShowErrorMessage(response.Error);
                    }
                }
                else
                {
                    Response response = null;

                    using (var service = new PDCService())
                    {
                        response = service.Instance.JobQuantitiesUserQuery(this.BLRequestCtx,
                            1,
                            this.AL.Employee.EmpNumber,
                            this.CurrentOperation.Code,
                            quantity,
                            rejectedQuantity,
                            this.AL.CurrentPDCBookingPostingCode,
                            0,
                            this.CurrentOperation.LastPDCBookingWorkCenter,
                            this.UI.GetTerminalID());
                    }

                    if (response.Result)
                        this._OnDoneClick_New();
                    else
                        if (!string.IsNullOrEmpty(response.Warning))
                    {
                        this.UI.NewMessageBoxScreen(this.Screen, MessageType.Warning, response.Warning, "OK", "Cancel", null, MSGBXID_JobQuantities_New);
                    }
                    else
                    {
                        this.UI.ShowErrorMessage(response.Error);
                    }
                }

                // Refreshes the screen for another round when book-and-stay leaves open quantity.
                // This also runs when booking was deferred behind a warning.
                if (isBookAndStay && this.CurrentOperation != null && this.CurrentOperation.OpenQuantity != 0)
                    ReloadWorkTime();
            }
            catch (Exception ex)
            {
                this.UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Requires a resolved CurrentOperation and a current booking; it reads both without null
        /// checks.
        /// </summary>
        private void ReloadWorkTime()
        {
            this.Screen.SetTotalMinutesValue(Convert.ToInt32((this.AL.ServerTime - (this.CurrentOperation.LastPDCBookingDate + this.CurrentOperation.LastPDCBookingTime)).TotalMinutes));
            this.Screen.SetStartDatetimeText(this.CurrentOperation.LastPDCBookingDate, this.CurrentOperation.LastPDCBookingTime);
            this.Screen.SetValues(this.AL.CurrentPDCBooking.CompletedQuantity, this.AL.CurrentPDCBooking.RejectedQuantity);
        }

        /// <summary>
        /// Rescales materials and by-products to good plus rejected quantity. For example, 10 good
        /// and 2 rejected give 12, so a material with base 2 plans 24, and a by-product with base
        /// -0.5 plans 6 because the absolute value is taken.
        /// </summary>
        private void _OnDoneClick_ModifyView()
        {
            decimal totalQuantity = this.myStopJobScreenQuantity + this.myStopJobScreenRejectedQuantity;

            this.AL.CurrentPDCBooking.CompletedQuantity = this.myStopJobScreenQuantity;
            this.AL.CurrentPDCBooking.RejectedQuantity = this.myStopJobScreenRejectedQuantity;

            foreach (var material in this.AL.CurrentPDCBooking.Materials)
            {
                material.PlannedQuantity = material.QuantityBase * totalQuantity;
            }

            foreach (var byProduct in this.AL.CurrentPDCBooking.ByProducts)
            {
                byProduct.PlannedQuantity = Math.Abs(byProduct.QuantityBase * totalQuantity);
            }

            this.AL.PerformPDCBookingForCurrentProduct();
        }

        /// <summary>
        /// In simple mode without setup, setup bookings created earlier are dropped so they are not
        /// posted.
        /// </summary>
        private void _OnDoneClick_New()
        {
            if (this.AL.IsSimpleJobMode && !this.AL.IsSimpleJobSetupIncluded)
                this.AL.CreatedPDCBookings.RemoveAll(w => w.PDCBookingCode == PDCPostingCodes.StartSetup || w.PDCBookingCode == PDCPostingCodes.CompleteSetup);

            // A report completion uses its own booking's work center; otherwise the operation's
            // last booking work center is used.
            this.AL.CurrentPDCBooking = this.AL.CreateNewPDCBooking(
                this.CurrentOperation,
                this.AL.CurrentBookingIsReportCompletion ? this.AL.ReportCompletionBooking.WorkCenterCode : this.CurrentOperation.LastPDCBookingWorkCenter,
                this.myStopJobScreenQuantity,
                this.myStopJobScreenRejectedQuantity,
                this.myStopJobScreenComment,
                this.myIsJobCompleted);

            this.AL.PerformPDCBookingForCurrentProduct();
        }

        public void OnCancelAnswered(int button)
        {
            try
            {
                if (button == 1)
                    this.Screen.CloseScreen();
            }
            catch (Exception ex)
            {
                this.UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Any other id does nothing, so a cancelled warning or an unrelated box books nothing.
        /// </summary>
        public void OnOKansweredForWarningResultedUserQuery(string messageBoxId)
        {
            try
            {
                try
                {
                    if (messageBoxId == MSGBXID_JobQuantities_ModifyView) this._OnDoneClick_ModifyView();
                    if (messageBoxId == MSGBXID_JobQuantities_New) this._OnDoneClick_New();
                }
                catch (System.Exception exception)
                {
                    this.UI.HandleException(exception);
                }
            }
            catch (Exception ex)
            {
                this.UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Replaces the booking's user fields on every call, even when the screen returns no
        /// values. Only keys starting with "U_" are copied. Names and Values are appended in step,
        /// so index i of one matches index i of the other.
        /// </summary>
        private void SaveBookingCustomFieldValues()
        {
            this.AL.CurrentPDCBooking.UserFields = new UserFieldValues();

            Dictionary<string, object> customFieldValues = this.Screen.Customization_GetFieldValues();

            if (customFieldValues == null)
                return;

            foreach (string key in customFieldValues.Keys)
            {
                if (key.StartsWith("U_"))
                {
                    this.AL.CurrentPDCBooking.UserFields.Names.Add(key);
                    this.AL.CurrentPDCBooking.UserFields.Values.Add(customFieldValues[key]);
                }
            }
        }

        #endregion

        /// <summary>
        /// In simple mode, back-dates the start from server time. Example: quantity 10, job time 30
        /// s and setup 120 s with setup included gives 420 s, so the start is now minus 7 minutes
        /// and the job proper starts 120 s later. A positive duration overrides the quantity-based
        /// time. With both zero the start is now.
        /// </summary>
        public void CalculateJobStartDate(bool addSetupTime, decimal durationInSeconds, decimal quantity)
        {
            if (!this.AL.IsSimpleJobMode || this.CurrentOperation == null)
                return;

            this.AL.IsSimpleJobSetupIncluded = addSetupTime;

            // Without setup the added time is 0.1 seconds, e.g. quantity 10 at 30 s gives 300.1 s
            // in total.
            decimal setuptime = addSetupTime ? this.CurrentOperation.SetupTimeInSeconds : 0.1M;
            decimal jobTime = this.CurrentOperation.JobTimeInSeconds;

            DateTime newStartDate = this.AL.ServerTime;
            double totalSeconds = 0;

            if (durationInSeconds > 0)
            {
                totalSeconds = Convert.ToDouble(durationInSeconds);
            }
            else if (quantity > 0)
            {
                totalSeconds = Convert.ToDouble(quantity) * Convert.ToDouble(jobTime) + Convert.ToDouble(setuptime);
            }

            newStartDate = newStartDate.AddSeconds(-totalSeconds);
            // The start time is shown without fractional seconds.
            this.Screen.SetStartDatetimeText(newStartDate.Date, new TimeSpan(newStartDate.Hour, newStartDate.Minute, newStartDate.Second));

            // Integer division truncates, e.g. 419 s shows 6 minutes.
            int totalMinutes = Convert.ToInt32(totalSeconds) / 60;
            this.Screen.SetTotalMinutesValue(totalMinutes);

            DateTime jobStartDatetime = newStartDate.AddSeconds(Convert.ToDouble(setuptime));

            // Requires at least one selected running job; the first one receives the computed job
            // start.
            this.AL.RunningJobsSelectedOperations[0].LastPDCBookingDate = jobStartDatetime.Date;
            this.AL.RunningJobsSelectedOperations[0].LastPDCBookingTime = jobStartDatetime - jobStartDatetime.Date;

            // StartSetup gets the back-dated start, CompleteSetup and StartIdle get the job start,
            // and CompleteBooking gets the current server time, read again here.
            foreach (var booking in this.AL.CreatedPDCBookings)
            {
                if (booking.PDCBookingCode == PDCPostingCodes.StartSetup)
                {
                    booking.Date = newStartDate.Date;
                    booking.Time = newStartDate - newStartDate.Date;
                }

                if (booking.PDCBookingCode == PDCPostingCodes.CompleteSetup || booking.PDCBookingCode == PDCPostingCodes.StartIdle)
                {
                    booking.Date = jobStartDatetime.Date;
                    booking.Time = jobStartDatetime - jobStartDatetime.Date;
                }

                if (booking.PDCBookingCode == PDCPostingCodes.CompleteBooking)
                {
                    DateTime serverTime = this.AL.ServerTime;
                    booking.Date = serverTime.Date;
                    booking.Time = serverTime - serverTime.Date;
                }
            }
        }

        /// <summary>
        /// Only null is rejected. Any other code returns true and sets AL.SelectedBinLocation,
        /// which is null when the code is empty or unknown; an unknown code also shows an error.
        /// </summary>
        public bool OnBinLocationValidate(string binLocation)
        {
            if (binLocation == null)
            {
                return false;
            }
            else
            {
                this.AL.SelectedBinLocation = this.GetBinLocationByCode(binLocation);
                return true;
            }
        }

        /// <summary>
        /// The chooser lists every bin location, and the current selection is passed to it.
        /// </summary>
        public void OnBinLocationCFLClicked()
        {
            try
            {
                this.UI.NewSimpleChooserScreen(this.Screen,
                        this.AL.GetAllBinLocations(),
                        this.AL.SelectedBinLocation,
                        SimpleChooserKind.Warehouse,
                        SimpleChooserKind.Warehouse.ToString());
            }
            catch (Exception ex)
            {
                this.UI.HandleException(ex);
            }
        }

        /// <summary>
        /// An empty code gives null silently. An unknown code is detected when the lookup returns
        /// an object with an empty BinLocationCode; it shows an error and gives null.
        /// </summary>
        private BinLocation GetBinLocationByCode(string binLocationCode)
        {
            if (string.IsNullOrEmpty(binLocationCode))
                return null;

            var binLocation = this.AL.GetBinLocationByCode(binLocationCode);

            if (!string.IsNullOrEmpty(binLocationCode) && string.IsNullOrEmpty(binLocation.BinLocationCode))
            {
                this.ShowErrorMessage("BinLocationDoesNotExist", binLocationCode);
                return null;
            }

            return binLocation;
        }

        /// <summary>
        /// Only updates the field; OnDoneClick overwrites it from its own isJobCompleted argument.
        /// </summary>
        public void OnCompletedChanged(bool value)
        {
            this.myIsJobCompleted = value;
        }
    }
}
