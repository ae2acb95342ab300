/*
 * Runs the main menu screen. The constructor publishes the screen in the shared AL state, OnLoad
 * enables each menu entry from configuration, and OnUnload clears the published reference. Each
 * button handler sets the AL mode flag belonging to its entry and then opens a login screen. PDC
 * and simple PDC share NewLoginScreen and differ only in IsSimpleJobMode, QC and PM share
 * NewQCLoginScreen and differ in IsPMLogin, and WCJ and WCT share NewWCLoginScreen and differ in
 * IsWCJLogin.
 */
using System;

using BXPPSMobilePDCData;
using BLServicesBaseInterfaces;

namespace PeltaLio.Events
{
    public class MainMenuEvents : EventsBase, PeltaLio.EventInterfaces.IMainMenuEvents
    {
        protected PeltaLio.Screens.IMainMenuScreen Screen { get { return (PeltaLio.Screens.IMainMenuScreen)base.Screen; } }
        /// <summary>
        /// The menu opts out of the base class session timeout.
        /// </summary>
        protected override bool TimeOutEnabled { get { return false; } }

        #region Costruttore
        public MainMenuEvents(PeltaLio.Screens.IMainMenuScreen screen) : base(screen)
        {
			AL.MainMenuScreen = screen;
        }
        #endregion

        #region overrides
        public override void OnLoad()
        {
            try {
                base.OnLoad();
                // The seventh argument, the simple job entry, is enabled only when PDC is enabled
                // and the extended terminal configuration allows SimpleJobCompletion. With
                // PDCEnabled false it stays off whatever SimpleJobCompletion says.
                Screen.EnableMenus(
                    AL.Configuration.PTMEnabled, 
                    AL.Configuration.PDCEnabled, 
                    AL.Configuration.QCEnabled, 
                    AL.Configuration.WMEnabled, 
                    AL.Configuration.WCJEnabled,
                    AL.Configuration.WCTEnabled, 
                    AL.Configuration.PDCEnabled && AL.ExtendedTerminalConfiguration.SimpleJobCompletion);
            } catch(Exception ex) { UI.HandleException(ex); }
        }

        public override void OnUnload()
        {
            try {
                base.OnUnload();
                // Undoes the registration made in the constructor.
                AL.MainMenuScreen = null;
            } catch(Exception ex) { UI.HandleException(ex); }
        }
        #endregion

        #region IScreenEvents

        public void OnPDCPressed()
        {
            // The flag is reset explicitly because it stays in AL after an earlier simple PDC
            // press.
            AL.IsSimpleJobMode = false;
            UI.NewLoginScreen();
        }

        public void OnPTMPressed()
        {
            UI.NewPTMScreen();
        }

        public void OnQCPressed()
        {
            AL.IsPMLogin = false;
            UI.NewQCLoginScreen();
        }

        public void OnPMPressed()
        {
            AL.IsPMLogin = true;
            UI.NewQCLoginScreen();
        }

        public void OnWCJPressed()
        {
            AL.IsWCJLogin = true;
            UI.NewWCLoginScreen();
        }

        public void OnWCTPressed()
        {
            AL.IsWCJLogin = false;
            UI.NewWCLoginScreen();
        }

        public void OnSimplePDCPressed()
        {
            AL.IsSimpleJobMode = true;
            UI.NewLoginScreen();
        }
        #endregion
    }
}
