/*
 * Handles the inspector login screen of the QC flow. The constructor registers the screen in
 * AL.QCLoginScreen and OnUnload clears it. A scanned inspector ID is looked up through PDCService
 * and stays in AL.Employee only when that employee may use the QC terminal. The login button
 * requires that stored employee, checks the QC license and then opens the QC menu screen. The
 * later QC screens read AL.Employee, and the results screen uses it as the inspector of the posted
 * journal.
 */
using System;
using PeltaLio.Screens;
using BXPPSMobilePDCData;
using PeltaLio.EventInterfaces;

namespace PeltaLio.Events
{
    public class QCLoginEvents : EventsBase, IQCLoginEvents
    {
        /// <summary>
        /// Casts the base screen to the login interface; the constructor only accepts an
        /// IQCLoginScreen, so the cast holds for screens built through it.
        /// </summary>
        protected IQCLoginScreen Screen
        {
            get
            {
                return (IQCLoginScreen)base.Screen;
            }
        }

        public QCLoginEvents(IQCLoginScreen screen)
            : base(screen)
        {
            AL.QCLoginScreen = screen;
        }
        /// <summary>
        /// Overridden to false here, while the menu, selection, value and results screens override
        /// OnTimeOut instead.
        /// </summary>
        protected override bool TimeOutEnabled
        {
            get { return false; }
        }
        public override void OnLoad()
        {
            try
            {
                base.OnLoad();
				// The main menu button is enabled when at least one of the five configuration
				// flags is set; with all five false it stays disabled.
				Screen.SetMainMenuButtonEnabled(AL.Configuration.PDCEnabled || AL.Configuration.PTMEnabled || AL.Configuration.WMEnabled || AL.Configuration.WCJEnabled || AL.Configuration.WCTEnabled);

                if (AL.Configuration.LoginTextIsPasswordProtected)
                    Screen.SetLoginTextToPasswordProtected();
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

                AL.QCLoginScreen = null;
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
                // Passing null clears the inspector display on each activation; AL.Employee itself
                // is left as it is.
                Screen.FillInspector(null);
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnInspectorIDScanned(string inspectorID)
        {
            try
            {
                using (PDCService service = new PDCService())
                {
                    if (string.IsNullOrEmpty(inspectorID))
                        return;
                    // The result replaces AL.Employee even when it is null, so a failed scan drops
                    // any inspector found earlier and the login button will then refuse.
                    AL.Employee = service.Instance.GetEmployeeDetails(BLRequestCtx, inspectorID);
                    if (AL.Employee == null)
                    {
                        ShowErrorMessage("NoEmployeeFoundForID", inspectorID);
                        Screen.FillInspector(null);
                        Screen.FocusOnInspectorID();
                    }
                    else
                    {
                        if (!AL.Employee.CanUseQCTerminal)
                        {
                            ShowErrorMessage("NotAQCEmployee", AL.Employee.FirstName, AL.Employee.LastName);
                            Screen.FillInspector(null);
                            // The employee is cleared only after the name was used in the message,
                            // so an employee without QC rights does not stay in AL.Employee.
                            AL.Employee = null;
                            Screen.FocusOnInspectorID();
                        }
                        else
                        {
                            Screen.FillInspector(AL.Employee);
                            // The inspector's employee number, as a string, becomes the context
                            // user on the server configuration.
                            AppLogic.Me.BLServerCfg.ContextUser = AL.Employee.EmpNumber.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnClearEmployee()
        {
            try
            {
                AL.Employee = null;
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnButtonLoginPressed()
        {
            try
            {
                if (AL.Employee == null)
                {
                    ShowErrorMessage("PleaseTypeAValidEmployeeIDFirst");
                    Screen.FocusOnInspectorID();
                }
                else
                {
                    using (PDCService service = new PDCService())
                    {
                        // Runs before the screen switches; if the check throws, the catch below
                        // receives it and the QC menu is not opened.
                        service.Instance.CheckQCLicense(BLRequestCtx, "");
                    }

                    Screen.InspectorLoggedIn(AL.Employee);
                    UI.NewQCMenuScreen();
                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }
        /// <summary>
        /// Does nothing unless an inspector was already accepted, so this path never shows the
        /// "enter a valid ID" message.
        /// </summary>
        public void OnForceButtonLoginPressed()
        {
            if (AL.Employee != null)
                OnButtonLoginPressed();
        }

        public void OnButtonMainMenuPressed()
        {
            Screen.CloseScreen();
        }
    }
}
