/*
 * Drives the approval screen for PDC bookings. Scanned or chosen operation, work center, employee,
 * production order, date range and five status checkboxes are held as filter properties, and
 * OnRefreshPDCBookings sends them all to the PDC service and binds the returned list to the
 * screen. OnLoad resets the filters to today's date with only unapproved bookings selected.
 * OnActivate then pins the employee filter for users who cannot approve jobs before it refreshes.
 * Picking a row stores it as the selected booking. The Modify, Details and Complete actions copy
 * it into shared AL state and hand over to the stop-job screen, the confirmation screen or a
 * direct booking.
 */
using System;
using System.Collections.Generic;
using BXPPSMobilePDCData;
using BLServicesBaseInterfaces;
using AppLogicBaseInterfaces;
using BXPPSMobilePDCServices;
using PeltaLio.Screens;
using AppLogicBaseCustomization;

namespace PeltaLio.Events
{
    /// <summary>
    /// Handles the events of the Approve screen.
    /// </summary>
    public class ApproveEvents : EventsBase, EventInterfaces.IApproveEvents
    {
        /// <summary>
        /// Filter values set by the scan handlers and by the chooser. A null operation, work center
        /// or employee means that filter is not applied.
        /// </summary>
        internal Operation ScannedOperation { get; set; }
        internal WorkCenter ScannedWorkCenter { get; set; }
        internal Employee ScreenScannedEmployee { get; set; }
        /// <summary>
        /// Date range filters, set to today on load. A cleared date field stores AL.NULL_DATE
        /// instead of keeping the old date.
        /// </summary>
        internal DateTime ScreenDateFrom { get; set; }
        internal DateTime ScreenDateTo { get; set; }
        /// <summary>
        /// Zero (no filter) until a production order is scanned and again once the field is cleared.
        /// </summary>
        internal int ScreenProductionOrder { get; set; }

        /// <summary>
        /// Result of the last refresh, given to the grid as its data source.
        /// </summary>
        internal List<PDCBooking> ScreenPDCBookings { get; set; }
        /// <summary>
        /// Row focused on the grid. It is null until a booking is picked, and Modify, Details and
        /// Complete check this before doing anything else.
        /// </summary>
        [CustomExposedProperty("SelectedItem")]
        internal PDCBooking ScreenSelectedPDCBooking { get; set; }

        /// <summary>
        /// Status filters that mirror the screen checkboxes. Each is passed to the query as its own
        /// flag, and only ScreenUnapproved starts as true.
        /// </summary>
        internal bool ScreenUnapproved { get; set; }
        internal bool ScreenApproved { get; set; }
        internal bool ScreenRejected { get; set; }
        internal bool ScreenProcessed { get; set; }
        internal bool ScreenError { get; set; }

        /// <summary>
        /// Gives typed access to the screen that the constructor handed to the base class as an
        /// IApproveScreen.
        /// </summary>
        protected new IApproveScreen Screen
        {
            get { return (IApproveScreen)base.Screen; }
        }

        public ApproveEvents(IApproveScreen screen)
            : base(screen)
        {
            // Registers this screen in shared application state for as long as it is open.
            // OnUnload sets the reference back to null.
            AL.ApproveScreen = screen;
        }

        #region screen events

