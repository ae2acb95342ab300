/*
 * Drives the personal-time and work-center presenters end to end through a TestUI harness backed
 * by an in-memory server. Each test raises the events a user would, then asserts on the calls
 * recorded on each screen, on the message log and on the server's stored records. StartPTM and
 * StartWC build the starting state, and Journal and Tickets seed the entries. Screen calls are
 * read back by method name: Of gives each recorded call's argument array, and Last is cast as the
 * latest call's argument. The successful PTM and work-center logins are expected to stop at the
 * licence check, so those tests assert that nothing was written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BXPPSMobilePDCData;
using PeltaLio.EventInterfaces;
using PeltaLio.Events;
using PeltaLio.Screens;
using PeltaLio.Stubs;
using Xunit;

namespace PeltaLio.Tests
{
	/// <summary>
	/// Messages are compared as "Kind: key|arg|arg" strings, so a changed message key or argument
	/// order breaks these assertions.
	/// </summary>
	public class TimeAndWorkCenterTests
	{
		/// <summary>PTM alone (the splash opens the PTM screen) with employee 8 Alan Turing, who has the PTM right, and reason R1.</summary>
		private static TestUI StartPTM(Action<InMemoryPDCServices> setup = null)
		{
			// The test's setup callback runs after these defaults, so it can override them. The
			// tests expect the splash's OnFinished to land on the PTM screen with this
			// configuration.
			TestUI ui = TestUI.Start(server =>
			{
				server.Configuration.PDCEnabled = false;
				server.Configuration.PTMEnabled = true;
				server.Employees.Add(new Employee { EmpNumber = 8, FirstName = "Alan", LastName = "Turing", CanUsePTMTerminal = true });
				server.Reasons.Add(new Reason { Code = "R1", Name = "Doctor" });
				// Setup is optional; null keeps only the defaults above.
				if (setup != null)
					setup(server);
			});
			// Finishing the splash opens the first screen, so Events<IPTMEvents>() is only used
			// after this call.
			ui.Events<ISplashEvents>().OnFinished();
			return ui;
		}

		/// <summary>Work centers WC1 and WC2, employee 9 Grace Hopper (a work-center admin); employee 7 (or 9) logged in, list opened.</summary>
		private static TestUI StartWC<TList>(int empNumber, Action<InMemoryPDCServices> setup)
		{
			// Both work-center features are switched on so either list can be opened. Setup is
			// required here and runs last, after employee 9 and the two work centers exist, so
			// seeded items can refer to WC1 and WC2.
			TestUI ui = TestUI.Start(server =>
			{
				server.Configuration.WCJEnabled = true;
				server.Configuration.WCTEnabled = true;
				server.Employees.Add(new Employee { EmpNumber = 9, FirstName = "Grace", LastName = "Hopper", IsWorkcenterAdmin = true });
				server.WorkCenters.Add(new WorkCenter { Code = "WC1", Name = "Lathe" });
				server.WorkCenters.Add(new WorkCenter { Code = "WC2", Name = "Press" });
				setup(server);
			});
			// Logging in before the list opens sets whose rights the list applies; employee 9 is
			// the work-center admin.
			ui.LogIn(empNumber);
			// TList only chooses which list to open through this type comparison; any type other
			// than IWCJListScreen opens the ticket list.
			if (typeof(TList) == typeof(IWCJListScreen))
				ui.NewWCJListScreen();
			else
				ui.NewWCTListScreen();
			return ui;
		}

		// ---------------------------------------------------------------- personal time management

		[Fact]
		public void ClockInScansEmployeeAndReasonThenStopsAtTheLicence()
		{
			// This stored record (Action false, today at 07:00) is the one SetEmployeeField is
			// expected to show beside the employee.
			var last = new PTMRecord { EmployeeID = 8, Action = false, Date = DateTime.Today, Time = TimeSpan.FromHours(7) };
			TestUI ui = StartPTM(server => server.PTMRecords.Add(last));
			IPTMEvents ptm = ui.Events<IPTMEvents>();

			ptm.OnEmployeeNameScanned("8");
			ptm.OnReasonScanned("R1");
			// Login passes every check and stops only at the licence, so the single seeded record
			// must remain and the screen stays open.
			ptm.OnLoginPressed();

			object[] shown = ui.Screen<IPTMScreen>().Of("SetEmployeeField").Last();
			Assert.Equal("Turing", ((Employee)shown[0]).LastName);
			Assert.Equal(TimeSpan.FromHours(7), ((PTMRecord)shown[1]).Time);
			Assert.Equal("Doctor", ((Reason)ui.Screen<IPTMScreen>().Last("SetReasonField")).Name);
			Assert.Equal("Exception: No valid PTM licence on this server.", ui.Messages.Last());
			Assert.Single(ui.Server.PTMRecords);
			Assert.False(ui.Screen<IPTMScreen>().Closed);
		}

		[Fact]
		public void PTMScreenOpensFromTheMainMenuAndRefusesUnknownAndNonPTMEmployees()
		{
			// Only PTM is switched on and no employee is added, yet employee 7 is expected to be
			// known without the PTM right, so it comes from the harness's own seeding.
			TestUI ui = TestUI.Start(server => server.Configuration.PTMEnabled = true);
			ui.Events<ISplashEvents>().OnFinished();
			ui.Events<IMainMenuEvents>().OnPTMPressed();
			IPTMEvents ptm = ui.Events<IPTMEvents>();

			// Both an unknown number and an employee without the PTM right leave PTMEmployee null
			// and never put an employee into the field. That is why the login afterwards still
			// asks for a valid ID.
			ptm.OnEmployeeNameScanned("99");
			Assert.Equal("Error: NoEmployeeFoundForID|99", ui.Messages.Last());
			ptm.OnEmployeeNameScanned("7");
			Assert.Equal("Error: NotAPTMEmployee|Ada|Lovelace", ui.Messages.Last());
			Assert.Null(AppLogic.Me.PTMEmployee);
			Assert.All(ui.Screen<IPTMScreen>().Of("SetEmployeeField"), a => Assert.Null(a[0]));
			ptm.OnLoginPressed();
			Assert.Equal("Error: PleaseTypeAValidEmployeeIDFirst", ui.Messages.Last());
		}

		[Fact]
		public void ReasonIsScannedOrChosenAndIsMandatoryOnLogoutOnly()
		{
			// With the reason mandatory on logout, a failed scan of R9 leaves no reason selected.
			// The next logout is then refused for the reason and never reaches the licence check.
			TestUI ui = StartPTM(server => server.Configuration.PTMReasonMandatoryOnLogout = true);
			IPTMEvents ptm = ui.Events<IPTMEvents>();
			ptm.OnEmployeeNameScanned("8");

			ptm.OnReasonScanned("R9");
			Assert.Equal("Error: NoReasonFoundForCode|R9", ui.Messages.Last());
			ptm.OnLogoutPressed();
			Assert.Equal("Error: ReasonIsMandatoryOnLogout", ui.Messages.Last());

			// The chooser is filled through SetDefaults, whose first argument is the reason list;
			// StartPTM seeds only R1, so Single picks it.
			ptm.OnReasonCFLPressed();
			var chooser = ui.Screen<ISimpleChooserScreen>();
			var reasons = (IList<Reason>)chooser.Of("SetDefaults")[0][0];
			ui.Events<ISimpleChooserEvents>().OnDataSelected(reasons.Single());
			// the platform's PTM screen hands the chosen item to its presenter
			ptm.OnResonSelectedByChooser((Reason)ui.Screen<IPTMScreen>().Of("OnItemReceivedFromChooser").Single()[1]);
			ptm.OnLogoutPressed();

			// Selecting closes the chooser. The logout now passes the reason rule and stops at the
			// licence check.
			Assert.True(chooser.Closed);
			Assert.Equal("R1", ((Reason)ui.Screen<IPTMScreen>().Last("SetReasonField")).Code);
			Assert.Equal("Exception: No valid PTM licence on this server.", ui.Messages.Last());
		}

		/// <summary>
		/// Only a logout with PTMDisableLeaveOnPendingOperations set is refused because of the
		/// running OP1. A login with the flag, or a logout without it, reaches the licence check,
		/// and in all three cases the running list keeps its one operation.
		/// </summary>
		[Theory]
		[InlineData(false, true, "Error: ThereAreOpenPDCBookings")]
		[InlineData(true, true, "Exception: No valid PTM licence on this server.")]
		[InlineData(false, false, "Exception: No valid PTM licence on this server.")]
		public void RunningJobsBlockOnlyTheLogoutWhenConfigured(bool login, bool disableLeave, string message)
		{
			TestUI ui = StartPTM(server =>
			{
				server.Configuration.PTMDisableLeaveOnPendingOperations = disableLeave;
				// RunningOperations is keyed by employee number, giving employee 8 one running
				// job.
				server.RunningOperations[8] = new List<Operation> { new Operation { Code = "OP1" } };
			});
			IPTMEvents ptm = ui.Events<IPTMEvents>();
			ptm.OnEmployeeNameScanned("8");

			if (login)
				ptm.OnLoginPressed();
			else
				ptm.OnLogoutPressed();

			Assert.Equal(message, ui.Messages.Last());
			Assert.Single(ui.Server.RunningOperations[8]);
		}

		[Fact]
		public void PTMLogListsTheScannedEmployeesLog()
		{
			// PTMLogs is keyed by employee number; two empty entries are enough because only the
			// count is checked.
			TestUI ui = StartPTM(server => server.PTMLogs[8] = new List<PTMLog> { new PTMLog(), new PTMLog() });
			ui.Events<IPTMEvents>().OnEmployeeNameScanned("8");
			ui.Events<IPTMEvents>().OnCancelPressed();
			// After cancelling and opening a fresh screen, the log button must refuse until
			// someone scans again, so an earlier scan does not carry over.
			ui.NewPTMScreen(); // the next user opens the screen
			IPTMEvents ptm = ui.Events<IPTMEvents>();

			ptm.OnLogPressed();
			Assert.Equal("Error: PleaseTypeAValidEmployeeIDFirst", ui.Messages.Last());
			Assert.False(ui.Opened<IPTMLogScreen>());

			ptm.OnEmployeeNameScanned("8");
			ptm.OnLogPressed();
			var log = ui.Screen<IPTMLogScreen>();
			Assert.Equal(8, ((Employee)log.Last("SetEmployeeField")).EmpNumber);
			// SetDataSource receives the scanned employee's log list, and Done closes the log
			// screen.
			Assert.Equal(2, ((List<PTMLog>)log.Last("SetDataSource")).Count);
			ui.Events<IPTMLogEvents>().OnDonePressed();
			Assert.True(log.Closed);
		}

		// ---------------------------------------------------------------- work-center login

		[Theory]
		[InlineData(true, typeof(WCJLoginEvents))]
		[InlineData(false, typeof(WCTLoginEvents))]
		public void WorkCenterLoginFromTheMenuScansTheEmployeeThenStopsAtTheLicence(bool journal, Type events)
		{
			// Both features are enabled so the menu offers both buttons. Each case checks that its
			// button opens a login with the matching events type.
			TestUI ui = TestUI.Start(server => { server.Configuration.WCJEnabled = true; server.Configuration.WCTEnabled = true; });
			ui.Events<ISplashEvents>().OnFinished();
			if (journal)
				ui.Events<IMainMenuEvents>().OnWCJPressed();
			else
				ui.Events<IMainMenuEvents>().OnWCTPressed();
			IWCLoginEvents login = ui.Events<IWCLoginEvents>();
			// Assert.IsType matches the exact runtime type, not a subtype.
			Assert.IsType(events, login);

			login.OnButtonLoginPressed();
			Assert.Equal("Error: PleaseTypeAValidEmployeeIDFirst", ui.Messages.Last());
			login.OnEmployeeIDScanned("99");
			Assert.Equal("Error: NoEmployeeFoundForID|99", ui.Messages.Last());
			login.OnEmployeeIDScanned("7");
			// A valid scan fills the screen with employee 7 through FillEmployee. The login that
			// follows stops at the WC licence, and neither list opens.
			Assert.Equal(7, ((Employee)ui.Screen<IWCLoginScreen>().Last("FillEmployee")).EmpNumber);
			login.OnButtonLoginPressed();

			Assert.Equal("Exception: No valid WC licence on this server.", ui.Messages.Last());
			Assert.False(ui.Opened<IWCJListScreen>() || ui.Opened<IWCTListScreen>());
		}

		// ---------------------------------------------------------------- work-center journal

		private static void Journal(InMemoryPDCServices server)
		{
			// Seeds one reason, BR, and three entries: J1 owned by employee 7, J2 by employee 9,
			// and J3 by 7 but already closed. The modify and close tests rely on these owners and
			// the closed flag.
			server.WCJReasons.Add(new WCJReason { Code = "BR", Name = "Breakdown" });
			server.WCJItems.Add(new WCJItem { Code = "J1", EmployeeID = 7, WorkCenterCode = "WC1", ReasonCode = "BR", EntryTypeCode = "I", Comment = "mine" });
			server.WCJItems.Add(new WCJItem { Code = "J2", EmployeeID = 9, WorkCenterCode = "WC2", ReasonCode = "BR", EntryTypeCode = "E", Comment = "hers" });
			server.WCJItems.Add(new WCJItem { Code = "J3", EmployeeID = 7, WorkCenterCode = "WC1", IsClosed = true });
		}

		/// <summary>
		/// Employee 7 gets HideCloseButton called and admin 9 does not. Both see all three entries
		/// in seed order, whatever the owner or the closed flag.
		/// </summary>
		[Theory]
		[InlineData(7, true)]
		[InlineData(9, false)]
		public void JournalListShowsTheEntriesAndTheCloseButtonOnlyToAnAdmin(int empNumber, bool hidden)
		{
			TestUI ui = StartWC<IWCJListScreen>(empNumber, Journal);

			var list = ui.Screen<IWCJListScreen>();
			Assert.Equal(new[] { "J1", "J2", "J3" }, ((List<WCJItem>)list.Last("SetListDataSource")).Select(i => i.Code));
			Assert.Equal(hidden, list.Of("HideCloseButton").Any());
		}

		[Fact]
		public void NewJournalEntryIsSavedAndShowsOnTheList()
		{
			TestUI ui = StartWC<IWCJListScreen>(7, Journal);
			ui.Events<IWCJListEvents>().OnNewPressed();
			IWCJItemEvents item = ui.Events<IWCJItemEvents>();
			var screen = ui.Screen<IWCJItemScreen>();
			// SetReasonsAndEntryTypesDataSource is called once with the reasons and the entry
			// types, both typed as WCJReason lists. Journal does not seed the types, yet they must
			// be exactly E and I.
			object[] lists = screen.Of("SetReasonsAndEntryTypesDataSource").Single();
			var reason = ((List<WCJReason>)lists[0]).Single();
			// type is whichever entry type comes last in list order, so the saved record is
			// compared with type.Code rather than a fixed code.
			var type = ((List<WCJReason>)lists[1]).Last();
			Assert.Equal("E|I", string.Join("|", ((List<WCJReason>)lists[1]).Select(t => t.Code).OrderBy(c => c)));

			item.OnWorkCenterCodeScanned("WC9");
			Assert.Equal("Error: NoWorkCenterFoundForCode|WC9", ui.Messages.Last());
			// Done checks the work center first, then the reason, then the entry type. Each
			// refused Done saves nothing, which is why the list later grows by exactly one.
			item.OnDonePressed(reason, type, "jammed");
			Assert.Equal("Error: PleaseSelectAValidWorkCenterFirst", ui.Messages.Last());
			item.OnOpenWorkCenterCFL();
			// Index 1 of the chooser's work-center list is WC2, the second one seeded. The item
			// screen relays the choice through OnItemReceivedFromChooser as a string and the item,
			// and the test passes both back to the presenter.
			ui.Events<ISimpleChooserEvents>().OnDataSelected(((IList<WorkCenter>)ui.Screen<ISimpleChooserScreen>().Of("SetDefaults")[0][0])[1]);
			object[] chosen = screen.Of("OnItemReceivedFromChooser").Single();
			item.OnItemSelectedByChooser((string)chosen[0], chosen[1]);
			Assert.Equal("WC2", ((WorkCenter)screen.Last("FillWorkCenter")).Code);
			item.OnDonePressed(null, type, "jammed");
			Assert.Equal("Error: PleaseSelectAReasonFirst", ui.Messages.Last());
			item.OnDonePressed(reason, null, "jammed");
			Assert.Equal("Error: PleaseSelectAnEntryTypeFirst", ui.Messages.Last());
			item.OnDonePressed(reason, type, "jammed");

			// The new entry is appended last, owned by the logged-in employee and open. The list
			// shows it only after OnActivate reloads it.
			WCJItem saved = ui.Server.WCJItems.Last();
			Assert.Equal(new object[] { 7, "WC2", "BR", type.Code, "jammed", false }, new object[] { saved.EmployeeID, saved.WorkCenterCode, saved.ReasonCode, saved.EntryTypeCode, saved.Comment, saved.IsClosed });
			Assert.Equal("Info: EntrySuccessfullyCreated", ui.Messages.Last());
			Assert.True(screen.Closed);
			ui.Events<IWCJListEvents>().OnActivate();
			Assert.Equal(4, ((List<WCJItem>)ui.Screen<IWCJListScreen>().Last("SetListDataSource")).Count);
		}

		/// <summary>
		/// Refusals come in this order: no selection, a closed entry, then someone else's entry for
		/// a non-admin. The owner 7 and admin 9 may both modify J1, and a null code makes
		/// FirstOrDefault pass a null selection.
		/// </summary>
		[Theory]
		[InlineData(7, null, "Error: PleaseSelectAnEntryFirst")]
		[InlineData(7, "J3", "Error: EntryAlreadyClosed")]
		[InlineData(7, "J2", "Error: YouDoNotHaveRightsToModifyThisEntry")]
		[InlineData(7, "J1", null)]
		[InlineData(9, "J1", null)]
		public void ModifyJournalEntryOpensItPrefilledAndSavesTheSameEntry(int empNumber, string code, string refused)
		{
			TestUI ui = StartWC<IWCJListScreen>(empNumber, Journal);
			IWCJListEvents list = ui.Events<IWCJListEvents>();
			list.OnSelectedItemChanged(((List<WCJItem>)ui.Screen<IWCJListScreen>().Last("SetListDataSource")).FirstOrDefault(i => i.Code == code));
			list.OnModifyPressed();
			if (refused != null)
			{
				Assert.Equal(refused, ui.Messages.Last());
				Assert.False(ui.Opened<IWCJItemScreen>());
				return;
			}

			var screen = ui.Screen<IWCJItemScreen>();
			Assert.Equal("WC1", ((WorkCenter)screen.Last("FillWorkCenter")).Code);
			// The item screen is prefilled from J1: SelectReason and SelectEntryType receive the
			// codes, and SetCommentField the comment.
			Assert.Equal(new object[] { "BR", "I", "mine" }, new[] { screen.Last("SelectReason"), screen.Last("SelectEntryType"), screen.Last("SetCommentField") });
			object[] lists = screen.Of("SetReasonsAndEntryTypesDataSource").Single();
			ui.Events<IWCJItemEvents>().OnDonePressed(((List<WCJReason>)lists[0])[0], ((List<WCJReason>)lists[1]).First(t => t.Code == "I"), "fixed");

			Assert.Equal("Info: EntrySuccessfullyCreated", ui.Messages.Last());
			// Modifying keeps the count at three and keeps J1's owner and work center, even when
			// admin 9 saves it. The message is the same as for a new entry.
			Assert.Equal(3, ui.Server.WCJItems.Count);
			WCJItem saved = ui.Server.WCJItems.Single(i => i.Code == "J1");
			Assert.Equal(new object[] { 7, "WC1", "fixed" }, new object[] { saved.EmployeeID, saved.WorkCenterCode, saved.Comment });
		}

		[Fact]
		public void CloseJournalEntrySavesItClosed()
		{
			TestUI ui = StartWC<IWCJListScreen>(9, Journal);
			IWCJListEvents list = ui.Events<IWCJListEvents>();
			// Closing with nothing selected is refused. The first listed entry is J1, open and
			// owned by 7, which admin 9 may close.
			list.OnClosePressed();
			Assert.Equal("Error: PleaseSelectAnEntryFirst", ui.Messages.Last());
			list.OnSelectedItemChanged(((List<WCJItem>)ui.Screen<IWCJListScreen>().Last("SetListDataSource"))[0]);

			list.OnClosePressed();

			WCJItem saved = ui.Server.WCJItems.Single(i => i.Code == "J1");
			// Closing changes only IsClosed and keeps every other field of J1, and the reloaded
			// list shows J1 as closed.
			Assert.Equal(new object[] { true, "WC1", "BR", "I", "mine", 7 }, new object[] { saved.IsClosed, saved.WorkCenterCode, saved.ReasonCode, saved.EntryTypeCode, saved.Comment, saved.EmployeeID });
			Assert.Equal("Info: EntryIsClosed", ui.Messages.Last());
			Assert.True(((List<WCJItem>)ui.Screen<IWCJListScreen>().Last("SetListDataSource"))[0].IsClosed);
			// Selecting the reloaded J1 and closing it again is refused because it is already
			// closed.
			list.OnSelectedItemChanged(((List<WCJItem>)ui.Screen<IWCJListScreen>().Last("SetListDataSource"))[0]);
			list.OnClosePressed();
			Assert.Equal("Error: EntryAlreadyClosed", ui.Messages.Last());
		}

		// ---------------------------------------------------------------- work-center tickets

		private static void Tickets(InMemoryPDCServices server)
		{
			// Tickets mirrors Journal without reasons: two ticket types, and entries K1 (employee
			// 7), K2 (employee 9) and K3 (employee 7, closed).
			server.WCTTicketTypes.Add(new WCTTicketType { Code = "T1" });
			server.WCTTicketTypes.Add(new WCTTicketType { Code = "T2" });
			server.WCTItems.Add(new WCTItem { Code = "K1", EmployeeID = 7, WorkCenterCode = "WC1", EntryTypeCode = "T1", Comment = "mine" });
			server.WCTItems.Add(new WCTItem { Code = "K2", EmployeeID = 9, WorkCenterCode = "WC2", EntryTypeCode = "T2", Comment = "hers" });
			server.WCTItems.Add(new WCTItem { Code = "K3", EmployeeID = 7, WorkCenterCode = "WC1", IsClosed = true });
		}

		[Theory]
		[InlineData(7, true)]
		[InlineData(9, false)]
		public void TicketListShowsTheTicketsAndTheCloseButtonOnlyToAnAdmin(int empNumber, bool hidden)
		{
			TestUI ui = StartWC<IWCTListScreen>(empNumber, Tickets);

			var list = ui.Screen<IWCTListScreen>();
			Assert.Equal(new[] { "K1", "K2", "K3" }, ((List<WCTItem>)list.Last("SetListDataSource")).Select(i => i.Code));
			Assert.Equal(hidden, list.Of("HideCloseButton").Any());
		}

		[Fact]
		public void NewTicketIsSavedAndShowsOnTheList()
		{
			TestUI ui = StartWC<IWCTListScreen>(7, Tickets);
			ui.Events<IWCTListEvents>().OnNewPressed();
			IWCTItemEvents item = ui.Events<IWCTItemEvents>();
			var screen = ui.Screen<IWCTItemScreen>();
			// Ticket types arrive through their own SetEntryTypesDataSource call; index 1 is T2.
			var types = (List<WCTTicketType>)screen.Last("SetEntryTypesDataSource");

			item.OnWorkCenterCodeScanned("WC9");
			Assert.Equal("Error: NoWorkCenterFoundForCode|WC9", ui.Messages.Last());
			item.OnDonePressed(types[1], "leak");
			Assert.Equal("Error: PleaseSelectAValidWorkCenterFirst", ui.Messages.Last());
			// Here the work center is scanned rather than chosen. A ticket needs only a work
			// center and an entry type before Done saves it.
			item.OnWorkCenterCodeScanned("WC2");
			item.OnDonePressed(null, "leak");
			Assert.Equal("Error: PleaseSelectAnEntryTypeFirst", ui.Messages.Last());
			item.OnDonePressed(types[1], "leak");

			WCTItem saved = ui.Server.WCTItems.Last();
			Assert.Equal(new object[] { 7, "WC2", "T2", "leak", false }, new object[] { saved.EmployeeID, saved.WorkCenterCode, saved.EntryTypeCode, saved.Comment, saved.IsClosed });
			Assert.Equal("Info: EntrySuccessfullyCreated", ui.Messages.Last());
			Assert.True(screen.Closed);
			ui.Events<IWCTListEvents>().OnActivate();
			Assert.Equal(4, ((List<WCTItem>)ui.Screen<IWCTListScreen>().Last("SetListDataSource")).Count);
		}

		/// <summary>
		/// First throws when no item matches, so every case names a seeded ticket and there is no
		/// case without a selection.
		/// </summary>
		[Theory]
		[InlineData(7, "K3", "Error: EntryAlreadyClosed")]
		[InlineData(7, "K2", "Error: YouDoNotHaveRightsToModifyThisEntry")]
		[InlineData(9, "K1", null)]
		public void ModifyTicketOpensItPrefilledAndSavesTheSameTicket(int empNumber, string code, string refused)
		{
			TestUI ui = StartWC<IWCTListScreen>(empNumber, Tickets);
			IWCTListEvents list = ui.Events<IWCTListEvents>();
			list.OnSelectedItemChanged(((List<WCTItem>)ui.Screen<IWCTListScreen>().Last("SetListDataSource")).First(i => i.Code == code));
			list.OnModifyPressed();
			if (refused != null)
			{
				Assert.Equal(refused, ui.Messages.Last());
				Assert.False(ui.Opened<IWCTItemScreen>());
				return;
			}

			var screen = ui.Screen<IWCTItemScreen>();
			Assert.Equal("WC1", ((WorkCenter)screen.Last("FillWorkCenter")).Code);
			// The ticket screen is prefilled from K1's entry type and comment, and saving replaces
			// only the comment.
			Assert.Equal(new object[] { "T1", "mine" }, new[] { screen.Last("SelectEntryType"), screen.Last("SetCommentField") });
			ui.Events<IWCTItemEvents>().OnDonePressed(((List<WCTTicketType>)screen.Last("SetEntryTypesDataSource"))[0], "fixed");

			Assert.Equal("Info: EntrySuccessfullyCreated", ui.Messages.Last());
			// Modifying keeps the count at three and K1's owner and work center, even when admin 9
			// saves it.
			Assert.Equal(3, ui.Server.WCTItems.Count);
			WCTItem saved = ui.Server.WCTItems.Single(i => i.Code == "K1");
			Assert.Equal(new object[] { 7, "WC1", "fixed" }, new object[] { saved.EmployeeID, saved.WorkCenterCode, saved.Comment });
		}

		[Fact]
		public void CloseTicketSavesItClosed()
		{
			TestUI ui = StartWC<IWCTListScreen>(9, Tickets);
			IWCTListEvents list = ui.Events<IWCTListEvents>();
			// Admin 9 closes K1, the first listed ticket.
			list.OnSelectedItemChanged(((List<WCTItem>)ui.Screen<IWCTListScreen>().Last("SetListDataSource"))[0]);

			list.OnClosePressed();

			WCTItem saved = ui.Server.WCTItems.Single(i => i.Code == "K1");
			// As with journal entries, closing changes only IsClosed, and the reloaded list shows
			// K1 as closed.
			Assert.Equal(new object[] { true, "WC1", "T1", "mine", 7 }, new object[] { saved.IsClosed, saved.WorkCenterCode, saved.EntryTypeCode, saved.Comment, saved.EmployeeID });
			Assert.Equal("Info: EntryIsClosed", ui.Messages.Last());
			Assert.True(((List<WCTItem>)ui.Screen<IWCTListScreen>().Last("SetListDataSource"))[0].IsClosed);
		}
	}
}
