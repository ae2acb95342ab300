/*
 * Shows the PTM log of the employee held in AL.PTMEmployee. Each activation fills the employee
 * field, queries that employee's log rows through a PDC service and binds them to the screen. Done
 * closes the screen. On time-out the PTM employee is cleared and the user is sent back to the main
 * menu, or this screen closes when no main menu screen is set.
 */
using System;
using System.Collections.Generic;

using AppLogicBaseCustomization;
using AppLogicBaseInterfaces;

using BXPPSMobilePDCData;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using BxServiceCommon.Data;

namespace PeltaLio.Events
{
    public class PTMLogEvents : EventsBase, IPTMLogEvents
    {
        protected new IPTMLogScreen Screen
        {
            get { return (IPTMLogScreen)(base.Screen); }
        }

        public PTMLogEvents(IPTMLogScreen screen): base(screen)
        {
        }

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();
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

        #region IPTMLogEvents Members

        public void OnActivate()
        {
            try
            {
                // OnActivate needs AL.PTMEmployee to be set, since its EmpNumber is read for the
                // query.
                Screen.SetEmployeeField(AL.PTMEmployee);
                using (var service = new PDCService())
                {
                    // Rows are queried by employee number and bound while the service is still
                    // open; the service is disposed once the using block ends.
                    List<PTMLog> log = service.Instance.QueryPTMLog(BLRequestCtx, AL.PTMEmployee.EmpNumber);
                    Screen.SetDataSource(log);
                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnDonePressed()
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

        #endregion

        /// <summary>
        /// Any exception raised while handling the time-out is swallowed instead of being passed to
        /// UI.HandleException.
        /// </summary>
        public override void OnTimeOut()
        {
            try
            {
                ShowWarningMessage("SessionExpired");
                // The PTM employee is cleared before navigating, so the expired session's employee
                // is not kept in AL.
                AL.PTMEmployee = null;
                if (AL.MainMenuScreen != null)
                    UI.GoBackToScreen(AL.MainMenuScreen); //This will close all the current screens and place the main menu in the stack;
                else
                    Screen.CloseScreen();
            }
            catch (Exception)
            {
            }
        }
    }
}
