/*
 * Drives the employee login screen. A scanned ID is looked up through PDCService and kept in
 * AL.Employee. The login button then runs a server-side user identification query, and on success
 * checks the license, the last PTM record and pending operations before opening either the start
 * job screen or the running jobs screen. A warning from the query opens a message box, and an OK
 * answer comes back through OnMessageBoxAnsweredOKToWarningResultUserQueries to resume the same
 * path. Two flags carry state between calls: whether OnActivate sees the first activation, and
 * whether the next activation follows that message box.
 */
using System;

using BXPPSMobilePDCData;
using BLServicesBaseInterfaces;

namespace PeltaLio.Events
{
    public class LoginEvents : EventsBase, PeltaLio.EventInterfaces.ILoginEvents
    {

        #region Variabili
        /// <summary>
        /// Id given to the warning message box and compared in the OK callback, so only answers to
        /// this box resume the login.
        /// </summary>
        public const string MSGBXID_UserIdentification_Login = "UI_Login";
        /// <summary>
        /// The first flag is set in OnLoad and read in OnActivate. The second is set just before
        /// the warning box opens, so the reactivation that follows it does not leave the screen.
        /// </summary>
        private bool myIsLoginFirstActivated,
                     myIsLoginActivatedFromMessageBox;
		#endregion
        #region Attributi
        /// <summary>
        /// The constructor only accepts an ILoginScreen, so this cast holds for the screen passed
        /// in there.
        /// </summary>
        protected PeltaLio.Screens.ILoginScreen Screen { get { return (PeltaLio.Screens.ILoginScreen)base.Screen; } }
        protected override bool TimeOutEnabled { get { return false; } }
        #endregion

        #region Costruttore
        public LoginEvents(PeltaLio.Screens.ILoginScreen loginScreen)
            : base(loginScreen)
        {
        }
        #endregion

        #region overrides
        public override void OnLoad()
        {
            try {
                base.OnLoad();
				// Published for other code through AL.LoginScreen; OnUnload sets it back to null.
				AL.LoginScreen = Screen;
                myIsLoginFirstActivated = true;
                // In simple job completion mode the main menu button stays off. Otherwise it is on
                // when at least one of PTM, QC, WM, WCJ or WCT is enabled.
                if(AL.ExtendedTerminalConfiguration.SimpleJobCompletionOnly)
                    Screen.SetMainMenuButtonEnabled(false);
                else
                    Screen.SetMainMenuButtonEnabled(AL.Configuration.PTMEnabled
                        || AL.Configuration.QCEnabled || AL.Configuration.WMEnabled || AL.Configuration.WCJEnabled || AL.Configuration.WCTEnabled);
                if(AL.Configuration.LoginTextIsPasswordProtected)
                    Screen.SetLoginTextToPasswordProtected();
            } catch(Exception ex) { UI.HandleException(ex); }
        }

        public override void OnUnload()
        {
            try {
                base.OnUnload();
                AL.LoginScreen = null;
            } catch(Exception ex) { UI.HandleException(ex); }
        }
        #endregion

        #region ILoginEvents e IBaseEvents
        public void OnActivate()
        {
            try {
                if(myIsLoginFirstActivated) {
                    // With PTM off the flag stays true, so every activation only clears the
                    // employee. With PTM on it becomes false, and later activations take the else
                    // branch.
                    myIsLoginFirstActivated = !AL.Configuration.PTMEnabled;
                    Screen.FillEmployee(null);
                }
                else {
                    // Any reactivation not caused by the warning box returns to the main menu
                    // screen. The message box case only resets the flag, so the activation after
                    // that one returns to the menu again.
                    if(!myIsLoginActivatedFromMessageBox)
                        UI.GoBackToScreen(AL.MainMenuScreen);
                    else
                        myIsLoginActivatedFromMessageBox = false;
                }
            } catch(Exception ex) { UI.HandleException(ex); }
        }

        public void OnEmployeeIDScanned(string employeeID)
        {
            try {
                // The service is created before the empty check, so an empty ID still returns
                // through the using block.
                using(PDCService service = new PDCService()) {
                    if(string.IsNullOrEmpty(employeeID))
                        return;
                    AL.Employee = service.Instance.GetEmployeeDetails(BLRequestCtx, employeeID);
                    if(AL.Employee == null) {
                        // When an employee code field is configured, the message does not repeat
                        // the scanned value; otherwise the ID is shown in it.
                        if(!string.IsNullOrEmpty(AL.Configuration.EmployeeCodeField))
                            ShowErrorMessage("InvalidEmployeeCardCode");
                        else
                            ShowErrorMessage("NoEmployeeFoundForID", employeeID);
                        Screen.FillEmployee(null);
                        Screen.FocusOnEmployeeID();
                    } else if(!AL.Employee.CanUsePDCTerminal) {
                        ShowErrorMessage("NotAPDCEmployee", AL.Employee.FirstName, AL.Employee.LastName);
                        Screen.FillEmployee(null);
                        AL.Employee = null;
                        Screen.FocusOnEmployeeID();
                    } else {
                        Screen.FillEmployee(AL.Employee);
                        // The employee number, as text, becomes the context user of the server
                        // configuration.
                        AL.BLServerCfg.ContextUser = AL.Employee.EmpNumber.ToString();
                    }
                }
            } catch(Exception ex) { UI.HandleException(ex); }
        }

