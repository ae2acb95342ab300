/*
 * Drives a monitor screen that shows operations from PDCService next to the current server date
 * and time of day, and tracks the focused row. Automatic time-out is disabled for this screen;
 * logout clears the employee on AL and closes it.
 */
using System;
using System.Collections.Generic;
using AppLogicBaseCustomization;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using BXPPSMobilePDCData;

namespace PeltaLio.Events {
	public class WorkshopMonitorEvents : EventsBase, IWorkshopMonitorEvents {
		[CustomExposedProperty("SelectedItem")]
		private Operation SelectedOperation { get; set; }
		protected IWorkshopMonitorScreen Screen { get { return (IWorkshopMonitorScreen)base.Screen; } }
		protected override bool TimeOutEnabled { get { return false; } }
		public WorkshopMonitorEvents(IWorkshopMonitorScreen screen) : base(screen) {
		}
		public override void OnLoad() {
			try {
				base.OnLoad();
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		public override void OnUnload() {
			try {
				base.OnUnload();
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		public override void OnTimeOut() {
			try {
				AL.QCTimeOut();
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		/// <summary>
		/// Has no catch, so service errors reach the caller. Server time is read once, so date and
		/// time of day match: 14:30 gives that day's midnight and 14:30:00.
		/// </summary>
		public void OnRefreshRecords() {
			using (PDCService service = new PDCService()) {
				List<Operation> data = service.Instance.QueryOperationsForProductionMonitor(BLRequestCtx);
				DateTime serverTime = AL.ServerTime;
				Screen.SetDataSource(
					data, 
					serverTime.Date, 
					serverTime - serverTime.Date);
			}
		}
		public void OnLogoutPressed() {
			try {
				AL.Employee = null;
				Screen.Close();
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
		public void OnFocusedChanged(object item) {
			try {
				SelectedOperation = item as Operation;
			}
			catch (Exception ex) {
				UI.HandleException(ex);
			}
		}
	}
}
