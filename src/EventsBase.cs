/*
 * Base class for screen event handlers that ties one screen to the shared AppLogic instance (AL).
 * The constructor sets the screen's idle and screen timeouts, and OnLoad registers the page's
 * customization: it applies the customization info to the screen, seeds protected fields into
 * AL.ProtectedFields, and stores the screen and its info in AL.CustomScreens and AL.CustomPageInfo
 * under the screen id. Customization_Event and Customization_InternalDataRepeaterEvent later look
 * a screen up in those two dictionaries, so events for a screen that OnLoad has not registered are
 * passed over. OnUnload removes that page's protected fields and drops the screen reference.
 * Message helpers route text through the UI connector, translating message ids where asked.
 */
using System;
using System.Collections.Generic;
using AppLogicBaseCustomization;
using PeltaLio.Screens;
using AppLogicBaseInterfaces;
using BLServicesBaseInterfaces;
using System.Xml.Serialization;
using System.Diagnostics;
using BXPPSMobilePDCData;


namespace PeltaLio
{
    public class EventsBase : IMScreenCustomizationEvents
    {
        public IBXPPSMobilePDCScreenBase Screen { get; private set; }


        public EventsBase(IBXPPSMobilePDCScreenBase screen)
        {
            // A failure here, including a null screen making the property writes throw, goes to
            // the UI exception handler instead of propagating, so the object is still constructed.
            try
            {
                Screen = screen;
                // Global timeouts apply only when TimeOutEnabled (true unless overridden) and no
                // debugger is attached; in every other case both timeouts are set to 0.
                if (TimeOutEnabled && !Debugger.IsAttached)
                {
                    Screen.IdleTimeoutInSeconds = AL.Configuration.GlobalIdleTimeout;
                    Screen.ScreenTimeoutInSeconds = AL.Configuration.GlobalScreenTimeout;
                }
                else
                {
                    Screen.IdleTimeoutInSeconds = 0;
                    Screen.ScreenTimeoutInSeconds = 0;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        public virtual void OnLoad()
        {            
            // CustomizationEnabled is virtual and true by default; a subclass returning false
            // skips registration here and protected-field removal in OnUnload.
            if (CustomizationEnabled)
                SetupCustomizationForPage(Screen.Id, Screen);
        }

        public virtual void OnUnload()
        {
            if (CustomizationEnabled)
                RemoveProtectedFields();
            // RemoveProtectedFields reads Screen.Id, so it has to run before this line clears
            // Screen; any member that uses Screen after unload will find it null.
            Screen = null;
        }

        public virtual void OnTimeOut()
        {
            // Timeout handling is delegated entirely to AppLogic.
            AL.TimeOut();
        }

        #region Helper Methods
        /// <summary>
        /// These read AppLogic.Me on every access, so they always reflect the current singleton's
        /// state rather than a value captured at construction.
        /// </summary>
        protected AppLogic AL { get { return AppLogic.Me; } }
        protected IUIConnector UI { get { return AppLogic.Me.UIConnector; } }
        protected BLRequestContext BLRequestCtx { get { return AppLogic.Me.BLRequestCtx; } }

        protected void HandleException(Exception ex)
        {
            UI.HandleException(ex);
        }

        /// <summary>
        /// The message id and args go through UI.TranslateText before display; the *Translated
        /// variants below pass text through unchanged.
        /// </summary>
        protected void ShowInformationMessage(string messageID, params object[] args)
        {
            UI.ShowInformationMessage(UI.TranslateText(messageID, args));
        }

        protected void ShowErrorMessage(string messageID, params object[] args)
        {
            UI.ShowErrorMessage(UI.TranslateText(messageID, args));
        }

        protected void ShowWarningMessage(string messageID, params object[] args)
        {
            UI.ShowWarningMessage(UI.TranslateText(messageID, args));
        }

        protected void ShowInformationMessageTranslated(string message)
        {
            UI.ShowInformationMessage(message);
        }

        protected void ShowErrorMessageTranslated(string message)
        {
            UI.ShowErrorMessage(message);
        }

        protected void ShowWarningMessageTranslated(string message)
        {
            UI.ShowWarningMessage(message);
        }

        protected virtual bool TimeOutEnabled { get { return true; } }

        /// <summary>
        /// Throws a plain Exception; for example Assert(count &gt; 0, "count") with count 0 throws
        /// with message "Assert error: count".
        /// </summary>
        public void Assert(bool condition, string message)
        {
            if (!condition)
                throw new Exception("Assert error: " + message);
        }
        #endregion

        #region Customization-related Members

        protected virtual bool CustomizationEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// When AL.ProtectedFields is null the getter hands back a new empty dictionary that is not
        /// stored in AL, while the setter stores an empty dictionary in place of null, so AL never
        /// receives null through this property.
        /// </summary>
        public Dictionary<string, object> ProtectedFields
        {
            get
            {
                if (AL.ProtectedFields == null)
                    return new Dictionary<string, object>();
                else
                    return AL.ProtectedFields;
            }
            set
            {
                if (value == null)
                    AL.ProtectedFields = new Dictionary<string, object>();
                else
                    AL.ProtectedFields = value;
            }
        }

        protected void SetupCustomizationForPage(string screenID, IMScreenCustomizationServices screen)
        {
            if (AL.CustomizationManager != null)
            {
                // The returned info is used without a null check, both by the screen and by
                // SetupProtectedFields.
                var pInfo = AL.CustomizationManager.GetCustomizationForPage(screenID);
                screen.SetupCustomization(pInfo, this);

                SetupProtectedFields(pInfo);

                // With a null screen id the customization is still applied to the screen, but it
                // is not registered, so later customization events for it are not dispatched.
                if (screenID != null)
                {
                    // Dictionary.Add throws on an existing key, so earlier entries are removed
                    // first; loading the same screen id again replaces its screen and page info.
                    if (AL.CustomScreens.ContainsKey(screenID))
                        AL.CustomScreens.Remove(screenID);

                    if (AL.CustomPageInfo.ContainsKey(screenID))
                        AL.CustomPageInfo.Remove(screenID);

                    AL.CustomScreens.Add(screenID, screen);
                    AL.CustomPageInfo.Add(screenID, pInfo);
                }
            }
        }

        private void SetupProtectedFields(PageCustomizationInfo pInfo)
        {
            // Writes straight into AL.ProtectedFields instead of going through the property, so
            // that dictionary must already exist.
            foreach (var cf in pInfo.CustomFields)
            {
                // A protected field with a null or empty default still gets a non-null placeholder
                // object, so its key is present in AL.ProtectedFields with a value.
                if (cf.IsProtected)
                    AL.ProtectedFields[cf.FieldName] = string.IsNullOrEmpty(cf.DefaultValue) ? new object() : cf.DefaultValue;
            }
        }

        private void RemoveProtectedFields()
        {
            if (AL.CustomizationManager != null)
            {             
                // The page info is fetched again by screen id rather than taken from
                // AL.CustomPageInfo; only protected field names that are present are removed.
                var pInfo = AL.CustomizationManager.GetCustomizationForPage(Screen.Id);
                foreach (var cf in pInfo.CustomFields)
                {
                    if (cf.IsProtected && AL.ProtectedFields.ContainsKey(cf.FieldName))
                        AL.ProtectedFields.Remove(cf.FieldName);
                }
            }
        }

        public Dictionary<string, object> Customization_GetALObjectValues(string screenID)
        {
            // Both AL and this handler are offered as sources for the attribute-based value
            // lookup.
            return AL.CustomizationManager.GetALObjectValuesByAttributes(new object[] { AL, this }, screenID);
        }

        /// <summary>
        /// event does not support data repeaters
        /// </summary>
        /// <param name="screenID"></param>
        /// <param name="eventName"></param>
        /// <param name="targetScreen"></param>
        /// <returns>true - if there are no errors and continue with current functionality
        /// false - if there are erros and we SHOULD NOT continue current functionality</returns>
        public bool Customization_Event(string screenID, string eventName, IMScreenCustomizationServices targetScreen, Action innerDelegate = null)
        {
            // Screens that were never registered return true, meaning the caller goes ahead.
            if (AL.CustomScreens.ContainsKey(screenID))
            {
                Debug.WriteLine(screenID + "_" + eventName);
                // The manager receives the stored page info and screen for screenID plus the
                // caller's target screen.
                CustomizationEventResult result = AL.CustomizationManager.HandleCustomizationEvent(AL.CustomPageInfo[screenID], 
                    eventName, AL.CustomScreens[screenID], this, targetScreen);

                //If null, means there is not such event
                if (result == null)
                    return true;

                // Without a callback, message boxes are shown and the method returns at once, and
                // YESNO_MB returns the user's answer directly. With a callback, INFO_MB, WARN_MB
                // and YESNO_MB hand innerDelegate to the box and return false, so the caller stops
                // and any continuation runs in that callback; for example WARN_MB shows a warning
                // box carrying innerDelegate and returns false.
                if (innerDelegate == null)
                {
                    //NOT CALLBACK FROM MESSAGEBOX
                    switch (result.ResultType)
                    {
                        //If there are errors we should not accept the event functionality
                        case CustomizationEventResultType.ERROR:
                            UI.ShowErrorMessage(result.Message);
                            return false;
                        //If there are no errors and there are no messages
                        // we can accept the event functionality
                        case CustomizationEventResultType.OK:
                            return true;
                        //In all other cases show a message requested by the customization
                        // but continue screen workflow
                        case CustomizationEventResultType.INFO:
                            UI.ShowInformationMessage(result.Message);
                            return true;
                        case CustomizationEventResultType.INFO_MB:
                            UI.ShowInformationMessageBox(result.Message);
                            return true;
                        case CustomizationEventResultType.WARN_MB:
                            UI.ShowWarningMessageBox(result.Message);
                            return true;
                        case CustomizationEventResultType.WARN:
                            UI.ShowWarningMessage(result.Message);
                            return true;
                        case CustomizationEventResultType.YESNO_MB:
                            return UI.ShowYesNoMessageBox(result.Message);
                        case CustomizationEventResultType.ERROR_MB:
                            UI.ShowErrorMessageBox(result.Message);
                            return false;

                    }
                    // Result types not listed above leave the event allowed.
                    return true;
                }
                else
                {
                    // ERROR and ERROR_MB return false in both branches, and ERROR_MB is never
                    // given innerDelegate.
                    switch (result.ResultType)
                    {
                        //If there are errors we should not accept the event functionality
                        case CustomizationEventResultType.ERROR:
                            UI.ShowErrorMessage(result.Message);
                            return false;
                        //If there are no errors and there are no messages
                        // we can accept the event functionality
                        case CustomizationEventResultType.OK:
                            return true;
                        case CustomizationEventResultType.INFO:
                            UI.ShowInformationMessage(result.Message);
                            return true;
                        case CustomizationEventResultType.INFO_MB:
                            UI.ShowInformationMessageBox(result.Message, innerDelegate);
                            return false;
                        case CustomizationEventResultType.WARN_MB:
                            UI.ShowWarningMessageBox(result.Message, innerDelegate);
                            return false;
                        case CustomizationEventResultType.WARN:
                            UI.ShowWarningMessage(result.Message);
                            return true;
                        case CustomizationEventResultType.YESNO_MB:
                            //Display the callback which will continue the processing of the event with the user's choice
                            UI.ShowYesNoMessageBox(result.Message, innerDelegate);
                            return false;
                        case CustomizationEventResultType.ERROR_MB:
                            // An error blocks the action, so nothing goes on after the box closes.
                            UI.ShowErrorMessageBox(result.Message);
                            return false;
                    }
                    // As in the branch without a callback, unlisted result types return true.
                    return true;
                }
            }
            return true;
        }

        /// <summary>
        /// internal data repeater event
        /// </summary>
        /// <param name="screenID"></param>
        /// <param name="eventName"></param>
        /// <returns>the result of the customization event, or null if the screen is not customized</returns>
        public List<string> Customization_InternalDataRepeaterEvent(string screenID, string eventName)
        {
            // Returns null for an unregistered screen; otherwise the list comes straight from the
            // customization manager.
            if (AL.CustomScreens.ContainsKey(screenID))
            {
                Debug.WriteLine(screenID + "_" + eventName);
                return AL.CustomizationManager.HandleDataRepeaterInternalCustomizationEvent(AL.CustomPageInfo[screenID],
                    eventName, AL.CustomScreens[screenID], this);
            }
            return null;
        }

        #endregion

    }

}
