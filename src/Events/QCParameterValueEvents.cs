/*
 * Edits the value of one QC parameter, AL.QCSelectedParameter, chosen on the results screen. The
 * screen shows the selected operation and parameter and the parameter's value with its type and
 * valid values. Modify reads the value back from the screen, marks the parameter processed and
 * refreshes its row through AL.QCResultsScreen before closing. Set next does the same and then
 * moves to the first parameter in AL.QCOperationParameters that is not yet processed, closing once
 * none is left. The parameter objects are shared with the results screen's list, so changes made
 * here are posted from there.
 */
using System;
using System.Linq;
using PeltaLio.Screens;
using BXPPSMobilePDCData;
using AppLogicBaseCustomization;
using PeltaLio.EventInterfaces;

namespace PeltaLio.Events
{
    public class QCParameterValueEvents : EventsBase, IQCParameterValueEvents
    {
        [CustomExposedProperty("SelectedItem")]
        private OperationParameter SelectedOperationParam { get; set; }
        protected IQCParameterValueScreen Screen
        {
            get
            {
                return (IQCParameterValueScreen)base.Screen;
            }
        }
        public QCParameterValueEvents(IQCParameterValueScreen screen)
            : base(screen)
        {
        }
        public override void OnLoad()
        {
            try
            {
                base.OnLoad();
                Screen.SetOperationField(AL.QCSelectedOperation);
                Screen.SetParameterField(AL.QCSelectedParameter);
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
                // Refills the value from the stored parameter on each activation, so the screen
                // shows what is stored rather than any unconfirmed input.
                Screen.SetValue(AL.QCSelectedParameter.Value, AL.QCSelectedParameter.Type, AL.QCSelectedParameter.ValidValues);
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
                Screen.SetValue(AL.QCSelectedParameter.Value, AL.QCSelectedParameter.Type, AL.QCSelectedParameter.ValidValues);
                base.OnUnload();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }
        public override void OnTimeOut()
        {
            try
            {
                AL.QCTimeOut();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }
        public void OnModifyPressed()
        {
            try
            {
                // The value is stored and the parameter marked processed before the results list
                // is refreshed, so the list shows both.
                AL.QCSelectedParameter.Value = Screen.GetValue(AL.QCSelectedParameter.Type);
                AL.QCSelectedParameter.IsProcessed = true;
                AL.QCResultsScreen.RefreshParameter(AL.QCSelectedParameter);
                Screen.CloseScreen();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }
        public void OnCancelPressed()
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
        public void OnFocusedChanged(object item)
        {
            try
            {
                // Set from the focused entry; an entry of another type leaves it null.
                SelectedOperationParam = item as OperationParameter;
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }
        public void OnSetNextPressed()
        {
            // Read through GetValue, as OnModifyPressed does, so both buttons store the same value.
            AL.QCSelectedParameter.Value = Screen.GetValue(AL.QCSelectedParameter.Type);
            AL.QCSelectedParameter.IsProcessed = true;
            AL.QCResultsScreen.RefreshParameter(AL.QCSelectedParameter);

            // Takes the first unprocessed parameter in list order. The current parameter was just
            // marked processed, so it cannot be picked again; for example, with parameters 1 and 3
            // processed and 2 and 4 not, parameter 2 comes next.
            OperationParameter nextParam = AL.QCOperationParameters.Where(w => w.IsProcessed == false).FirstOrDefault();

            // With every parameter processed, the screen closes as Modify would.
            if (nextParam == null)
            {
                Screen.CloseScreen();
            }
            else
            {
                AL.QCSelectedParameter = nextParam;
                // The newly selected parameter's row is refreshed on the results screen as well.
                AL.QCResultsScreen.RefreshParameter(AL.QCSelectedParameter);
                // The screen stays open and is refilled for the next parameter instead of being
                // reopened.
                Screen.SetOperationField(AL.QCSelectedOperation);
                Screen.SetParameterField(AL.QCSelectedParameter);
                Screen.SetValue(AL.QCSelectedParameter.Value, AL.QCSelectedParameter.Type, AL.QCSelectedParameter.ValidValues);
            }
        }
    }
}
