/*
 * Lists work center tickets and leads to the item screen. OnActivate reloads the list through
 * QueryWCTItems on each activation, so entries saved on the item screen appear on return. The
 * screen reports the selected row through OnSelectedItemChanged into SelectedEntry. New and Modify
 * set AL.SelectedWorkCenterTicket, which the item screen reads, while Close sends a copy of the
 * entry marked closed. Admin rights, taken from IsWorkcenterAdmin, widen what an employee may do.
 */
using System;
using System.Collections.Generic;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using BXPPSMobilePDCData;

namespace PeltaLio.Events
{
    public class WCTListEvents : EventsBase ,IWCTListEvents
    {
        protected new IWCTListScreen Screen
        {
            get { return (IWCTListScreen)base.Screen; }
        }

        /// <summary>
        /// Holds the row last reported by the screen; it is null until a selection arrives.
        /// </summary>
        private WCTItem SelectedEntry { get; set; }

        public WCTListEvents(IWCTListScreen screen)
            : base(screen)
        {
        }

        public override void OnLoad()
        {
            try
            {
                base.OnLoad();

                // Employees who are not work center admins do not get the close button.
                if (!AL.Employee.IsWorkcenterAdmin)
                    Screen.HideCloseButton();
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

        public void OnActivate()
        {
            try
            {
                ReloadDataSource();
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
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }


        public void OnBackPressed()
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

        public void OnNewPressed()
        {
            try
            {
                // Only the employee number is set here. The item screen treats an empty Code as a
                // new ticket and starts with a blank form.
                AL.SelectedWorkCenterTicket = new WCTItem()
                    {
                        EmployeeID = AL.Employee.EmpNumber
                    };

                UI.NewWCTItemScreen();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnModifyPressed()
        {
            try
            {
                if (SelectedEntry == null)
                {
                    ShowErrorMessage("PleaseSelectAnEntryFirst");
                    return;
                }
                // Closed entries cannot be edited by anyone.
                if (SelectedEntry.IsClosed)
                {
                    ShowErrorMessage("EntryAlreadyClosed");
                    return;
                }

                // Non-admins may modify only their own entries, and admins may modify any open
                // entry.
                if (!AL.Employee.IsWorkcenterAdmin && SelectedEntry.EmployeeID != AL.Employee.EmpNumber)
                {
                    ShowErrorMessage("YouDoNotHaveRightsToModifyThisEntry");
                    return;
                }

                AL.SelectedWorkCenterTicket = SelectedEntry;

                UI.NewWCTItemScreen();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        public void OnClosePressed()
        {
            try
            {
                if (SelectedEntry == null)
                {
                    ShowErrorMessage("PleaseSelectAnEntryFirst");
                    return;
                }

                if (SelectedEntry.IsClosed)
                {
                    ShowErrorMessage("EntryAlreadyClosed");
                    return;
                }

                using (PDCService service = new PDCService())
                {
                    // Builds a new object with IsClosed set to true instead of changing
                    // SelectedEntry. The shown row changes only when ReloadDataSource replaces the
                    // list.
                    var update = new WCTItem()
                        {
                            Code = SelectedEntry.Code,
                            Comment = SelectedEntry.Comment,
                            Date = SelectedEntry.Date,
                            EmployeeID = SelectedEntry.EmployeeID,
                            EntryTypeCode = SelectedEntry.EntryTypeCode,
                            IsClosed = true,
                            Time = SelectedEntry.Time,
                            WorkCenterCode = SelectedEntry.WorkCenterCode
                        };

                    service.Instance.CreateOrUpdateWCTItem(BLRequestCtx, update);
                }

                ShowInformationMessage("EntryIsClosed");
                ReloadDataSource();
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }


        public void OnSelectedItemChanged(WCTItem item)
        {
            try
            {
                SelectedEntry = item;
            }
            catch (Exception exc)
            {
                UI.HandleException(exc);
            }
        }

        /// <summary>
        /// Replaces the whole list data source with a fresh query each time.
        /// </summary>
        private void ReloadDataSource()
        {
            using (PDCService service = new PDCService())
            {
                List<WCTItem> list = service.Instance.QueryWCTItems(BLRequestCtx);

                Screen.SetListDataSource(list);
            }
        }
    }
}
