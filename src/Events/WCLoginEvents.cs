/*
 * Handles work center login screens. WCLoginEventsBase scans an employee into AL.Employee, checks
 * the WC license on login and then calls JumpToNextScreen, which is empty in the base class.
 * WCJLoginEvents and WCTLoginEvents each override JumpToNextScreen to open their own list screen.
 * They also override IsOppositeWCFunctionEnabled to report whether the other of the two functions
 * is enabled, which only feeds the main menu button.
 */
using System;
using AppLogicBaseCustomization;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using BXPPSMobilePDCData;

namespace PeltaLio.Events
{
    public class WCLoginEventsBase : EventsBase, IWCLoginEvents
    {
        /// <summary>
        /// Set in OnLoad and read in OnActivate to tell the first activation from later ones.
        /// </summary>
        private bool myIsLoginFirstActivated;
        
        protected new IWCLoginScreen Screen
        {
            get { return (IWCLoginScreen)base.Screen; }
        }

        protected override bool TimeOutEnabled
        { 
            get { return false; }
        }

        public WCLoginEventsBase(IWCLoginScreen loginScreen) 
            : base(loginScreen)
        {
        }

        /// <summary>
        /// False in the base class. Subclasses return the enabled flag of the other WC function, so
        /// the menu button counts that function as another reachable one.
        /// </summary>
        protected virtual bool IsOppositeWCFunctionEnabled 
        {
            get { return false; }
        }

        /// <summary>
        /// Called last in OnButtonLoginPressed, after the success message. It is empty here, so the
        /// base class itself leaves the screen where it is.
        /// </summary>
        protected virtual void JumpToNextScreen()
        {
        }

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();

                // Published through AL.WCLoginScreen, which the WCT screens pass to AL.TimeOut;
                // OnUnload sets it back to null.
                AL.WCLoginScreen = Screen;
                myIsLoginFirstActivated = true;

                Screen.SetMainMenuButtonEnabled(((AL.Configuration.PTMEnabled || AL.Configuration.QCEnabled || AL.Configuration.WMEnabled || IsOppositeWCFunctionEnabled) || AL.Configuration.PDCEnabled));

                // onLoad only
                if (AL.Configuration.LoginTextIsPasswordProtected)
                    Screen.SetLoginTextToPasswordProtected();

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

                AL.WCLoginScreen = null;
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnActivate()
        {
            try
            {
                if (myIsLoginFirstActivated)
                {
                    // With PTM off the flag stays true and each activation only clears the
                    // employee. With PTM on, later activations return to the main menu.
                    myIsLoginFirstActivated = !AL.Configuration.PTMEnabled;

                    Screen.FillEmployee(null);
                }
                else
                {
                    // There is no message box flag here, so every activation after the first goes
                    // back to the main menu screen.
                    UI.GoBackToScreen(AL.MainMenuScreen);
                }
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnEmployeeIDScanned(string employeeID)
        {
            try
            {
                using (PDCService service = new PDCService())
                {
                    if (string.IsNullOrEmpty(employeeID))
                        return;

                    AL.Employee = service.Instance.GetEmployeeDetails(BLRequestCtx, employeeID);

                    if (AL.Employee == null)
                    {
                        ShowErrorMessage("NoEmployeeFoundForID", employeeID);
                        Screen.FillEmployee(null);

                        Screen.FocusOnEmployeeID();
                    }
                    else
                    {
                        Screen.FillEmployee(AL.Employee);
                        AL.BLServerCfg.ContextUser = AL.Employee.EmpNumber.ToString();
                    }
                }
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnClearEmployee()
        {
            try
            {
                AL.Employee = null;
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnButtonLoginPressed()
        {
            try
            {
                if (AL.Employee == null)
                {
                    ShowErrorMessage("PleaseTypeAValidEmployeeIDFirst");
                    Screen.FocusOnEmployeeID();

                    return;
                }

                // The license check runs before the logged-in state, so an exception from it skips
                // the rest and reaches the catch block.
                using (PDCService service = new PDCService())
                    service.Instance.CheckWCLicense(this.BLRequestCtx, "");

                Screen.EmployeeLoggedIn(AL.Employee);
                ShowInformationMessage("SuccessfullLogin", AL.Employee.FirstName, AL.Employee.LastName);

                JumpToNextScreen();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnForceButtonLoginPressed()
        {
            // Does nothing until a scan has left an employee in AL.Employee.
            if (AL.Employee != null)
                OnButtonLoginPressed();
        }

        public void OnBacktToMainMenu()
        {
            Screen.CloseScreen();
        }
    }

    public class WCJLoginEvents : WCLoginEventsBase
    {
        public WCJLoginEvents(IWCLoginScreen loginScreen)
            : base(loginScreen)
        {
        }

        protected override bool IsOppositeWCFunctionEnabled
        {
            // For the WCJ login, WCT is the other function.
            get { return AL.Configuration.WCTEnabled; }
        }

        protected override void JumpToNextScreen()
        {
            UI.NewWCJListScreen();
        }
    }

    public class WCTLoginEvents : WCLoginEventsBase
    {
        public WCTLoginEvents(IWCLoginScreen loginScreen)
            : base(loginScreen)
        {
        }

        protected override bool IsOppositeWCFunctionEnabled
        {
            // For the WCT login, WCJ is the other function.
            get { return AL.Configuration.WCJEnabled; }
        }

        protected override void JumpToNextScreen()
        {
            UI.NewWCTListScreen();
        }
    }
}
