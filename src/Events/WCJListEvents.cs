/*
 * Lists work-center journal entries and passes a chosen or new entry to the item screen through
 * AL.SelectedWorkCenterJournalEntry. The list is reloaded from the PDC service on every activation
 * and after an entry is closed. The focused row is kept in SelectedEntry. Modify and close both
 * need a selected entry that is still open; modify also needs admin rights or ownership of the
 * entry. Close saves a copy of the entry flagged as closed.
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
    public class WCJListEvents : EventsBase, IWCJListEvents
    {
        protected new IWCJListScreen Screen
        {
            get { return (IWCJListScreen)(base.Screen); }
        }

        #region Custom event-involved custom exposed properties
        /// <summary>
        /// Set only by OnSelectedItemChanged and null until a row is selected.
        /// </summary>
        private WCJItem SelectedEntry { get; set; }

        #endregion 

        public WCJListEvents(IWCJListScreen screen)
            : base(screen)
        {
        }

        public override void OnLoad()
        {
            try
            {
                 base.OnLoad();
                // Non-admins lose the close button; OnClosePressed itself does not check admin
                // rights.
                if(!AL.Employee.IsWorkcenterAdmin)
                    Screen.HideCloseButton();
             }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public override void OnTimeOut()
        {
            AL.TimeOut(AL.WCLoginScreen);
        }

        public void OnActivate()
        {
            try
            {
                // Reloading on every activation makes the list show changes saved on the item
                // screen once the user returns.
                ReloadDataSource();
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

        #region IWCJListEvents Members
        public void OnBackPressed()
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

        public void OnNewPressed()
        {
            try
            {
                // The new entry has no Code, which the item screen treats as a new entry rather
                // than a modification.
                AL.SelectedWorkCenterJournalEntry = new WCJItem { EmployeeID = AL.Employee.EmpNumber, ReasonCode = "N", EntryTypeCode = "N" };  // The value "N" - stands for "None"
                UI.NewWCJItemScreen();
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
                // Admins may modify any open entry; other employees only entries whose EmployeeID
                // equals their own number.
                if (!AL.Employee.IsWorkcenterAdmin && SelectedEntry.EmployeeID != AL.Employee.EmpNumber)
                {
                    ShowErrorMessage("YouDoNotHaveRightsToModifyThisEntry");
                    return;
                }
                // The list's own item object is handed over, so the item screen edits it in place.
                AL.SelectedWorkCenterJournalEntry = SelectedEntry;
                UI.NewWCJItemScreen();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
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
                using (var service = new PDCService())
                {
                    // Closing saves a copy flagged as closed instead of changing SelectedEntry, so
                    // the listed object changes only after the reload.
                    var closedItem = new WCJItem
                    {
                        Code = SelectedEntry.Code,
                        Comment = SelectedEntry.Comment,
                        Date = SelectedEntry.Date,
                        EmployeeID = SelectedEntry.EmployeeID,
                        EntryTypeCode = SelectedEntry.EntryTypeCode,
                        ReasonCode = SelectedEntry.ReasonCode,
                        IsClosed = true,
                        Time = SelectedEntry.Time,
                        WorkCenterCode = SelectedEntry.WorkCenterCode
                    };
                    // The copy keeps the entry's Code, so the save targets the existing entry.
                    service.Instance.CreateOrUpdateWCJItem(BLRequestCtx, closedItem);
                }
                ShowInformationMessage("EntryIsClosed");
                ReloadDataSource();
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        public void OnSelectedItemChanged(WCJItem item)
        {
            try
            {
                SelectedEntry = item;
            }
            catch (Exception ex)
            {
                UI.HandleException(ex);
            }
        }

        /// <summary>
        /// Has no exception handling of its own; both callers wrap it in try/catch.
        /// </summary>
        private void ReloadDataSource()
        {
            using (PDCService service = new PDCService())
            {
                List<WCJItem> workCenterItems = service.Instance.QueryWCJItems(BLRequestCtx);
                Screen.SetListDataSource(workCenterItems);
            }
        }
        #endregion
    }
}
