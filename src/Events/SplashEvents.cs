/*
 * Chooses the first working screen once the splash finishes, based on which of the six modules the
 * configuration enables. If exactly one module other than PDC is enabled, it opens that module's
 * screen directly and sets the same AL flags the main menu buttons would. PDC alone, none, or
 * several modules go through CheckSimpleJobCompletionAvailable, which chooses between the main
 * menu and the PDC login from the SimpleJobCompletion flags.
 */
using System;



using PeltaLio.Screens;
using BXPPSMobilePDCData;

namespace PeltaLio.Events
{
    public class SplashEvents : EventsBase, PeltaLio.EventInterfaces.ISplashEvents
    {

        #region Attributi
        /// <summary>
        /// The splash screen opts out of both the base session timeout and the base customization.
        /// </summary>
        protected override bool TimeOutEnabled { get { return false; } }
        protected override bool CustomizationEnabled { get { return false; } }
        #endregion
        #region Costruttore
        public SplashEvents(PeltaLio.Screens.ISplashScreen splashScreen)
            : base(splashScreen)
        {
        }
        #endregion

        #region EventsBase
        public override void OnLoad()
        {
            try {

                base.OnLoad();

            } catch(Exception ex) { HandleException(ex); }
        }
        #endregion

        #region ISplashScreenEvents

        public void OnFinished()
        {
            try {
                // Each branch requires exactly one module flag to be true and the other five
                // false.
                if(AL.Configuration.PDCEnabled
                    && !AL.Configuration.PTMEnabled
                    && !AL.Configuration.QCEnabled
                    && !AL.Configuration.WMEnabled 
                    && !AL.Configuration.WCJEnabled
                    && !AL.Configuration.WCTEnabled)
                    CheckSimpleJobCompletionAvailable(true);
                else if(!AL.Configuration.PDCEnabled
                    && AL.Configuration.PTMEnabled
                    && !AL.Configuration.QCEnabled
                    && !AL.Configuration.WMEnabled 
                    && !AL.Configuration.WCJEnabled
                    && !AL.Configuration.WCTEnabled)
                    UI.NewPTMScreen();
                else if(!AL.Configuration.PDCEnabled
                    && !AL.Configuration.PTMEnabled
                    && AL.Configuration.QCEnabled
                    && !AL.Configuration.WMEnabled 
                    && !AL.Configuration.WCJEnabled
                    && !AL.Configuration.WCTEnabled) {
                    AL.IsPMLogin = false;
                    UI.NewQCLoginScreen();
                } else if(!AL.Configuration.PDCEnabled
                    && !AL.Configuration.PTMEnabled
                    && !AL.Configuration.QCEnabled
                    && AL.Configuration.WMEnabled
                    && !AL.Configuration.WCJEnabled
                    && !AL.Configuration.WCTEnabled) {
                    AL.IsPMLogin = true;
                    UI.NewQCLoginScreen();
                } else if(!AL.Configuration.PDCEnabled
                    && !AL.Configuration.PTMEnabled
                    && !AL.Configuration.QCEnabled
                    && !AL.Configuration.WMEnabled
                    && AL.Configuration.WCJEnabled
                    && !AL.Configuration.WCTEnabled) {
                    AL.IsWCJLogin = true;
                    UI.NewWCLoginScreen();
                } else if(!AL.Configuration.PDCEnabled
                    && !AL.Configuration.PTMEnabled
                    && !AL.Configuration.QCEnabled
                    && !AL.Configuration.WMEnabled
                    && !AL.Configuration.WCJEnabled
                    && AL.Configuration.WCTEnabled) {
                    AL.IsWCJLogin = false;
                    UI.NewWCLoginScreen();
                }
                else
                { 
                    // Reached when no module or more than one module is enabled, with pdcOnly
                    // false.
                    CheckSimpleJobCompletionAvailable(false);
                }
            } catch(Exception ex) { HandleException(ex); }
        }
        /// <summary>
        /// With PDC off it always opens the main menu. With PDC on: SimpleJobCompletion and
        /// SimpleJobCompletionOnly both true open the simple job login even when other modules are
        /// enabled. SimpleJobCompletion alone opens the menu. With SimpleJobCompletion false,
        /// pdcOnly true opens the normal login whatever SimpleJobCompletionOnly is, while pdcOnly
        /// false falls to the menu.
        /// </summary>
        private void CheckSimpleJobCompletionAvailable(bool pdcOnly)
        {
            if(!AL.Configuration.PDCEnabled)
                UI.NewMainMenuScreen();
            else if(AL.Configuration.PDCEnabled && pdcOnly && !AL.ExtendedTerminalConfiguration.SimpleJobCompletion
                && !AL.ExtendedTerminalConfiguration.SimpleJobCompletionOnly)
                UI.NewLoginScreen();
            else if(AL.Configuration.PDCEnabled && AL.ExtendedTerminalConfiguration.SimpleJobCompletion
                && AL.ExtendedTerminalConfiguration.SimpleJobCompletionOnly) {
				// The only path here that sets simple job mode. The other login paths leave
				// IsSimpleJobMode unchanged.
				AL.IsSimpleJobMode = true;
                UI.NewLoginScreen();
            } else if(AL.Configuration.PDCEnabled && AL.ExtendedTerminalConfiguration.SimpleJobCompletion
                && !AL.ExtendedTerminalConfiguration.SimpleJobCompletionOnly)
                UI.NewMainMenuScreen();
            else if(AL.Configuration.PDCEnabled && pdcOnly && !AL.ExtendedTerminalConfiguration.SimpleJobCompletion
                && AL.ExtendedTerminalConfiguration.SimpleJobCompletionOnly)
                UI.NewLoginScreen();
            else
                UI.NewMainMenuScreen();
        }
        #endregion
    }
}
