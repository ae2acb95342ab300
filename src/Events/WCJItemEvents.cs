/*
 * Drives the screen that creates or edits one work-center journal entry, held in
 * AL.SelectedWorkCenterJournalEntry. Load fills the reason and entry-type pickers, then either
 * resets the form or refills it from the existing entry, using OnWorkCenterCodeScanned to look up
 * its work center. The chosen work center is kept in ScannedWorkCenter, set by scanning or by the
 * chooser. Done requires a work center, a reason and an entry type before it copies the form onto
 * the shared entry and saves it through the PDC service.
 */
using System;
using System.Collections.Generic;

using AppLogicBaseCustomization;
using AppLogicBaseInterfaces;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using BXPPSMobilePDCData;

namespace PeltaLio.Events
{
    public class WCJItemEvents : EventsBase, IWCJItemEvents
    {
        /// <summary>
        /// Null whenever no valid work center is chosen: on an empty scan, on a failed lookup, or
        /// before any choice. Done refuses to save while it is null.
        /// </summary>
        internal WorkCenter ScannedWorkCenter { get; set; }

        protected new IWCJItemScreen Screen
        {
            get { return (IWCJItemScreen)(base.Screen); }
        }

        public WCJItemEvents(IWCJItemScreen screen) : base(screen)
        {
        }

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();

                using (var service = new PDCService())
                {
                    // Reasons come from the service. Entry types are a fixed pair with codes "I"
                    // and "E" and translated display names.
                    var reasons = service.Instance.QueryWCJReasons(BLRequestCtx, "1");
                    var entryTypes = new List<WCJReason>(
                        new[]
                            {
                                new WCJReason {Code = "I", Name = UI.TranslateText("Idle")},
                                new WCJReason {Code = "E", Name = UI.TranslateText("Error")}
                            }
                        );
                    Screen.SetReasonsAndEntryTypesDataSource(reasons, entryTypes);
                }

                if (string.IsNullOrEmpty(AL.SelectedWorkCenterJournalEntry.Code)) //i.e. it's not a modification
                {
                    Screen.ClearWorkCenterField();
                    Screen.SelectEntryType(null);
                    Screen.SelectReason(null);
                    Screen.SetCommentField("");
                    // The info field shows the logged-in employee's name, today's date, and the
                    // time of day as a TimeSpan from midnight, so at 14:30 it holds 14 hours 30
                    // minutes.
                    Screen.SetInfoField(UI.TranslateText("NameFormatUniversal", AL.Employee.FirstName, AL.Employee.LastName), DateTime.Today, DateTime.Now - DateTime.Today);
                }
                else //i.e. the user selected an exsting WC Journal item from the WCJList Screen
                {
                    // Reusing the scan handler sets ScannedWorkCenter. If the stored code no
                    // longer resolves, the user sees the not-found error and the field stays
                    // empty.
                    OnWorkCenterCodeScanned(AL.SelectedWorkCenterJournalEntry.WorkCenterCode);
                    Screen.SelectEntryType(AL.SelectedWorkCenterJournalEntry.EntryTypeCode);
                    Screen.SelectReason(AL.SelectedWorkCenterJournalEntry.ReasonCode);
                    Screen.SetCommentField(AL.SelectedWorkCenterJournalEntry.Comment);
                    using (new PDCService())
                    {
                        Screen.SetInfoField(UI.TranslateText("NameFormatUniversal", AL.SelectedWorkCenterJournalEntry.EmployeeFirstName, AL.SelectedWorkCenterJournalEntry.EmployeeLastName), 
                            AL.SelectedWorkCenterJournalEntry.Date, AL.SelectedWorkCenterJournalEntry.Time);
                    }
                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Time-out is handed to AL, which is given the work-center login screen.
        /// </summary>
        public override void OnTimeOut()
        {
            AL.TimeOut(AL.WCLoginScreen);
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

        #region IWCJItemEvents Members
        /// <summary>
        /// Nothing is done on activation.
        /// </summary>
        public void OnActivate()
        {
            try
            {
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnWorkCenterCodeScanned(string workCenterCode)
        {
            try
            {
                // An empty code clears the selection without a message.
                if (string.IsNullOrEmpty(workCenterCode))
                {
                    ScannedWorkCenter = null;
                    return;
                }
                using (var service = new PDCService())
                {
                    ScannedWorkCenter = service.Instance.GetWorkCenterByWorkCenterCode(BLRequestCtx, workCenterCode);
                    // An unknown code clears the field, refocuses it and reports the code;
                    // ScannedWorkCenter stays null.
                    if (ScannedWorkCenter == null)
                    {
                        Screen.ClearWorkCenterField();
                        Screen.FocusOnWorkCenterField();
                        ShowErrorMessage("NoWorkCenterFoundForCode", workCenterCode);
                        return;
                    }
                    Screen.FillWorkCenter(ScannedWorkCenter);
                }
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

        public void OnOpenWorkCenterCFL()
        {
            try
            {
                var workCenters = GetAllWorkCenters();
                // The chooser lists all work centers with the current one preselected. Its pick
                // comes back through OnItemSelectedByChooser under the same kind-name id.
                UI.NewSimpleChooserScreen(Screen, workCenters, ScannedWorkCenter,
                                          SimpleChooserKind.WorkCenter, SimpleChooserKind.WorkCenter.ToString());
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        private List<WorkCenter> GetAllWorkCenters()
        {
            List<WorkCenter> workCenters;
            using (var service = new PDCService())
            {
                workCenters = service.Instance.GetAllWorkCenters(BLRequestCtx);
            }
            return workCenters;
        }

        public void OnItemSelectedByChooser(string id, object item)
        {
            try
            {
                // Only picks tagged with the WorkCenter id are handled. An item that is not a
                // WorkCenter becomes null through the as cast.
                if (id == SimpleChooserKind.WorkCenter.ToString())
                {
                    ScannedWorkCenter = item as WorkCenter;
                    Screen.FillWorkCenter(item as WorkCenter);
                }
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnDonePressed(WCJReason reason, WCJReason entryType, string text)
        {
            try
            {
                // Checks run in the order work center, reason, entry type, and the first missing
                // value stops the save.
                if (ScannedWorkCenter == null)
                {
                    ShowErrorMessage("PleaseSelectAValidWorkCenterFirst");
                    return;
                }

                if (reason == null)
                {
                    ShowErrorMessage("PleaseSelectAReasonFirst");
                    return;
                }

                if (entryType == null)
                {
                    ShowErrorMessage("PleaseSelectAnEntryTypeFirst");
                    return;
                }

                // The form values are written onto the shared entry object before the service
                // call, so they stay on it even if the save throws.
                AL.SelectedWorkCenterJournalEntry.Comment = text;
                AL.SelectedWorkCenterJournalEntry.ReasonCode = reason.Code;
                AL.SelectedWorkCenterJournalEntry.EntryTypeCode = entryType.Code;
                AL.SelectedWorkCenterJournalEntry.WorkCenterCode = ScannedWorkCenter.Code;

                using (var service = new PDCService())
                {
                    // The same call saves both new entries, which have no Code, and existing ones;
                    // the message and close follow only if it returns.
                    service.Instance.CreateOrUpdateWCJItem(BLRequestCtx, AL.SelectedWorkCenterJournalEntry);
                }

                ShowInformationMessage("EntrySuccessfullyCreated");

                Screen.CloseScreen();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        #endregion
    }
}
