/*
 * Drives a QC login screen that leads to the workshop monitor. A scanned ID is kept in AL.Employee
 * only when CanUsePDCTerminal is set. The login button then also requires CanUseWMTerminal before
 * opening the workshop monitor screen. The screen is published in AL.QCLoginScreen from the
 * constructor and cleared again in OnUnload.
 */
using System;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using BXPPSMobilePDCData;

namespace PeltaLio.Events
{
    public class WorkshopLoginEvents : EventsBase, IQCLoginEvents
    {
        protected new IQCLoginScreen Screen
        {
            get { return (IQCLoginScreen)base.Screen; }
        }


        public WorkshopLoginEvents(IQCLoginScreen screen)
            : base(screen)
        {
            // Set in the constructor instead of OnLoad, so it is already published when the object
            // is created.
            AL.QCLoginScreen = screen;
        }

        protected override bool TimeOutEnabled
        {
            get { return false; }
        }

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();

                // The main menu button is on when PTM, PDC or QC is enabled.
                Screen.SetMainMenuButtonEnabled(AL.Configuration.PTMEnabled || AL.Configuration.PDCEnabled || AL.Configuration.QCEnabled);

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

                AL.QCLoginScreen = null;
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
                // Every activation clears the inspector field, since no first-activation state is
                // kept here.
                Screen.FillInspector(null);
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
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

                    // Looked up the same way as a PDC employee; unknown IDs and employees without
                    // CanUsePDCTerminal leave AL.Employee null.
                    AL.Employee = service.Instance.GetEmployeeDetails(BLRequestCtx, inspectorID);

                    if (AL.Employee == null)
                    {
                        ShowErrorMessage("NoEmployeeFoundForID", inspectorID);
                        Screen.FillInspector(null);

                        Screen.FocusOnInspectorID();
                    }
                    else if (!AL.Employee.CanUsePDCTerminal)
                    {
                        ShowErrorMessage("NotAPDCEmployee", AL.Employee.FirstName, AL.Employee.LastName);
                        Screen.FillInspector(null);

                        AL.Employee = null;
                        Screen.FocusOnInspectorID();
                    }
                    else
                    {
                        Screen.FillInspector(AL.Employee);
                        // The employee number, as text, becomes the server context user.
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
                    Screen.FocusOnInspectorID();

                    return;
                }

                // A second permission check at login time. An employee accepted at scan but
                // without CanUseWMTerminal is cleared here, so a login needs both flags.
                if (!AL.Employee.CanUseWMTerminal)
                {
                    ShowErrorMessage("NotAWMEmployee", AL.Employee.FirstName, AL.Employee.LastName);
                    Screen.FillInspector(null);

                    AL.Employee = null;
                    Screen.FocusOnInspectorID();

                    return;
                }

                Screen.InspectorLoggedIn(AL.Employee);

                // Opened only after the logged-in state has been set on the screen.
                UI.NewWorkshopMonitorScreen();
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

        public void OnButtonMainMenuPressed()
        {
            Screen.CloseScreen();
        }
    }
}
