/*
 * Creates or edits the work center ticket held in AL.SelectedWorkCenterTicket. OnLoad loads the
 * entry types, then either clears the form for a ticket without Code or fills it from the ticket,
 * reusing OnWorkCenterCodeScanned for the work center lookup. The chosen work center is kept in
 * ScannedWorkCenter, which is set either by a scan or by the chooser callback. Done requires a
 * work center and an entry type before writing the comment, type and work center code onto the
 * ticket and sending it through CreateOrUpdateWCTItem.
 */
using System;
using System.Collections.Generic;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using BXPPSMobilePDCData;

namespace PeltaLio.Events
{
    public class WCTItemEvents : EventsBase, IWCTItemEvents
    {
        /// <summary>
        /// Null until a valid code is scanned or chosen. An empty or unknown code sets it back to
        /// null, which Done rejects.
        /// </summary>
        internal WorkCenter ScannedWorkCenter { get; set; }

        protected new IWCTItemScreen Screen
        {
            get { return (IWCTItemScreen)base.Screen; }
        }
        public WCTItemEvents(IWCTItemScreen screen)
            : base(screen)
        {
        }

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();

                using (PDCService service = new PDCService())
                {
                    List<WCTTicketType> tickets = service.Instance.QueryWCTTickets(BLRequestCtx, "1");

                    Screen.SetEntryTypesDataSource(tickets);
                }                

                // An empty Code marks a new ticket. The info line then shows the logged-in
                // employee, today's date and the time since midnight; for example, at 14:30 that
                // is a span of 14:30:00.
                if (string.IsNullOrEmpty(AL.SelectedWorkCenterTicket.Code))
                {
                    Screen.ClearWorkCenterField();
                    Screen.SelectEntryType(null);
                    Screen.SetCommentField("");
                    Screen.SetInfoField(UI.TranslateText("NameFormatUniversal", AL.Employee.FirstName, AL.Employee.LastName), DateTime.Today, DateTime.Now - DateTime.Today);
                }
                else 
                {
                    // Runs the same lookup as a scan, so ScannedWorkCenter is filled from the
                    // stored code before Done is pressed.
                    OnWorkCenterCodeScanned(AL.SelectedWorkCenterTicket.WorkCenterCode);
                    Screen.SelectEntryType(AL.SelectedWorkCenterTicket.EntryTypeCode);
                    Screen.SetCommentField(AL.SelectedWorkCenterTicket.Comment);

                    using (PDCService service = new PDCService())
                    {
                        Screen.SetInfoField(UI.TranslateText("NameFormatUniversal", AL.SelectedWorkCenterTicket.EmployeeFirstName, AL.SelectedWorkCenterTicket.EmployeeLastName), AL.SelectedWorkCenterTicket.Date,
                                AL.SelectedWorkCenterTicket.Time);
                    }
                }
                
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public override void OnTimeOut()
        {
            // A timeout returns to the WC login screen stored in AL.WCLoginScreen.
            AL.TimeOut(AL.WCLoginScreen);
        }

        public override void OnUnload()
        {
            try
            {
                base.OnUnload();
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
                
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnWorkCenterCodeScanned(string workCenterCode)
        {
            try
            {
                if (string.IsNullOrEmpty(workCenterCode))
                {
                    ScannedWorkCenter = null;
                    return;
                }

                using (var service = new PDCService())
                {
                    ScannedWorkCenter = service.Instance.GetWorkCenterByWorkCenterCode(BLRequestCtx, workCenterCode);

                    // For an unknown code, the field is cleared and refocused before the error is
                    // shown.
                    if (ScannedWorkCenter == null)
                    {
                        Screen.ClearWorkCenterField();
                        Screen.FocusOnWorkCenterField();
                        ShowErrorMessage("NoWorkCenterFoundForCode", workCenterCode);
                    }
                    else
                    {
                        Screen.FillWorkCenter(ScannedWorkCenter);
                    }
                }
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnCancelPressed()
        {
            try
            {
                Screen.CloseScreen();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnOpenWorkCenterCFL()
        {
            try
            {
                List<WorkCenter> wcList = GetAllWorkCenters();

                // Opens a chooser over all work centers and passes the current ScannedWorkCenter.
                // The kind's string is the id that OnItemSelectedByChooser compares.
                UI.NewSimpleChooserScreen(this.Screen, wcList, ScannedWorkCenter, SimpleChooserKind.WorkCenter,
                   SimpleChooserKind.WorkCenter.ToString());
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        private List<WorkCenter> GetAllWorkCenters()
        {
            List<WorkCenter> list;

            using (var service = new PDCService())
            {
                list = service.Instance.GetAllWorkCenters(BLRequestCtx);
            }
            return list;
        }

        public void OnItemSelectedByChooser(string id, object item)
        {
            try
            {
                if (id == SimpleChooserKind.WorkCenter.ToString())
                {
                    // Results from other chooser ids are ignored. The item is cast with as, so an
                    // item of another type leaves ScannedWorkCenter null.
                    ScannedWorkCenter = item as WorkCenter;
                    Screen.FillWorkCenter(item as WorkCenter);
                }

            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnDonePressed(WCTTicketType ticketType, string text)
        {
            try
            {
                if (ScannedWorkCenter == null)
                {
                    ShowErrorMessage("PleaseSelectAValidWorkCenterFirst");
                    return;
                }

                if (ticketType == null)
                {
                    ShowErrorMessage("PleaseSelectAnEntryTypeFirst");
                    return;
                }

                // The ticket is changed only after both checks pass. For an edited ticket this is
                // the same object the list screen selected.
                AL.SelectedWorkCenterTicket.Comment = text;
                AL.SelectedWorkCenterTicket.EntryTypeCode = ticketType.Code;

                AL.SelectedWorkCenterTicket.WorkCenterCode = ScannedWorkCenter.Code;

                using (PDCService service = new PDCService())
                {
                    service.Instance.CreateOrUpdateWCTItem(BLRequestCtx, AL.SelectedWorkCenterTicket);
                }

                ShowInformationMessage("EntrySuccessfullyCreated");
                // The list screen reloads on its next activation, so the saved entry shows there.
                Screen.CloseScreen();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }
    }
}