        /// <summary>
        /// Called when the screen is loaded.
        /// </summary>
        public override void OnLoad()
        {
            try
            {
                // Reads the server date once, so the screen fields and the stored filter dates get
                // the same day even if the call runs across midnight.
                var currentDate = AL.ServerTime.Date;

                base.OnLoad();
                // Resets each screen field together with its filter property, so the first refresh
                // queries exactly what the user sees.
                this.Screen.ClearOperationField();
                this.Screen.ClearWorkCenterField();
                this.Screen.ClearEmployeeField();
                this.Screen.SetDateFromField(currentDate);
                this.Screen.SetDateToField(currentDate);
                this.ScannedOperation = null;
                this.ScannedWorkCenter = null;
                this.ScreenScannedEmployee = null;
                this.ScreenDateFrom = currentDate;
                this.ScreenDateTo = currentDate;
                this.ScreenApproved = false;
                this.ScreenError = false;
                this.ScreenRejected = false;
                this.ScreenUnapproved = true;
                this.ScreenProcessed = false;

                // Ticks the unapproved box on the screen to match the flag set above.
                this.Screen.SetUnapprovedField(true);
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Called when the screen unloaded.
        /// </summary>
        public override void OnUnload()
        {
            try
            {
                base.OnUnload();
                // Clears the shared reference set in the constructor, so a closed screen is no
                // longer reachable through AL.
                AL.ApproveScreen = null;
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
            try
            {
                // Users who cannot approve jobs only see their own bookings. The employee field is
                // locked and the filter is fixed to the logged-in employee before every refresh.
                if (!AL.Employee.CanApproveJobs)
                {
                    this.Screen.SetEmployeeFieldEditable(false);
                    this.ScreenScannedEmployee = AL.Employee;
                    this.Screen.FillEmployee(AL.Employee);
                }

                // Refreshes on every activation, so bookings changed on a screen opened from here
                // show up when the user returns.
                this.OnRefreshPDCBookings();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        #endregion

        #region textfield events

        /// <summary>
        /// Called when the screen operation field text changed.
        /// </summary>
        /// <param name="operationID"></param>
        public void OnOperationIDScanned(string operationID)
        {
            try
            {
                // An empty field removes the operation filter without calling the service. The
                // grid changes only on the next refresh.
                if (string.IsNullOrEmpty(operationID))
                {
                    this.ScannedOperation = null;
                }
                else
                {
                    using (var svc = new PDCService())
                    {
                        // A null result means no operation has that ID. The field is then cleared
                        // and refocused for a new scan, and the filter stays null.
                        this.ScannedOperation = svc.Instance.GetOperationByID(BLRequestCtx, operationID);
                        if (this.ScannedOperation == null)
                        {
                            this.Screen.ClearOperationField();
                            this.Screen.FocusOnOperationField();
                            this.ShowErrorMessage("NoOperationFound", operationID);
                        }
                        else
                        {
                            this.Screen.FillOperation(this.ScannedOperation);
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
        /// Called when the screen employee field text changed.
        /// </summary>
        /// <param name="employeeID"></param>
        public void OnEmployeeIDScanned(string employeeID)
        {
            try
            {
                // Follows the same steps as the operation scan. An empty field clears the filter,
                // an unknown ID resets the field with an error, and a match fills the field.
                if (string.IsNullOrEmpty(employeeID))
                {
                    this.ScreenScannedEmployee = null;
                }
                else
                {
                    using (var svc = new PDCService())
                    {
                        this.ScreenScannedEmployee = svc.Instance.GetEmployeeDetails(BLRequestCtx, employeeID);
                        if (this.ScreenScannedEmployee == null)
                        {
                            this.Screen.ClearEmployeeField();
                            this.Screen.FocusOnEmployeeField();
                            this.ShowErrorMessage("NoEmployeeFoundForID", employeeID);
                        }
                        else
                        {
                            this.Screen.FillEmployee(this.ScreenScannedEmployee);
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
        /// Called when the screen workcenter text changes.
        /// </summary>
        /// <param name="workCenterCode"></param>
        public void OnWorkCenterCodeScanned(string workCenterCode)
        {
            try
            {

                // Work center codes go through the same clear, look up and fill steps as the
                // operation scan.
                if (string.IsNullOrEmpty(workCenterCode))
                {
                    this.ScannedWorkCenter = null;
                }
                else
                {
                    using (var svc = new PDCService())
                    {
                        this.ScannedWorkCenter = svc.Instance.GetWorkCenterByWorkCenterCode(BLRequestCtx, workCenterCode);
                        if (this.ScannedWorkCenter == null)
                        {
                            this.Screen.ClearWorkCenterField();
                            this.Screen.FocusOnWorkCenterField();
                            this.ShowErrorMessage("NoWorkCenterFoundForCode", workCenterCode);
                        }
                        else
                        {
                            this.Screen.FillWorkCenter(this.ScannedWorkCenter);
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
        /// Called when production order changed.
        /// </summary>
        /// <param name="prodOrder"></param>
        public void OnProductionOrderScanned(string prodOrder)
        {
            try
            {
                // An empty field clears the order number, which removes the filter.
                if (string.IsNullOrEmpty(prodOrder))
                {
                    this.ScreenProductionOrder = 0;
                    return;
                }

                // Text such as "1234" stores 1234 as the filter. Non-numeric or out-of-range text
                // makes Convert.ToInt32 throw; the catch reports it and the previous order number
                // stays in place.
                this.ScreenProductionOrder = Convert.ToInt32(prodOrder);
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        #endregion

        #region datefield events

        /// <summary>
        /// Called when the dateFrom field's value changes.
        /// </summary>
        /// <param name="dateFrom"></param>
        public void OnDateFromScanned(object dateFrom)
        {
            try
            {
                // A cleared date picker passes null, which is stored as AL.NULL_DATE. Any other
                // value must be a boxed DateTime, or the cast throws and the catch reports it.
                if (dateFrom == null)
                    this.ScreenDateFrom = AL.NULL_DATE;
                else
                    this.ScreenDateFrom = (DateTime)dateFrom;
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Called when the dateTo fields's value changes.
        /// </summary>
        /// <param name="dateTo"></param>
        public void OnDateToScanned(object dateTo)
        {
            try
            {
                // Same handling as the from date: null becomes AL.NULL_DATE.
                if (dateTo == null)
                    this.ScreenDateTo = AL.NULL_DATE;
                else
                    this.ScreenDateTo = (DateTime)dateTo;
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        #endregion

        /// <summary>
        /// Called when the screen has to refresh its operation gridview's content.
        /// </summary>
        public void OnRefreshPDCBookings()
        {
            try
            {
                using (var svc = new PDCService())
                {
                    var namesList = new List<string>();
                    var valuesList = new List<object>();

                    var fieldValues = this.Screen.Customization_GetFieldValues();

                    if (fieldValues != null)
                    {
                        foreach (var item in fieldValues)
                        {
                            namesList.Add(item.Key);
                            valuesList.Add(item.Value);
                        }
                    }

                    // Unset filters are sent as null operation or work center codes, employee
                    // number 0 and production order 0. The dates and all five status flags are
                    // sent as they stand.
                    ScreenPDCBookings = svc.Instance.QueryPDCBookingsByManyParameters(BLRequestCtx,
                                                                                      this.ScannedOperation != null ? this.ScannedOperation.Code : null,
                                                                                      this.ScannedWorkCenter != null ? this.ScannedWorkCenter.Code : null,
                                                                                      this.ScreenScannedEmployee != null ? this.ScreenScannedEmployee.EmpNumber : 0,
                                                                                      this.ScreenDateFrom,
                                                                                      this.ScreenDateTo,
                                                                                      this.ScreenUnapproved,
                                                                                      this.ScreenApproved,
                                                                                      this.ScreenRejected,
                                                                                      this.ScreenProcessed,
                                                                                      this.ScreenError,
                                                                                      ScreenProductionOrder);

                }

                // Binds the list only after the query returns. If the query throws, the catch runs
                // and the grid keeps its previous data.
                this.Screen.SetPDCBookingDataSource(this.ScreenPDCBookings);
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Called when a new PDCBooking item is selected on the UI.
        /// </summary>
        /// <param name="pdcBooking"></param>
        public void OnSelectedBookingChanged(PDCBooking pdcBooking)
        {
            try
            {
                // Only stores the row; the action handlers read it when they are pressed.
                this.ScreenSelectedPDCBooking = pdcBooking;
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        /// <summary>
        /// called when the user hits the Cancel (red) key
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
        /// Each checkbox handler only records its flag. The grid reflects the change on the next
        /// call to OnRefreshPDCBookings.
        /// </summary>
        public void OnSetUnapprovedChecked(bool value)
        {
            this.ScreenUnapproved = value;
        }

        public void OnSetApprovedChecked(bool value)
        {
            this.ScreenApproved = value;
        }

        
        public void OnSetRejectedChecked(bool value)
        {
            this.ScreenRejected = value;
        }

        public void OnSetProcessedChecked(bool value)
        {
            this.ScreenProcessed = value;
        }

        public void OnSetErrorChecked(bool value)
        {
            this.ScreenError = value;
        }

        public void OnModifyPressed()
        {
            try
            {
                // Modify needs a selected booking that is modifiable. Otherwise it shows an error
                // and leaves the shared AL state untouched.
                if (ScreenSelectedPDCBooking != null)
                {
                    if (!ScreenSelectedPDCBooking.IsModifiable)
                    {
                        this.ShowErrorMessage("SelectedPDCBookingIsNotModifiable");
                        return;
                    }
                    // Copies the selection into the shared current booking that the next screens
                    // read. It is set to Modify mode and marked as not a report completion, and
                    // IsPROHourPDCBooking follows the NoRealTimeBooking setting.
                    AL.CurrentPDCBookingBookingMode = BookingMode.Modify;
                    AL.CurrentPDCBooking = ScreenSelectedPDCBooking;
                    AL.CurrentPDCBooking.IsPROHourPDCBooking = AL.Configuration.NoRealTimeBooking;
                    AL.CurrentBookingIsReportCompletion = false;

                    // When IsPmxManagedWarehouse is set, each material quantity is rounded with
                    // AL.RoundDecimalQuantity before editing starts.
                    if(AL.CurrentPDCBooking.IsPmxManagedWarehouse)
                    {
                        foreach (var material in AL.CurrentPDCBooking.Materials)
                        {
                            material.Quantity = AL.RoundDecimalQuantity(material.Quantity);
                        }
                    }

                    // A StartIdle booking is handed straight to
                    // AL.PerformPDCBookingForCurrentProduct. Any other code opens the stop-job
                    // screen.
                    if (AL.CurrentPDCBooking.PDCBookingCode == PDCPostingCodes.StartIdle)
                        AL.PerformPDCBookingForCurrentProduct();
                    else
                        UI.NewStopJobScreen();
                }
                else
                {
                    this.ShowErrorMessage("YouShouldPickAPDCBookingFirst");
                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnDetailsPressed()
        {
            try
            {
                if (ScreenSelectedPDCBooking != null)
                {
                    // Details uses the same state setup as Modify, but in View mode and without
                    // the modifiable check.
                    AL.CurrentPDCBookingBookingMode = BookingMode.View;
                    AL.CurrentPDCBooking = ScreenSelectedPDCBooking;
                    AL.CurrentPDCBooking.IsPROHourPDCBooking = AL.Configuration.NoRealTimeBooking;
                    AL.CurrentBookingIsReportCompletion = false;

                    // A booking with zero completed and rejected quantity and no by-products or
                    // materials (a null list counts as empty) opens the confirmation screen. Any
                    // other booking takes the same StartIdle or stop-job branch as
                    // OnModifyPressed.
                    if (AL.CurrentPDCBooking.CompletedQuantity == 0 && AL.CurrentPDCBooking.RejectedQuantity == 0
                    && (AL.CurrentPDCBooking.ByProducts == null ||  AL.CurrentPDCBooking.ByProducts.Count == 0 )
                       &&  (AL.CurrentPDCBooking.Materials == null || AL.CurrentPDCBooking.Materials.Count == 0)
                        )
                    {
                        AL.UIConnector.NewJobConfirmationScreen();
                    }
                    else
                    {
                        if (AL.CurrentPDCBooking.PDCBookingCode == PDCPostingCodes.StartIdle)
                            AL.PerformPDCBookingForCurrentProduct();
                        else
                            UI.NewStopJobScreen();
                    
                    }
                }
                else
                {
                    this.ShowErrorMessage("YouShouldPickAPDCBookingFirst");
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
                // Loads the employee list from the service every time the chooser opens, gives it
                // to the screen for the names, and opens the chooser with the current employee.
                // The kind name passed last is the id that OnItemSelectedByChooser later matches
                // on.
                List<Employee> employeeList = this.GetAllPDCemployees();
                this.Screen.SetEmployeeNames(employeeList);
                UI.NewSimpleChooserScreen(this.Screen, employeeList, this.ScreenScannedEmployee, SimpleChooserKind.Employee, SimpleChooserKind.Employee.ToString());
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Gets all PDC employees.
        /// </summary>
        /// <returns></returns>
        private List<Employee> GetAllPDCemployees()
        {
            // The service is disposed when the block exits; the list it returned is used by the
            // caller after that.
            using (var svc = new PDCService())
            {
                return svc.Instance.GetAllPDCemployees(BLRequestCtx);
            }
        }

        public void OnOpenWorkCenterCFL()
        {
            try
            {
                List<WorkCenter> workCenterList = this.GetAllWorkCenters();

                // Opens the work center chooser the same way, with the work center kind name as
                // the chooser id.
                UI.NewSimpleChooserScreen(this.Screen, workCenterList, this.ScannedWorkCenter, SimpleChooserKind.WorkCenter, SimpleChooserKind.WorkCenter.ToString());
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }
        /// <summary>
        /// Gets all work centers.
        /// </summary>
        /// <returns></returns>
        private List<WorkCenter> GetAllWorkCenters()
        {
            using (var svc = new PDCService())
            {
                return svc.Instance.GetAllWorkCenters(BLRequestCtx);
            }
        }

        public void OnItemSelectedByChooser(string id, object item)
        {
            try
            {
                // The id is the kind name passed when the chooser was opened. An item of the wrong
                // type becomes null through "as", which clears that filter. Ids of any other kind
                // are ignored.
                if (id == SimpleChooserKind.WorkCenter.ToString())
                {
                    this.ScannedWorkCenter = item as WorkCenter;
                    this.Screen.FillWorkCenter(item as WorkCenter);
                }
                else if (id == SimpleChooserKind.Employee.ToString())
                {
                    this.ScreenScannedEmployee = item as Employee;
                    this.Screen.FillEmployee(item as Employee);
                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnCompletePressed()
        {
            try
            {
                // Complete requires a selected booking that is modifiable and coded StartIdle,
                // checked in that order. Each failure shows its own message and returns.
                if (this.ScreenSelectedPDCBooking != null)
                {
                    if (!this.ScreenSelectedPDCBooking.IsModifiable)
                    {
                        this.ShowErrorMessage("SelectedPDCBookingIsNotModifiable");
                        return;
                    }

                    if (this.ScreenSelectedPDCBooking.PDCBookingCode != PDCPostingCodes.StartIdle)
                    {
                        this.ShowErrorMessage("YouShouldPickAStartJobBooking");
                        return;
                    }

                    // Prepares shared state for a report completion in Stop mode: the posting time
                    // from the server clock, a fresh list for bookings created along the way, and
                    // the selected booking and its employee as the ones being completed. Unlike
                    // Modify and Details, this does not set AL.CurrentPDCBooking.
                    AL.CurrentPDCBookingBookingMode = BookingMode.Stop;
                    AL.RunningJobsPostingDateTime = this.AL.ServerTime;
                    AL.CreatedPDCBookings = new List<PDCBooking>();

                    AL.ReportCompletionBooking = this.ScreenSelectedPDCBooking;
                    AL.CurrentBookingIsReportCompletion = true;

                    AL.ReportCompletionEmployee= ScreenSelectedPDCBooking.EmployeeID;

                    this.UI.NewStopJobScreen();
                }
                else
                {
                    this.ShowErrorMessage("YouShouldPickAPDCBookingFirst");
                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }
    }
}
