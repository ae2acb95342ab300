/*
 * xUnit tests for the first four PDC jobs: the login, the running jobs screen, starting a job and
 * starting a setup, all run against the in-memory server. Shop seeds a small shop of work centers,
 * features and four operations, and each test can adjust that seed through a callback. StartScreen
 * and Running log employee 7 in and open the screen under test. The tests then raise screen events
 * and check the messages shown, the screens opened or returned to, the recorded screen calls, and
 * the bookings the server received.
 */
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
	/// <summary>PDC jobs 1 to 4: login, running jobs, start a job, start a setup.</summary>
	public class PDCLoginAndStartTests
	{
		/// <summary>Operations OP1 (one work center, WC1), OP2 (WC1 or WC2, preferring WC2), OFF (not PDC-enabled), OUT (outsourced).</summary>
		private static TestUI Shop(System.Action<InMemoryPDCServices> more = null)
		{
			return TestUI.Start(server =>
			{
				server.Employees[0].MaximumParallelOperations = 3;
				server.Employees.Add(new Employee { EmpNumber = 8, FirstName = "Bob", LastName = "Smith" });
				server.WorkCenters.Add(new WorkCenter { Code = "WC1", Name = "Lathe" });
				server.WorkCenters.Add(new WorkCenter { Code = "WC2", Name = "Mill" });
				server.WorkCentersByFeature["F1"] = new List<string> { "WC1" };
				server.WorkCentersByFeature["F2"] = new List<string> { "WC1", "WC2" };
				server.Operations.Add(Op("101", "OP1", "F1"));
				server.Operations.Add(Op("102", "OP2", "F2"));
				server.Operations[1].PreferredWorkCenter = "WC2";
				server.Operations.Add(Op("103", "OFF", "F1"));
				server.Operations[2].IsPDCEnabled = false;
				server.Operations.Add(Op("104", "OUT", "F1"));
				server.Operations[3].IsOutsourced = true;
				if (more != null)
					more(server);
			});
		}

		private static Operation Op(string code, string id, string feature)
		{
			// Code is what bookings carry as ProductionOrderOperationID, for example "101" for
			// OP1. ScannedOperationID is what the user scans. Every operation starts PDC-enabled
			// and last booked on WC1.
			return new Operation { Code = code, ScannedOperationID = id, Feature = feature, IsPDCEnabled = true, OperationCode = "10", OperationName = "Turn", ProductionOrderDocEntry = 5, LastPDCBookingWorkCenter = "WC1" };
		}

		private static IStartJobEvents StartScreen(TestUI ui, string operationID)
		{
			// The employee must be logged in before the start screen opens, since its checks use
			// that employee.
			ui.LogIn(7);
			ui.NewStartJobScreen(operationID);
			return ui.Events<IStartJobEvents>();
		}

		// ---- job 1: PDC login ----

		[Fact]
		public void LoginScansTheEmployeeAndStopsAtTheRefusedLicence()
		{
			TestUI ui = Shop();
			ui.Events<ISplashEvents>().OnFinished();
			var login = ui.Events<ILoginEvents>();

			// The scan finds employee 7, but the in-memory server refuses the PDC licence, so
			// neither the running jobs screen nor the start job screen opens.
			login.OnEmployeeIDScanned("7");
			login.OnButtonLoginPressed();

			Assert.Equal(7, ((Employee)ui.Screen<ILoginScreen>().Last("FillEmployee")).EmpNumber);
			Assert.Equal("Exception: No valid PDC licence on this server.", ui.Messages.Last());
			Assert.False(ui.Opened<IRunningJobsScreen>() || ui.Opened<IStartJobScreen>());
		}

		/// <summary>
		/// Rows: an unknown ID with no card field, an unknown ID looked up through the card field
		/// U_Card, and employee 8, who exists but is not a PDC employee. Each failed scan leaves no
		/// employee, so the login press then adds "PleaseTypeAValidEmployeeIDFirst".
		/// </summary>
		[Theory]
		[InlineData("99", null, "Error: NoEmployeeFoundForID|99")]
		[InlineData("99", "U_Card", "Error: InvalidEmployeeCardCode")]
		[InlineData("8", null, "Error: NotAPDCEmployee|Bob|Smith")]
		public void ALoginScanThatFindsNoPDCEmployeeLeavesNobodyToLogIn(string id, string cardField, string message)
		{
			TestUI ui = Shop(server => server.Configuration.EmployeeCodeField = cardField);
			ui.NewLoginScreen();
			var login = ui.Events<ILoginEvents>();

			login.OnEmployeeIDScanned(id);
			login.OnButtonLoginPressed();

			Assert.Null(AppLogic.Me.Employee);
			Assert.Equal(new[] { message, "Error: PleaseTypeAValidEmployeeIDFirst" }, ui.Messages);
			Assert.Null(ui.Screen<ILoginScreen>().Last("FillEmployee"));
		}

		[Fact]
		public void TheIdentificationQueryWarnsThenOKContinuesOrItsErrorStopsTheLogin()
		{
			TestUI ui = Shop(server => server.UserQueryResponses["ExecuteUserIdentificationUserQuery"] = new Response { Warning = "Late shift" });
			ui.NewLoginScreen();
			var login = ui.Events<ILoginEvents>();
			login.OnEmployeeIDScanned("7");

			login.OnButtonLoginPressed();
			// A warning opens a box and shows no message. Answering OK with the login box ID
			// continues the login as far as the licence exception.
			Assert.Equal("Late shift", ui.Screen<IMessageBoxScreen>().Of("SetCaptions")[0][1]);
			Assert.Empty(ui.Messages);
			login.OnMessageBoxAnsweredOKToWarningResultUserQueries(LoginEvents.MSGBXID_UserIdentification_Login);
			Assert.Equal(new[] { "Exception: No valid PDC licence on this server." }, ui.Messages);

			ui.Server.UserQueryResponses["ExecuteUserIdentificationUserQuery"] = new Response { Error = "Not on shift" };
			login.OnButtonLoginPressed();
			Assert.Equal("Error: Not on shift", ui.Messages.Last());
			// An error response is shown as a message without opening a second box.
			Assert.Equal(1, ui.Screens.Count(s => s.ScreenType == typeof(IMessageBoxScreen)));
		}

		// ---- job 2: running jobs (behind the login) ----

		private static TestUI Running(int maxParallel, Response selectionQuery = null)
		{
			// Employee 7 is running OP1 and OP2, so maxParallel 2 puts the employee at the limit
			// and 3 leaves one free slot. An optional response sets the selection query that every
			// running jobs action checks.
			TestUI ui = Shop(server =>
			{
				server.Employees[0].MaximumParallelOperations = maxParallel;
				server.RunningOperations[7] = new List<Operation> { server.Operations[0], server.Operations[1] };
				if (selectionQuery != null)
					server.UserQueryResponses["ExecuteProductionOrderOperationSelectionUserQuery"] = selectionQuery;
			});
			ui.LogIn(7);
			ui.NewRunningJobsScreen();
			return ui;
		}

		[Fact]
		public void RunningJobsListsTheEmployeesOperationsAndStopsTheSelectedOne()
		{
			TestUI ui = Running(3);
			var screen = ui.Screen<IRunningJobsScreen>();
			var events = ui.Events<IRunningJobsEvents>();

			Assert.Equal(new[] { "OP1", "OP2" }, ((List<Operation>)screen.Last("SetListDataSource")).Select(o => o.ScannedOperationID));
			// Start is enabled because the two running jobs are below the limit of 3.
			Assert.True((bool)screen.Last("SetStartJobButtonEnabled"));
			foreach (string id in new[] { "OP1", "OP2", "OP1" })
			{
				events.OnOperationIDScanned(id);
				events.OnOperationSelected(id);
			}
			// Selecting OP1 a second time deselects it. Each call records the selection state, the
			// row index and the ID, which leaves only OP2, with Code "102", selected for the stop.
			Assert.Equal(new[] { "True 0 OP1", "True 1 OP2", "False 0 OP1" }, screen.Of("SelectOperation").Select(a => string.Join(" ", a)));
			events.OnStopSelectedJobs();

			Assert.True(ui.Opened<IStopJobScreen>());
			Assert.Equal(BookingMode.Stop, AppLogic.Me.CurrentPDCBookingBookingMode);
			Assert.Equal("102", AppLogic.Me.RunningJobsSelectedOperations.Single().Code);
		}

		public static IEnumerable<object[]> Actions()
		{
			// Yields four actions for each warning flag, eight rows in all. Each row carries the
			// box ID that the OK answer must name and the screen the action opens.
			foreach (bool warning in new[] { false, true })
			{
				yield return new object[] { "OnStopSelectedJobs", RunningJobsEvents.MSGBXID_ProductionOrderOperationSelection_Stop, typeof(IStopJobScreen), warning };
				yield return new object[] { "OnBreakSelectedJobs", RunningJobsEvents.MSGBXID_ProductionOrderOperationSelection_Partial, typeof(IStopJobScreen), warning };
				yield return new object[] { "OnStartButtonClicked", RunningJobsEvents.MSGBXID_ProductionOrderOperationSelection_Start, typeof(IStartJobScreen), warning };
				yield return new object[] { "OnApprovePressed", RunningJobsEvents.MSGBXID_ProductionOrderOperationSelection_Admin, typeof(IApproveScreen), warning };
			}
		}

		[Theory]
		[MemberData(nameof(Actions))]
		public void EachRunningJobsActionPassesItsSelectionQueryOrItsWarningBox(string action, string boxID, System.Type next, bool warning)
		{
			TestUI ui = Running(3, warning ? new Response { Warning = "Sure?" } : null);
			var events = ui.Events<IRunningJobsEvents>();
			events.OnOperationSelected("OP1");

			typeof(IRunningJobsEvents).GetMethod(action).Invoke(events, null);
			if (warning)
			{
				// With a warning, the next screen must wait until the box is answered OK with the
				// matching box ID.
				Assert.DoesNotContain(ui.Screens, s => s.ScreenType == next);
				Assert.Equal("Sure?", ui.Screen<IMessageBoxScreen>().Of("SetCaptions").Single()[1]);
				events.OnMessageBoxAnsweredOKForUserQueryWarning(boxID);
			}

			Assert.Contains(ui.Screens, s => s.ScreenType == next);
			if (action == "OnBreakSelectedJobs")
				Assert.Equal(BookingMode.Partial, AppLogic.Me.CurrentPDCBookingBookingMode);
			Assert.DoesNotContain(ui.Messages, m => m.StartsWith("Exception") || m.StartsWith("Error"));
		}

		[Fact]
		public void AQueryErrorOrAnEmptySelectionKeepsTheRunningJobsScreen()
		{
			TestUI ui = Running(3, new Response { Error = "Locked" });
			var events = ui.Events<IRunningJobsEvents>();

			events.OnStopSelectedJobs();
			events.OnBreakSelectedJobs();
			events.OnOperationSelected("OP1");
			events.OnStopSelectedJobs();

			// With nothing selected, stop and break only warn and never reach the query. Once OP1
			// is selected, the query's error stops the action.
			Assert.Equal(new[] { "Warning: PleaseSelectAnOperationFirst", "Warning: PleaseSelectAnOperationFirst", "Error: Locked" }, ui.Messages);
			Assert.False(ui.Opened<IStopJobScreen>());
		}

		[Fact]
		public void AtTheParallelLimitStartIsOffAndAnUnknownScanIsRefusedBelowItOpensTheStartScreen()
		{
			// Two running jobs against a limit of 2 turn Start off, and an unknown scan is refused
			// with a combined not-found-or-limit error.
			TestUI ui = Running(2);
			ui.Events<IRunningJobsEvents>().OnOperationIDScanned("NEW");
			Assert.False((bool)ui.Screen<IRunningJobsScreen>().Last("SetStartJobButtonEnabled"));
			Assert.Equal("Error: OperationNotFoundOrYouCannotStartAnotherOperation|NEW", ui.Messages.Single());

			// This starts a fresh harness with one free slot. Now an unknown scan opens the start
			// screen, marks it as coming from running jobs, and reports the operation as not found
			// there.
			ui = Running(3);
			ui.Events<IRunningJobsEvents>().OnOperationIDScanned("OP9");
			Assert.True(AppLogic.Me.StartJobScreenComesFromRunningJobs);
			Assert.Equal("Error: NoOperationFound|OP9", ui.Messages.Single());
			Assert.True(ui.Opened<IStartJobScreen>());
		}

		[Theory]
		[InlineData(2, true)]
		[InlineData(1, false)]
		public void WithNothingRunningTheStartScreenOpensOrASingleJobWorkerIsLoggedOut(int maxParallel, bool startScreen)
		{
			// No running operations are seeded here. Opening the login first gives the logout
			// something to return to.
			TestUI ui = Shop(server => server.Employees[0].MaximumParallelOperations = maxParallel);
			ui.NewLoginScreen();
			ui.LogIn(7);
			ui.NewRunningJobsScreen();

			Assert.Equal(startScreen, ui.Opened<IStartJobScreen>());
			Assert.Equal(startScreen, AppLogic.Me.Employee != null);
			// A worker limited to one job with nothing running is logged out at once instead of
			// being shown an empty list.
			if (!startScreen)
				Assert.Equal(new[] { "Info: SuccessfullLogout|Ada|Lovelace" }, ui.Messages);
		}

		// ---- job 3: start a job ----

		[Fact]
		public void StartingAJobPostsAStartIdleBookingAfterTheConfirmation()
		{
			TestUI ui = Shop();
			var events = StartScreen(ui, "OP1");
			// OP1's feature offers only WC1, so the start screen fills it.
			Assert.Equal("WC1", ((WorkCenter)ui.Screen<IStartJobScreen>().Last("FillWorkCenterCode")).Code);

			events.OnStartjobPressed();
			// Start only opens the confirmation. The start-idle booking is posted by Done, and the
			// app then goes back to the running jobs screen.
			Assert.Empty(ui.Server.PDCBookings);
			ui.Events<IJobConfirmationEvents>().OnDonePressed();

			PDCBooking booking = ui.Server.PDCBookings.Single();
			Assert.Equal(PDCPostingCodes.StartIdle, booking.PDCBookingCode);
			Assert.Equal(new object[] { "101", "OP1", "WC1", 7 }, new object[] { booking.ProductionOrderOperationID, booking.ScannedOperationID, booking.WorkCenterCode, booking.EmployeeID });
			Assert.Equal(new[] { "Info: PDCBookingHasBeenCreated|1" }, ui.Messages);
			Assert.Same(ui.Screen<IRunningJobsScreen>(), ui.WentBackTo.Last());
		}

		[Fact]
		public void AJobStartThatFailedToSendIsSentOnceWhenDoneIsPressedAgain()
		{
			TestUI ui = Shop();
			StartScreen(ui, "OP1").OnStartjobPressed();
			// The failure is set after Start, so only the booking post fails.
			ui.FailOn = "CreatePDCBookings";
			ui.Events<IJobConfirmationEvents>().OnDonePressed();
			Assert.Equal("Exception: The server cannot be reached.", ui.Messages.Single());

			ui.Events<IJobConfirmationEvents>().OnDonePressed();
			// The failed attempt leaves no booking behind, so the second Done results in exactly
			// one booking.
			Assert.Single(ui.Server.PDCBookings);
		}

		[Fact]
		public void WithThePDCSkipSettingsAPlannedProductAndMaterialGoStraightToTheConfirmation()
		{
			TestUI ui = Shop(s =>
			{
				s.Configuration.PDCSkipProductSerialBatchQuantitiesScreen = s.Configuration.PDCSkipByProductQuantitiesScreen = s.Configuration.PDCSkipMaterialQuantitiesScreen = true;
				s.PlannedProducts["101"] = new List<PDCProduct> { new PDCProduct { ProductCode = "P", IsMainProduct = true, IsSerial = true, PlannedQuantity = 4 }, new PDCProduct { ProductCode = "BY", PlannedQuantity = 2 } };
				s.PlannedMaterials["101"] = new List<PDCMaterial> { new PDCMaterial { ItemCode = "M", PlannedQuantity = 3 } };
			});

			StartScreen(ui, "OP1").OnStartjobPressed();
			ui.Events<IJobConfirmationEvents>().OnDonePressed();

			Assert.DoesNotContain(ui.Screens, r => r.ScreenType.Name.Contains("Product") || r.ScreenType.Name.Contains("Material"));
			PDCBooking booking = ui.Server.PDCBookings.Single();
			// With the three skip settings on, no product or material screen opens. The serial
			// main product, planned at 4, is booked with 0 completed, while the by-product and the
			// material take their planned 2 and 3.
			Assert.Equal(new object[] { "P", 0m, "BY", 2m, 3m }, new object[] { booking.MainProduct.ProductCode, booking.MainProduct.CompletedQuantity, booking.ByProducts.Single().ProductCode, booking.ByProducts[0].CompletedQuantity, booking.Materials.Single().Quantity });
		}

		[Theory]
		[InlineData("NOPE", null, "Error: NoOperationFound|NOPE")]
		[InlineData("OFF", null, "Error: BookingOnOperationIsNotAllowed|OFF|")]
		[InlineData("OFF", "PRESS", "Error: YouAreNotAllowedToBookOperationThisWorkCenter|OFF|PRESS")]
		[InlineData("OP1", "PRESS", "Error: YouAreNotAllowedToBookOperationThisWorkCenter|OP1|PRESS")]
		[InlineData("OUT", null, "Error: BookingOnOutsourcedOperationIsNotAllowed|OUT")]
		public void AnOperationThatCannotBeBookedIsRefusedAtTheScan(string id, string terminalWorkCenter, string message)
		{
			TestUI ui = Shop(server => server.ExtendedTerminalConfiguration.WorkCenter = terminalWorkCenter);
			var events = StartScreen(ui, "OP1");
			ui.Messages.Clear(); // a terminal work center refuses OP1 already as the screen opens

			events.OnOperationIDScanned(id);
			events.OnStartjobPressed();

			Assert.Equal(new[] { message, "Error: PleaseTypeAValidOperationIDFirst" }, ui.Messages);
			Assert.Empty(ui.Server.PDCBookings);
		}

		[Fact]
		public void TheWorkCenterIsThePreferredOneOrTypedOrChosenFromTheList()
		{
			TestUI ui = Shop();
			var events = StartScreen(ui, "OP2");
			var screen = ui.Screen<IStartJobScreen>();
			// OP2 offers WC1 and WC2 and prefers WC2, so WC2 is filled.
			Assert.Equal("WC2", ((WorkCenter)screen.Last("FillWorkCenterCode")).Code);

			// An unknown code reports an error and empties the field, so the next Start is
			// refused.
			events.OnWorkCenterScanned("wc9");
			Assert.Equal("Error: NoWorkCenterFoundForCode|wc9", ui.Messages.Single());
			events.OnStartjobPressed(); // the emptied field holds no work center to start on
			Assert.Equal("Error: PleaseSelectAValidWorkCenterFirst", ui.Messages.Last());
			// The lower-case code still resolves to WC1.
			events.OnWorkCenterScanned("wc1");
			Assert.Equal("WC1", ((WorkCenter)screen.Last("FillWorkCenterCode")).Code);

			events.OnWorkCenterCFLClicked();
			var chooser = ui.Screen<ISimpleChooserScreen>().Of("SetDefaults").Last();
			Assert.Equal(new[] { "WC1", "WC2" }, ((List<WorkCenter>)chooser[0]).Select(w => w.Code));
			// The chooser lists the work centers OP2 offers and focuses the one currently filled.
			Assert.Equal("WC1", ((WorkCenter)chooser[1]).Code);
			ui.Events<ISimpleChooserEvents>().OnDataSelected(((List<WorkCenter>)chooser[0])[1]);
			var received = screen.Of("OnItemReceivedFromChooser").Single();
			// The pick reaches the screen through OnItemReceivedFromChooser. Scanning its code
			// makes it the work center of the booking.
			events.OnWorkCenterScanned(((WorkCenter)received[1]).Code);
			events.OnStartjobPressed();
			ui.Events<IJobConfirmationEvents>().OnDonePressed();
			Assert.Equal("WC2", ui.Server.PDCBookings.Single().WorkCenterCode);
		}

		[Fact]
		public void AWorkCenterKeptFromTheLastScanStaysOnlyWhenTheNextOperationOffersIt()
		{
			TestUI ui = Shop();
			var events = StartScreen(ui, "OP1");
			var screen = ui.Screen<IStartJobScreen>();

			events.OnClearAllFields();
			events.OnOperationIDScanned("OP2");
			// After clearing, the kept WC1 stays for OP2 because F2 offers it, and it wins over
			// OP2's preferred WC2.
			Assert.Equal("WC1", ((WorkCenter)screen.Last("FillWorkCenterCode")).Code);
			Assert.Equal("FillWorkCenterCode", screen.Calls.Last(c => c.Key == "FillWorkCenterCode" || c.Key == "EmptyWorkCenter").Key);

			events.OnWorkCenterScanned("WC2");
			events.OnClearAllFields();
			events.OnOperationIDScanned("OP1");
			// F1 does not offer the kept WC2, so the field is emptied rather than refilled, even
			// though OP1 was last booked on WC1.
			Assert.Equal("EmptyWorkCenter", screen.Calls.Last(c => c.Key == "FillWorkCenterCode" || c.Key == "EmptyWorkCenter").Key);
			events.OnStartjobPressed();
			Assert.Equal("Error: PleaseSelectAValidWorkCenterFirst", ui.Messages.Single());
		}

		public static IEnumerable<object[]> StartChecks()
		{
			// Rows, in order: OP1 is already closed, OP1 is already running for employee 7, a
			// planned setup of 60 seconds is enforced, a start-setup booking is still open on
			// 101/WC1, the limit of 1 is already used by OP2, and the start query errors, with its
			// text wrapped in PDCBookingValidationFailed.
			yield return new object[] { (System.Action<InMemoryPDCServices>)(s => s.ClosedOperations.Add("101")), "Error: ThisOperationHasBeenAlreadyClosed" };
			yield return new object[] { (System.Action<InMemoryPDCServices>)(s => s.RunningOperations[7] = new List<Operation> { s.Operations[0] }), "Error: YouHaveAlreadyStartedThisJobOnThisWorkCenter" };
			yield return new object[] { (System.Action<InMemoryPDCServices>)(s => { s.Configuration.EnforcePlannedSetups = true; s.Operations[0].SetupTimeInSeconds = 60; }), "Error: StartSetupIsRequiredBeforeStartingJob" };
			yield return new object[] { (System.Action<InMemoryPDCServices>)(s => s.PDCBookings.Add(new PDCBooking { ProductionOrderOperationID = "101", WorkCenterCode = "WC1", PDCBookingCode = PDCPostingCodes.StartSetup })), "Error: PleaseFirstCloseTheSetupJobForThisOperationAndWorkCenter" };
			yield return new object[] { (System.Action<InMemoryPDCServices>)(s => { s.Employees[0].MaximumParallelOperations = 1; s.RunningOperations[7] = new List<Operation> { s.Operations[1] }; }), "Error: TooManyActiveOperationsBreakAnActiveOperationToOpenANewOne" };
			yield return new object[] { (System.Action<InMemoryPDCServices>)(s => s.UserQueryResponses["StartNewOperationUserQuery"] = new Response { Error = "No material" }), "Error: PDCBookingValidationFailed|No material" };
		}

		[Theory]
		[MemberData(nameof(StartChecks))]
		public void EachStartCheckRefusesTheJobWithItsMessage(System.Action<InMemoryPDCServices> setup, string message)
		{
			TestUI ui = Shop(setup);
			// The count is taken after seeding, because one row seeds a booking itself.
			int before = ui.Server.PDCBookings.Count;

			StartScreen(ui, "OP1").OnStartjobPressed();

			// Each check refuses with exactly one message, and nothing is booked.
			Assert.Equal(new[] { message }, ui.Messages);
			Assert.False(ui.Opened<IJobConfirmationScreen>());
			Assert.Equal(before, ui.Server.PDCBookings.Count);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void AStartQueryWarningAsksFirstAndOKGoesOnWithTheJobOrSetup(bool setup)
		{
			TestUI ui = Shop(s => { s.Configuration.SetupBookingsEnabled = true; s.UserQueryResponses["StartNewOperationUserQuery"] = new Response { Warning = "Overtime" }; });
			var events = StartScreen(ui, "OP1");

			if (setup)
				events.OnStartSetupPressed();
			else
				events.OnStartjobPressed();
			Assert.Equal("Overtime", ui.Screen<IMessageBoxScreen>().Of("SetCaptions").Single()[1]);
			Assert.False(ui.Opened<IJobConfirmationScreen>());
			// After OK with the matching box ID, a job goes on to the confirmation and posts
			// nothing yet. A setup posts its start-setup booking at once, without a confirmation.
			events.OnOKAnsweredForUserQueryWarningResponse(setup ? StartJobEvents.MSGBXID_StartNewOperation_Setup : StartJobEvents.MSGBXID_StartNewOperation_Job);

			Assert.Equal(!setup, ui.Opened<IJobConfirmationScreen>());
			Assert.Equal(setup ? 1 : 0, ui.Server.PDCBookings.Count(b => b.PDCBookingCode == PDCPostingCodes.StartSetup));
		}

		// ---- job 4: start a setup ----

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void StartingASetupPostsOneStartSetupBookingAtOnce(bool logoutAfterBooking)
		{
			TestUI ui = Shop(s => { s.Configuration.SetupBookingsEnabled = true; s.Configuration.PDCLogoutAfterBooking = logoutAfterBooking; });
			// The login is opened first so that the logout after booking has a screen to return
			// to.
			ui.NewLoginScreen();
			var events = StartScreen(ui, "OP1");

			events.OnStartSetupPressed();

			PDCBooking booking = ui.Server.PDCBookings.Single();
			Assert.Equal(PDCPostingCodes.StartSetup, booking.PDCBookingCode);
			Assert.Equal(new object[] { "101", "WC1", 7 }, new object[] { booking.ProductionOrderOperationID, booking.WorkCenterCode, booking.EmployeeID });
			Assert.Equal(new[] { "Info: PDCBookingSuccessfullyCreated" }, ui.Messages);
			// With logout after booking, the app goes back to the login instead of opening running
			// jobs.
			Assert.Equal(!logoutAfterBooking, ui.Opened<IRunningJobsScreen>());
			if (logoutAfterBooking)
				Assert.Same(ui.Screen<ILoginScreen>(), ui.WentBackTo.Single());
			Assert.False(ui.Opened<IJobConfirmationScreen>());
		}

		[Fact]
		public void ASetupIsRefusedWhenSetupBookingsAreOff()
		{
			// Shop leaves SetupBookingsEnabled unset, and that is enough to refuse the setup
			// without posting anything.
			TestUI ui = Shop();

			StartScreen(ui, "OP1").OnStartSetupPressed();

			Assert.Equal(new[] { "Error: SetupBookingsAreNotAllowed" }, ui.Messages);
			Assert.Empty(ui.Server.PDCBookings);
		}
	}
}