        public void OnClearEmployee()
        {
            try {
                AL.Employee = null;
            } catch(Exception ex) { UI.HandleException(ex); }
        }

        /// <summary>
        /// Finishes a login after identification succeeded, either directly or from the warning box
        /// OK. It catches nothing itself, so exceptions reach the caller's catch block, and it
        /// expects AL.Employee to be set.
        /// </summary>
        private void _OnButtonLoginPressed()
        {
            using(PDCService service = new PDCService()) {
                service.Instance.CheckPDCLicense(BLRequestCtx, "");
                //controllare il ptm dell'employee se ptm attivo e available
                if(AL.Configuration.PTMEnabled) {
                    PTMRecord record = service.Instance.GetEmployeeLastPTMRecord(BLRequestCtx, AL.Employee.EmpNumber);
                    // With PTM enabled, a login needs a last PTM record whose Action is true. A
                    // null record or a false Action clears the employee, refocuses the ID field
                    // and stops before any screen is opened.
                    if(record == null || !record.Action) {
                        ShowErrorMessage("LoginFirstWithPersonalTimeManagement");
                        AL.Employee = null;
                        Screen.FillEmployee(AL.Employee);
                        Screen.FocusOnEmployeeID();
                        return;
                    }
                }
                // No pending operations, or simple job mode, opens the start job screen. For
                // example, two pending operations with simple mode off open the running jobs
                // screen instead.
                AL.RunningJobsOperations = service.Instance.GetActivePendingOperations(BLRequestCtx, AL.Employee.EmpNumber);
                //se running jobs vuoto o simple mode va a startjob
				if(AL.RunningJobsOperations.Count == 0 || AL.IsSimpleJobMode) {
                    AL.StartJobScreenComesFromRunningJobs = false;
                    UI.NewStartJobScreen();
                } else
                    UI.NewRunningJobsScreen();
            }
            // Reached after either screen was opened, so the logged-in state and success message
            // follow the navigation.
            Screen.EmployeeLoggedIn(AL.Employee);
            ShowInformationMessage("SuccessfullLogin", AL.Employee.FirstName, AL.Employee.LastName);
        }

        public void OnButtonLoginPressed()
        {
            try {
                if(AL.Employee == null) {
                    ShowErrorMessage("PleaseTypeAValidEmployeeIDFirst");
                    Screen.FocusOnEmployeeID();
                } else {
                    AL.GetExtendedTerminalConfigurationFromServer();
                    //message box in caso di warning
					Response ret = null;
                    using (PDCService service = new PDCService())
                    {
                        // The result decides the path: Result true continues the login, a
                        // non-empty Warning asks the user first, and anything else shows Error.
                        ret = service.Instance.ExecuteUserIdentificationUserQuery(BLRequestCtx, 1, AL.Employee.EmpNumber, UI.GetTerminalID());
                    }
                    if (ret.Result)
                        _OnButtonLoginPressed();
                    else if (!string.IsNullOrEmpty(ret.Warning))
                    {
                        // Set before the box opens so that the OnActivate raised when it closes
                        // stays on this screen.
                        myIsLoginActivatedFromMessageBox = true;
                        UI.NewMessageBoxScreen(Screen, PeltaLio.Screens.MessageType.Warning, ret.Warning, "OK", "Cancel", null, LoginEvents.MSGBXID_UserIdentification_Login);
                    }
                    else
                    {
                        UI.ShowErrorMessage(ret.Error);
                    }
                }
            } catch(Exception ex) { UI.HandleException(ex); }
        }
        /// <summary>
        /// Does nothing until a scan has left a valid employee in AL.Employee.
        /// </summary>
        public void OnForceButtonLoginPressed()
        {
            if(AL.Employee != null)
                OnButtonLoginPressed();
        }

        public void OnBacktToMainMenu() { Screen.CloseScreen(); }
		#endregion
        #region IMessageBoxParentEvents
        public void OnMessageBoxAnsweredOKToWarningResultUserQueries(string messageBoxId)
        {
            try {
                // Other message box ids are ignored.
                if(messageBoxId == LoginEvents.MSGBXID_UserIdentification_Login)
                    _OnButtonLoginPressed();
            } catch(Exception ex) { UI.HandleException(ex); }
        }
        #endregion
    }
}
