/*
 * Drives the approve screen through TestUI against an InMemoryPDCServices server. Each test seeds
 * the server data, logs employee 7 in, opens the approve screen, then raises screen events and
 * checks the calls recorded on the screens, the messages shown and what the server received. The
 * listed bookings come from the list last passed to SetPDCBookingDataSource, so every filter
 * change is followed by OnRefreshPDCBookings before the list is read. Modify, Details and Complete
 * lead on to the stop job and job confirmation screens, and the end of that path is checked in the
 * server's Approvals or PDCBookings lists and in the screen the UI went back to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BXPPSMobilePDCData;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using PeltaLio.Stubs;
using Xunit;

namespace PeltaLio.Tests
{
	public class ApproveTests
	{
		// the server's day, as AppLogic reads it (server time in UTC), and a start two hours back on a whole minute
		static readonly DateTime Today = DateTime.Now.ToUniversalTime().Date;
		/// <summary>
		/// Integer division of the ticks drops seconds and fractions, so 10:37:45.3 becomes
		/// 10:37:00 and then 08:37:00, and a booking time built from it has no seconds part.
		/// </summary>
		static readonly DateTime TwoHoursAgo = new DateTime(DateTime.UtcNow.Ticks / TimeSpan.TicksPerMinute * TimeSpan.TicksPerMinute).AddHours(-2);

		/// <summary>
		/// OP1 gets scanned ID 1001 and production order entry 50, and any other operation gets
		/// 1002 and 60, the same pairs as the operations added in OpenApprove; every booking is
		/// dated Today at 01:00 and is modifiable unless a test changes that.
		/// </summary>
		static PDCBooking Booking(string code, string operation, string workCenter, int employee, PDCPostingCodes postingCode, decimal completed = 0, decimal rejected = 0)
		{
			return new PDCBooking { Code = code, ProductionOrderOperationID = operation, ScannedOperationID = operation == "OP1" ? "1001" : "1002",
				WorkCenterCode = workCenter, EmployeeID = employee, PDCBookingCode = postingCode, Date = Today, Time = TimeSpan.FromHours(1),
				CompletedQuantity = completed, RejectedQuantity = rejected, ProductionOrderDocEntry = operation == "OP1" ? 50 : 60, IsModifiable = true };
		}

		/// <summary>Employee 7 (an approver unless said otherwise) logs in and opens the approve screen from the start screen.</summary>
		static TestUI OpenApprove(bool approver = true, Action<InMemoryPDCServices> more = null)
		{
			// Employees[0] is employee 7, the one LogIn(7) uses, and the added employee 8 follows
			// it at index 1, which the chooser test relies on.
			TestUI ui = TestUI.Start(s =>
			{
				s.Employees[0].CanApproveJobs = approver;
				s.Employees.Add(new Employee { EmpNumber = 8, FirstName = "Bob", LastName = "Lee", CanUsePDCTerminal = true });
				// With both quantity screens skipped, Done on the stop screen leads straight to
				// the job confirmation screen in the tests below.
				s.Configuration.PDCSkipByProductQuantitiesScreen = true;
				s.Configuration.PDCSkipMaterialQuantitiesScreen = true;
				s.WorkCenters.Add(new WorkCenter { Code = "WC1", Name = "Lathe" });
				s.WorkCenters.Add(new WorkCenter { Code = "WC2", Name = "Mill" });
				s.Operations.Add(new Operation { Code = "OP1", ScannedOperationID = "1001", OperationCode = "10", OperationName = "Turn", ProductionOrderDocEntry = 50, ProductionOrderDocNum = "500", MainProductCode = "P1" });
				s.Operations.Add(new Operation { Code = "OP2", ScannedOperationID = "1002", OperationCode = "20", OperationName = "Mill", ProductionOrderDocEntry = 60, ProductionOrderDocNum = "600", MainProductCode = "P2" });
				// B1 is employee 7's completion of 5 with 1 rejected on OP1 at WC1, B2 is employee
				// 8's completion of 3 on OP2 at WC2, and B3 is employee 8's idle start on OP1 at
				// WC2; the more action runs after these are added, so it can change them by index.
				s.PDCBookings.Add(Booking("B1", "OP1", "WC1", 7, PDCPostingCodes.CompleteBooking, 5, 1));
				s.PDCBookings.Add(Booking("B2", "OP2", "WC2", 8, PDCPostingCodes.CompleteBooking, 3));
				s.PDCBookings.Add(Booking("B3", "OP1", "WC2", 8, PDCPostingCodes.StartIdle));
				if (more != null)
					more(s);
			});
			// The approve screen opens with its default filters, which list all three bookings of
			// today.
			ui.LogIn(7);
			ui.NewStartJobScreen();
			ui.Events<IStartJobEvents>().OnApprovePressed();
			return ui;
		}

		static IApproveEvents Approve(TestUI ui) { return ui.Events<IApproveEvents>(); }

		/// <summary>
		/// Reads the list last handed to SetPDCBookingDataSource, so it shows the result of the
		/// latest refresh, not the server's current data.
		/// </summary>
		static List<string> Listed(TestUI ui)
		{
			return ((List<PDCBooking>)ui.Screen<IApproveScreen>().Last("SetPDCBookingDataSource")).Select(b => b.Code).ToList();
		}

		/// <summary>
		/// Passes the very instance from the listed data source, as a selection in the screen's
		/// list would.
		/// </summary>
		static void Select(TestUI ui, string code)
		{
			var listed = (List<PDCBooking>)ui.Screen<IApproveScreen>().Last("SetPDCBookingDataSource");
			Approve(ui).OnSelectedBookingChanged(listed.Single(b => b.Code == code));
		}

		[Fact]
		public void TheListShowsTheBookingsOfTheFilters()
		{
			TestUI ui = OpenApprove();
			Assert.Equal(new[] { "B1", "B2", "B3" }, Listed(ui));

			// Scanned ID 1001 is OP1, so B1 and B3 remain; adding WC2 keeps the operation filter
			// and leaves only B3.
			Approve(ui).OnOperationIDScanned("1001");
			Approve(ui).OnRefreshPDCBookings();
			Assert.Equal(new[] { "B1", "B3" }, Listed(ui));

			Approve(ui).OnWorkCenterCodeScanned("WC2");
			Approve(ui).OnRefreshPDCBookings();
			Assert.Equal(new[] { "B3" }, Listed(ui));
		}

		[Fact]
		public void AnEmployeeWhoCannotApproveSeesOnlyOwnBookings()
		{
			TestUI ui = OpenApprove(approver: false);

			// Without approval rights the employee filter is locked to the logged-in employee, and
			// B1 is the only booking of employee 7.
			Assert.Equal(false, ui.Screen<IApproveScreen>().Last("SetEmployeeFieldEditable"));
			Assert.Equal(7, ((Employee)ui.Screen<IApproveScreen>().Last("FillEmployee")).EmpNumber);
			Assert.Equal(new[] { "B1" }, Listed(ui));
		}

		/// <summary>
		/// Each known value first narrows the list (1002 gives B2, 8 gives B2 and B3, WC1 gives
		/// B1); scanning the unknown 999 must then bring back all three rather than keep the
		/// earlier value.
		/// </summary>
		[Theory]
		[InlineData("Operation", "1002", "NoOperationFound")]
		[InlineData("Employee", "8", "NoEmployeeFoundForID")]
		[InlineData("WorkCenter", "WC1", "NoWorkCenterFoundForCode")]
		public void AnUnknownFilterValueGivesItsMessageClearsTheFieldAndDropsTheFilter(string field, string known, string message)
		{
			TestUI ui = OpenApprove();
			IApproveEvents e = Approve(ui);
			Action<string> scan = field == "Operation" ? e.OnOperationIDScanned : field == "Employee" ? (Action<string>)e.OnEmployeeIDScanned : e.OnWorkCenterCodeScanned;
			scan(known);
			e.OnRefreshPDCBookings();
			Assert.NotEqual(3, Listed(ui).Count);

			scan("999");
			e.OnRefreshPDCBookings();
			// The message key and the scanned value arrive joined by a bar; the count of Clear
			// calls covers every call since the screen opened, so two is the total for the whole
			// test, while focus is set once, for the unknown value.
			Assert.Contains("Error: " + message + "|999", ui.Messages);
			Assert.Equal(2, ui.Screen<IApproveScreen>().Of("Clear" + field + "Field").Count);
			Assert.Single(ui.Screen<IApproveScreen>().Of("FocusOn" + field + "Field"));
			Assert.Equal(new[] { "B1", "B2", "B3" }, Listed(ui));
		}

		[Fact]
		public void TheChoosersSetTheEmployeeAndWorkCenterFilters()
		{
			// B3 is moved to WC1 so that the employee and work center picks together still match
			// one booking.
			TestUI ui = OpenApprove(more: s => s.PDCBookings[2].WorkCenterCode = "WC1");
			ScreenRecorder screen = ui.Screen<IApproveScreen>();
			// The chosen item reaches the approve screen as an OnItemReceivedFromChooser call; the
			// test hands its two arguments back to OnItemSelectedByChooser and refreshes.
			Action pickedAsThePlatformForwardsIt = () =>
			{
				object[] args = screen.Of("OnItemReceivedFromChooser").Last();
				Approve(ui).OnItemSelectedByChooser((string)args[0], args[1]);
				Approve(ui).OnRefreshPDCBookings();
			};

			Approve(ui).OnOpenEmployeeCFL();
			Assert.Equal(new[] { 7, 8 }, ((List<Employee>)screen.Last("SetEmployeeNames")).Select(x => x.EmpNumber));
			// Employees[1] is employee 8, whose bookings are B2 and B3.
			ui.Events<ISimpleChooserEvents>().OnDataSelected(ui.Server.Employees[1]);
			pickedAsThePlatformForwardsIt();
			Assert.Equal(8, ((Employee)screen.Last("FillEmployee")).EmpNumber);
			Assert.Equal(new[] { "B2", "B3" }, Listed(ui));

			Approve(ui).OnOpenWorkCenterCFL();
			// With employee 8 still set, WC1 leaves only B3.
			ui.Events<ISimpleChooserEvents>().OnDataSelected(ui.Server.WorkCenters[0]);
			pickedAsThePlatformForwardsIt();
			Assert.Equal("WC1", ((WorkCenter)screen.Last("FillWorkCenter")).Code);
			Assert.Equal(new[] { "B3" }, Listed(ui));
		}

		[Fact]
		public void DatesStatesAndProductionOrderFilterTheList()
		{
			// B4 to B6 are employee 7's OP2 bookings at WC1: B4 dated yesterday, B5 approved and
			// B6 rejected; the more action runs after B1 to B3 exist, so indexes 3 to 5 are the
			// new ones.
			TestUI ui = OpenApprove(more: s =>
			{
				s.PDCBookings.Add(Booking("B4", "OP2", "WC1", 7, PDCPostingCodes.CompleteBooking));
				s.PDCBookings[3].Date = Today.AddDays(-1);
				s.PDCBookings.Add(Booking("B5", "OP2", "WC1", 7, PDCPostingCodes.CompleteBooking));
				s.PDCBookings[4].ApprovalAccepted = true;
				s.PDCBookings.Add(Booking("B6", "OP2", "WC1", 7, PDCPostingCodes.CompleteBooking));
				s.PDCBookings[5].ApprovalRejected = true;
			});
			IApproveEvents e = Approve(ui);
			// The default filters leave out B4 by its date and B5 and B6 by their states.
			Assert.Equal(new[] { "B1", "B2", "B3" }, Listed(ui));

			e.OnDateFromScanned(Today.AddDays(-1));
			e.OnRefreshPDCBookings();
			Assert.Equal(new[] { "B1", "B2", "B3", "B4" }, Listed(ui));

			// With only the approved and rejected states ticked, the unapproved B1 to B4 drop out.
			e.OnSetUnapprovedChecked(false);
			e.OnSetApprovedChecked(true);
			e.OnSetRejectedChecked(true);
			e.OnRefreshPDCBookings();
			Assert.Equal(new[] { "B5", "B6" }, Listed(ui));

			// Production order 50 is OP1's entry, so with all three states ticked again only B1
			// and B3 of the six match.
			e.OnSetUnapprovedChecked(true);
			e.OnProductionOrderScanned("50");
			e.OnRefreshPDCBookings();
			Assert.Equal(new[] { "B1", "B3" }, Listed(ui));

			// A value that is not a number gives an exception message; an empty value then removes
			// the production order filter, and all six bookings show under the still widened date
			// range.
			e.OnProductionOrderScanned("5x");
			Assert.Contains(ui.Messages, m => m.StartsWith("Exception: "));
			e.OnProductionOrderScanned("");
			e.OnRefreshPDCBookings();
			Assert.Equal(6, Listed(ui).Count);
		}

		[Fact]
		public void ModifyPassesTheChangedBookingThroughTheStopScreenToTheServer()
		{
			// 5400 seconds of machine time is shown as 90 minutes on the stop screen, and B1's own
			// 5 completed and 1 rejected are the starting values.
			TestUI ui = OpenApprove(more: s => s.PDCBookings[0].MachineDuration = 5400);
			Select(ui, "B1");
			Approve(ui).OnModifyPressed();

			Assert.Equal(new object[] { 5m, 1m }, ui.Screen<IStopJobScreen>().Of("SetValues").Last());
			Assert.Equal(90, ui.Screen<IStopJobScreen>().Last("SetTotalMinutesValue"));
			// Done with 8 and 2 replaces those quantities; Done on the confirmation sends the
			// booking to the server's Approvals under its existing code and returns to the approve
			// screen.
			ui.Events<IStopJobEvents>().OnDoneClick(8, 2, false, 0, null, null, true);
			ui.Events<IJobConfirmationEvents>().OnDonePressed();

			PDCBooking sent = ui.Server.Approvals.Single();
			Assert.Equal("B1", sent.Code);
			Assert.Equal(8m, sent.CompletedQuantity);
			Assert.Equal(2m, sent.RejectedQuantity);
			Assert.Same(ui.Screen<IApproveScreen>(), ui.WentBackTo.Last());
			Assert.Contains("Info: PDCBookingHasBeenModified", ui.Messages);
		}

		[Fact]
		public void ApproveSendsTheBookingApproved()
		{
			TestUI ui = OpenApprove(more: s => s.PDCBookings[0].NeedsApprove = true);
			Select(ui, "B1");
			Approve(ui).OnModifyPressed();
			ui.Events<IStopJobEvents>().OnDoneClick(5, 1, false, 0, null, null, true);
			Assert.Equal(true, ui.Screen<IJobConfirmationScreen>().Last("SetApproveButtonVisible"));
			ui.Events<IJobConfirmationEvents>().OnApprovePressed();

			Assert.True(ui.Server.Approvals.Single().ApprovalAccepted);
			// The stub's ApproveOrRejectPDCbooking also replaces the stored booking with the same
			// code, so the stored B1 shows the approval too.
			Assert.True(ui.Server.PDCBookings.Single(b => b.Code == "B1").ApprovalAccepted);
			Assert.Same(ui.Screen<IApproveScreen>(), ui.WentBackTo.Last());
			Assert.Contains("Info: PDCBookingHasBeenApproved", ui.Messages);
		}

		/// <summary>
		/// B3 is an idle start with no quantities, so Details opens the job confirmation screen at
		/// once in view mode, unlike B1 in the last test of this class.
		/// </summary>
		[Fact]
		public void DetailsShowTheBookingAndWriteNothing()
		{
			TestUI ui = OpenApprove();
			Select(ui, "B3");
			Approve(ui).OnDetailsPressed();

			Assert.NotEmpty(ui.Screen<IJobConfirmationScreen>().Of("DisableControlsInViewMode"));
			ui.Events<IJobConfirmationEvents>().OnDonePressed();
			Assert.Empty(ui.Server.Approvals);
			Assert.Equal(3, ui.Server.PDCBookings.Count);
			Assert.Same(ui.Screen<IApproveScreen>(), ui.WentBackTo.Last());
		}

		[Fact]
		public void CompletionOfAStartBookingIsPostedForItsEmployee()
		{
			// B3 is moved to two hours ago, and the date filter is set to that date so B3 stays
			// listed even when two hours back falls on the previous day.
			TestUI ui = OpenApprove(more: s => { s.PDCBookings[2].Date = TwoHoursAgo.Date; s.PDCBookings[2].Time = TwoHoursAgo.TimeOfDay; });
			Approve(ui).OnDateFromScanned(TwoHoursAgo.Date);
			Approve(ui).OnRefreshPDCBookings();
			Select(ui, "B3");
			// The first press fails on the server time call with the message asserted next; the
			// second press, with no failure set, opens the stop screen.
			ui.FailOn = "GetServerTime";
			Approve(ui).OnCompletePressed();
			Assert.Equal("Exception: The server cannot be reached.", ui.Messages.Single());
			Approve(ui).OnCompletePressed();

			ScreenRecorder stop = ui.Screen<IStopJobScreen>();
			Assert.Equal("CompleteJob", stop.Last("SetCaption"));
			// The elapsed time runs from the minute-aligned start to the server's now, so it is
			// 120 minutes plus the dropped seconds and the time the test takes, which the range up
			// to 121 allows for.
			Assert.InRange((int)stop.Last("SetTotalMinutesValue"), 120, 121);
			Assert.Equal(new object[] { TwoHoursAgo.Date, TwoHoursAgo.TimeOfDay }, stop.Of("SetStartDatetimeText").Last());
			ui.Events<IStopJobEvents>().OnDoneClick(4, 0, false, 0, null, null, true);
			ui.Events<IJobConfirmationEvents>().OnDonePressed();

			// Completing a start booking adds a new completion to the server instead of sending an
			// approval: a fourth booking, for employee 8 who made B3 rather than the logged-in
			// employee 7, on B3's work center WC2, with a machine time between 7200 and 7260
			// seconds.
			PDCBooking posted = ui.Server.PDCBookings.Last();
			Assert.Equal(4, ui.Server.PDCBookings.Count);
			Assert.Equal(PDCPostingCodes.CompleteBooking, posted.PDCBookingCode);
			Assert.Equal(8, posted.EmployeeID);
			Assert.Equal("WC2", posted.WorkCenterCode);
			Assert.InRange(posted.MachineDuration, 7200m, 7260m);
			Assert.Contains("Info: PDCBookingHasBeenCreated|1", ui.Messages);
			Assert.Same(ui.Screen<IApproveScreen>(), ui.WentBackTo.Last());
			// The new booking's code shows in the list after the return, so the list was read
			// again from the server.
			Assert.Contains(posted.Code, Listed(ui));
		}
		/// <summary>
		/// From the running jobs screen the opening is checked with
		/// ExecuteProductionOrderOperationSelectionUserQuery and from the start job screen with
		/// StartNewOperationUserQuery; with no answer set, the stub passes the check.
		/// </summary>
		[Theory]
		[InlineData("RunningJobs", null)]
		[InlineData("RunningJobs", "Error")]
		[InlineData("StartJob", "Error")]
		[InlineData("StartJob", "Warning")]
		public void TheApproveScreenOpensWhenTheServerCheckPassesOrItsWarningIsConfirmed(string from, string answer)
		{
			TestUI ui = TestUI.Start(s =>
			{
				s.Operations.Add(new Operation { Code = "OP1", ScannedOperationID = "1001" });
				// Employee 7 gets OP1 as a running operation.
				s.RunningOperations[7] = new List<Operation>(s.Operations);
				if (answer != null)
					s.UserQueryResponses[from == "StartJob" ? "StartNewOperationUserQuery" : "ExecuteProductionOrderOperationSelectionUserQuery"] =
						answer == "Error" ? new Response { Error = "NotYours" } : new Response { Warning = "Sure?" };
			});
			ui.LogIn(7);
			if (from == "StartJob")
			{
				ui.NewStartJobScreen();
				ui.Events<IStartJobEvents>().OnApprovePressed();
			}
			else
			{
				ui.NewRunningJobsScreen();
				ui.Events<IRunningJobsEvents>().OnApprovePressed();
			}
			// An error answer shows its text and keeps the approve screen closed; a warning shows
			// a message box first and opens nothing yet.
			Assert.Equal(answer == null, ui.Opened<IApproveScreen>());
			Assert.Equal(answer == "Error", ui.Messages.Contains("Error: NotYours"));

			if (answer == "Warning")
			{
				// Pressing button 1 records SetMessageBoxAnswer on the start job screen; its
				// second argument is handed back with the OK event, after which the approve screen
				// opens.
				ui.Events<IMessageBoxEvents>().OnButtonPressed(1);
				object[] ok = ui.Screen<IStartJobScreen>().Of("SetMessageBoxAnswer").Single();
				ui.Events<IStartJobEvents>().OnOKAnsweredForUserQueryWarningResponse((string)ok[1]);
				Assert.True(ui.Opened<IApproveScreen>());
			}
		}

		/// <summary>
		/// B2 is made not modifiable here; Complete on B1 fails because B1 is a completion, not a
		/// start booking, and Details on B2 is not among the cases.
		/// </summary>
		[Theory]
		[InlineData("Modify", null, "YouShouldPickAPDCBookingFirst")]
		[InlineData("Details", null, "YouShouldPickAPDCBookingFirst")]
		[InlineData("Complete", null, "YouShouldPickAPDCBookingFirst")]
		[InlineData("Modify", "B2", "SelectedPDCBookingIsNotModifiable")]
		[InlineData("Complete", "B2", "SelectedPDCBookingIsNotModifiable")]
		[InlineData("Complete", "B1", "YouShouldPickAStartJobBooking")]
		public void ABookingActionNeedsASuitableSelection(string action, string code, string message)
		{
			TestUI ui = OpenApprove(more: s => s.PDCBookings[1].IsModifiable = false);
			if (code != null)
				Select(ui, code);
			IApproveEvents e = Approve(ui);
			(action == "Modify" ? e.OnModifyPressed : action == "Details" ? (Action)e.OnDetailsPressed : e.OnCompletePressed)();

			Assert.Equal(new[] { "Error: " + message }, ui.Messages);
			// Each case shows only its one error and opens neither the stop job nor the job
			// confirmation screen.
			Assert.False(ui.Opened<IStopJobScreen>() || ui.Opened<IJobConfirmationScreen>());
		}

		/// <summary>
		/// B3 has no quantities, so Modify goes straight to the job confirmation screen, and Done
		/// there sends B3 as modified.
		/// </summary>
		[Fact]
		public void AModifiedStartBookingSkipsTheStopScreen()
		{
			TestUI ui = OpenApprove();
			Select(ui, "B3");
			Approve(ui).OnModifyPressed();
			Assert.False(ui.Opened<IStopJobScreen>());
			ui.Events<IJobConfirmationEvents>().OnDonePressed();

			Assert.Equal("B3", ui.Server.Approvals.Single().Code);
			Assert.Contains("Info: PDCBookingHasBeenModified", ui.Messages);
		}

		[Fact]
		public void TheServerQuantityCheckBlocksOrWarnsAModification()
		{
			TestUI ui = OpenApprove();
			Select(ui, "B1");
			Approve(ui).OnModifyPressed();
			// The stub reads UserQueryResponses at each call, so setting it after the stop screen
			// has opened takes effect on the next Done.
			ui.Server.UserQueryResponses["JobQuantitiesUserQuery"] = new Response { Error = "TooMany" };
			ui.Events<IStopJobEvents>().OnDoneClick(80, 0, false, 0, null, null, true);
			Assert.Contains("Error: TooMany", ui.Messages);
			Assert.False(ui.Opened<IJobConfirmationScreen>());

			// A warning holds the confirmation screen back and shows its text as the message box's
			// second caption.
			ui.Server.UserQueryResponses["JobQuantitiesUserQuery"] = new Response { Warning = "Sure?" };
			ui.Events<IStopJobEvents>().OnDoneClick(80, 0, false, 0, null, null, true);
			Assert.False(ui.Opened<IJobConfirmationScreen>());
			Assert.Equal("Sure?", ui.Screen<IMessageBoxScreen>().Of("SetCaptions").Last()[1]);
			ui.Events<IMessageBoxEvents>().OnButtonPressed(1);
			// The answer recorded on the stop screen is button 1 with a value that is passed back
			// with the OK event, after which the 80 completed reach the server.
			object[] answer = ui.Screen<IStopJobScreen>().Of("SetMessageBoxAnswer").Single();
			Assert.Equal(1, answer[0]);
			ui.Events<IStopJobEvents>().OnOKansweredForWarningResultedUserQuery((string)answer[1]);
			ui.Events<IJobConfirmationEvents>().OnDonePressed();
			Assert.Equal(80m, ui.Server.Approvals.Single().CompletedQuantity);
		}

		[Fact]
		public void AModificationScalesMaterialsAndByProductsAndSendsUserFieldsAndTheHourBookingSetting()
		{
			TestUI ui = OpenApprove(more: s =>
			{
				// NoRealTimeBooking marks the sent booking as an hour booking, and a
				// QuantityDigits of 2 sets the digits of the scaled quantities.
				s.Configuration.NoRealTimeBooking = true;
				s.AdminInfo.QuantityDigits = 2;
				s.PDCBookings[0].IsPmxManagedWarehouse = true;
				s.PDCBookings[0].Materials.Add(new PDCMaterial { ItemCode = "M1", QuantityBase = 0.33333m, Quantity = 1.66665m });
				s.PDCBookings[0].ByProducts.Add(new PDCProduct { Code = "BP1", QuantityBase = -1 });
			});
			Select(ui, "B1");
			Approve(ui).OnModifyPressed();
			// Of the two field values the stop screen returns, only U_Shift arrives among the
			// booking's user fields.
			ui.Screen<IStopJobScreen>().Returns["Customization_GetFieldValues"] = new Dictionary<string, object> { { "U_Shift", "B" }, { "Note", "x" } };
			ui.Events<IStopJobEvents>().OnDoneClick(8, 2, false, 0, null, null, true);
			ui.Events<IJobConfirmationEvents>().OnDonePressed();

			PDCBooking sent = ui.Server.Approvals.Single();
			Assert.Equal(new[] { "U_Shift" }, sent.UserFields.Names);
			Assert.True(sent.IsPROHourPDCBooking);
			// The material base of 0.33333 times the new 8 completed plus 2 rejected gives 3.3333,
			// which becomes 3.33 at two digits; the old quantity of 1.66665 plays no part. The
			// by-product base of -1 times 10 gives a completed quantity of 10, without the minus
			// sign.
			Assert.Equal(3.33m, sent.Materials[0].Quantity);
			Assert.Equal(10m, sent.ByProducts[0].CompletedQuantity);
		}

		[Theory]
		[InlineData(true, true)]
		[InlineData(true, false)]
		[InlineData(false, true)]
		public void ApproveAndRejectShowOnlyForAnApproverAndABookingThatNeedsIt(bool approver, bool needsApprove)
		{
			// Both buttons show only in the first case, where the employee may approve and B1
			// needs approval.
			TestUI ui = OpenApprove(approver, s => s.PDCBookings[0].NeedsApprove = needsApprove);
			Select(ui, "B1");
			Approve(ui).OnModifyPressed();
			ui.Events<IStopJobEvents>().OnDoneClick(5, 1, false, 0, null, null, true);

			Assert.Equal(approver && needsApprove, ui.Screen<IJobConfirmationScreen>().Last("SetApproveButtonVisible"));
			Assert.Equal(approver && needsApprove, ui.Screen<IJobConfirmationScreen>().Last("SetRejectButtonVisible"));
		}

		[Fact]
		public void RejectSendsTheBookingRejected()
		{
			// Reject is pressed on the view mode confirmation of B3, which needs approval.
			TestUI ui = OpenApprove(more: s => s.PDCBookings[2].NeedsApprove = true);
			Select(ui, "B3");
			Approve(ui).OnDetailsPressed();
			ui.Events<IJobConfirmationEvents>().OnRejectPressed();

			PDCBooking sent = ui.Server.Approvals.Single();
			Assert.True(sent.ApprovalRejected);
			Assert.False(sent.ApprovalAccepted);
			Assert.Same(ui.Screen<IApproveScreen>(), ui.WentBackTo.Last());
			Assert.Contains("Info: PDCBookingHasBeenRejected", ui.Messages);
			// The rejected B3 is gone from the refreshed list, because the default filter lists
			// only unapproved bookings and the stored B3 is now rejected.
			Assert.DoesNotContain("B3", Listed(ui));
		}

		[Fact]
		public void DetailsOfABookingWithQuantitiesGoThroughTheStopScreenInViewMode()
		{
			// B1 has quantities, so Details goes through the stop screen in view mode with the
			// same 90 minutes and values as for Modify, and on to a view mode confirmation that
			// writes nothing.
			TestUI ui = OpenApprove(more: s => s.PDCBookings[0].MachineDuration = 5400);
			Select(ui, "B1");
			Approve(ui).OnDetailsPressed();

			ScreenRecorder stop = ui.Screen<IStopJobScreen>();
			Assert.Equal("View", stop.Last("SetCaption"));
			Assert.Equal(90, stop.Last("SetTotalMinutesValue"));
			Assert.NotEmpty(stop.Of("DisableControlsInViewMode"));
			Assert.Equal(new object[] { 5m, 1m }, stop.Of("SetValues").Last());
			ui.Events<IStopJobEvents>().OnDoneClick(5, 1, false, 0, null, null, true);
			Assert.NotEmpty(ui.Screen<IJobConfirmationScreen>().Of("DisableControlsInViewMode"));
			ui.Events<IJobConfirmationEvents>().OnDonePressed();

			Assert.Empty(ui.Server.Approvals);
			Assert.Same(ui.Screen<IApproveScreen>(), ui.WentBackTo.Last());
		}
	}
}
