/*
 * Drives the stop, interrupt and confirmation flows end to end through TestUI. Each test seeds the
 * in-memory server, logs in employee 7 and raises presenter events on the latest screen. It then
 * checks the recorded screen calls, the messages and the bookings the server received. Running
 * builds the common start of two running jobs with chosen selections. Stop and Confirmation reach
 * whichever stop or confirmation presenter was opened last, so they follow a second stop screen
 * when one opens.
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
	/// <summary>Jobs 5 to 8 of issue 4: simple-mode job, stop, interrupt and book-and-stay, job confirmation after a setup.</summary>
	public class StopJobTests
	{
		/// <summary>
		/// Evaluated once when the class is first used; every operation from Op was last booked at
		/// this instant, so stopping one now yields a machine duration of about 3600 seconds,
		/// checked as 3540 to 3660.
		/// </summary>
		private static readonly DateTime HourAgo = DateTime.UtcNow.AddHours(-1);

		/// <summary>
		/// The record's code is "C" plus the scanned ID, so OP1 posts as COP1; the last booking is
		/// split into the date of HourAgo and its time of day, which added back give HourAgo, on
		/// work center WC1.
		/// </summary>
		private static Operation Op(string id, PDCPostingCodes last, decimal open = 0)
		{
			return new Operation { Code = "C" + id, ScannedOperationID = id, OperationCode = "10", OperationName = "Turn", IsPDCEnabled = true,
				Feature = "F", ProductionOrderDocEntry = 5, ProductionOrderDocNum = "500", MainProductCode = "P", LastPDCBookingCode = last,
				LastPDCBookingDate = HourAgo.Date, LastPDCBookingTime = HourAgo - HourAgo.Date, LastPDCBookingWorkCenter = "WC1", OpenQuantity = open };
		}

		/// <summary>Employee 7 behind the login with these operations running, the running-jobs screen open and the given IDs selected.</summary>
		private static TestUI Running(Action<InMemoryPDCServices> setup, params string[] selected)
		{
			TestUI ui = TestUI.Start(server =>
			{
				server.Employees[0].MaximumParallelOperations = 3;
				// Both jobs were last booked with StartIdle, which the stop screen treats as a job
				// (caption CompleteJob); tests wanting a setup overwrite LastPDCBookingCode in
				// their setup action, which runs after this list is filled.
				server.RunningOperations[7] = new List<Operation> { Op("OP1", PDCPostingCodes.StartIdle), Op("OP2", PDCPostingCodes.StartIdle) };
				if (setup != null)
					setup(server);
			});
			// LogIn opens no screen, so the running-jobs screen is opened here and the selections
			// go to its presenter.
			ui.LogIn(7);
			ui.NewRunningJobsScreen();
			foreach (string id in selected)
				ui.Events<IRunningJobsEvents>().OnOperationSelected(id);
			return ui;
		}

		/// <summary>
		/// Both helpers look the presenter up at each call, so after a second stop or confirmation
		/// screen opens they reach the newer one.
		/// </summary>
		private static IStopJobEvents Stop(TestUI ui) { return ui.Events<IStopJobEvents>(); }
		private static IJobConfirmationEvents Confirmation(TestUI ui) { return ui.Events<IJobConfirmationEvents>(); }

		[Fact]
		public void SimpleModeJobPostsTheBackDatedStartsWithTheStop()
		{
			TestUI ui = TestUI.Start(server =>
			{
				server.ExtendedTerminalConfiguration.SimpleJobCompletion = true;
				server.Operations.Add(new Operation { Code = "C9", ScannedOperationID = "OP9", IsPDCEnabled = true, Feature = "F", SetupTimeInSeconds = 600, JobTimeInSeconds = 30 });
				server.WorkCenters.Add(new WorkCenter { Code = "WC1" });
				server.WorkCentersByFeature["F"] = new List<string> { "WC1" };
			});
			ui.NewMainMenuScreen();
			ui.Events<IMainMenuEvents>().OnSimplePDCPressed();
			Assert.True(ui.Opened<ILoginScreen>());
			ui.LogIn(7); // what the login does behind the licence: running jobs read, start screen opened
			AppLogic.Me.RunningJobsOperations = new List<Operation>();
			ui.NewStartJobScreen("OP9");
			// In this mode starting the setup posts nothing and opens the stop screen at once,
			// marked as a setup and captioned for completing the job.
			ui.Events<IStartJobEvents>().OnStartSetupPressed();

			Assert.Empty(ui.Server.PDCBookings);
			ScreenRecorder stop = ui.Screen<IStopJobScreen>();
			Assert.Equal(true, stop.Last("SetSetupValue"));
			Assert.Equal("CompleteJob", stop.Last("SetCaption"));
			Stop(ui).CalculateJobStartDate(true, 0, 10); // 10 × 30 s + 600 s setup: started 15 minutes ago
			Assert.Equal(15, stop.Last("SetTotalMinutesValue"));
			// Quantity 10, rejected 0, no book-and-stay and no typed duration, with the job marked
			// completed.
			Stop(ui).OnDoneClick(10, 0, false, 0, null, null, true);
			Confirmation(ui).OnDonePressed();

			// Four bookings result: StartSetup back-dated by about 900 seconds, CompleteSetup and
			// StartIdle together 600 seconds later where the setup time ends, and CompleteBooking
			// now.
			Assert.Equal(new[] { PDCPostingCodes.StartSetup, PDCPostingCodes.CompleteSetup, PDCPostingCodes.StartIdle, PDCPostingCodes.CompleteBooking },
				ui.Server.PDCBookings.Select(b => b.PDCBookingCode));
			DateTime[] at = ui.Server.PDCBookings.Select(b => b.Date + b.Time).ToArray();
			Assert.InRange((at[3] - at[0]).TotalSeconds, 895, 905);
			Assert.Equal(at[1], at[2]);
			Assert.InRange((at[2] - at[0]).TotalSeconds, 599, 601);
			// The machine time of the final booking covers the job part only, 900 − 600 = 300
			// seconds, with a minute of tolerance either side.
			Assert.InRange(ui.Server.PDCBookings[3].MachineDuration, 240, 360);
			Assert.All(ui.Server.PDCBookings, b => Assert.Equal("WC1", b.WorkCenterCode));
			// TranslateText joins key and arguments with "|", so this text means the
			// created-booking message reported a count of 4.
			Assert.True(ui.Shown("PDCBookingHasBeenCreated|4"));
			Assert.Same(AppLogic.Me.StartJobScreen, ui.WentBackTo.Last());
		}

		[Fact]
		public void SimpleModeWithoutSetupDropsTheSetupBookingsAndATypedDurationWins()
		{
			TestUI ui = TestUI.Start(server =>
			{
				server.Operations.Add(new Operation { Code = "C9", ScannedOperationID = "OP9", IsPDCEnabled = true, Feature = "F", SetupTimeInSeconds = 600, JobTimeInSeconds = 30 });
				server.WorkCenters.Add(new WorkCenter { Code = "WC1" });
				server.WorkCentersByFeature["F"] = new List<string> { "WC1" };
			});
			ui.NewMainMenuScreen();
			ui.Events<IMainMenuEvents>().OnSimplePDCPressed();
			ui.LogIn(7);
			AppLogic.Me.RunningJobsOperations = new List<Operation>();
			ui.NewStartJobScreen("OP9");
			ui.Events<IStartJobEvents>().OnStartSetupPressed();
			// False leaves the setup out, and the 120 typed seconds override the 10 × 30 = 300
			// seconds from the job time, so 2 minutes are shown and the two bookings lie about 120
			// seconds apart.
			Stop(ui).CalculateJobStartDate(false, 120, 10);
			Assert.Equal(2, ui.Screen<IStopJobScreen>().Last("SetTotalMinutesValue"));
			Stop(ui).OnDoneClick(10, 0, false, 120, null, null, true);
			Confirmation(ui).OnDonePressed();

			Assert.Equal(new[] { PDCPostingCodes.StartIdle, PDCPostingCodes.CompleteBooking }, ui.Server.PDCBookings.Select(b => b.PDCBookingCode));
			DateTime[] at = ui.Server.PDCBookings.Select(b => b.Date + b.Time).ToArray();
			Assert.InRange((at[1] - at[0]).TotalSeconds, 115, 125);
		}

		[Fact]
		public void StoppingARunningJobPostsTheCompleteBookingWithDurations()
		{
			// COP1's personal duration factor arrives as the booking's person duration, while the
			// machine duration follows from the hour since the last booking.
			TestUI ui = Running(server => server.PersonalDurationFactors["COP1"] = 1800, "OP1");
			ui.Events<IRunningJobsEvents>().OnStopSelectedJobs();
			Assert.Equal("CompleteJob", ui.Screen<IStopJobScreen>().Last("SetCaption"));
			// Quantity 8, rejected 2, no book-and-stay, no typed duration, comment "ok" and job
			// completed, which reappear field by field in the posted booking.
			Stop(ui).OnDoneClick(8, 2, false, 0, null, "ok", true);
			Assert.Equal("CompleteJobConfirmation", ui.Screen<IJobConfirmationScreen>().Last("SetCaption"));
			Confirmation(ui).OnDonePressed();

			PDCBooking b = Assert.Single(ui.Server.PDCBookings);
			Assert.Equal(PDCPostingCodes.CompleteBooking, b.PDCBookingCode);
			Assert.Equal(new object[] { "COP1", "WC1", 7, 8m, 2m, "ok", true }, new object[] { b.ProductionOrderOperationID, b.WorkCenterCode, b.EmployeeID, b.CompletedQuantity, b.RejectedQuantity, b.Comment, b.IsJobCompleted });
			Assert.InRange(b.MachineDuration, 3540, 3660);
			Assert.Equal(1800, b.PersonDuration);
			Assert.True(ui.Shown("PDCBookingHasBeenCreated|1"));
			Assert.Same(ui.Screen<IRunningJobsScreen>(), ui.WentBackTo.Last());
		}

		[Fact]
		public void StoppingTwoJobsOpensTheSecondStopScreenAndPostsBothTogether()
		{
			// Index 1 is OP2; with bin locations chosen from a list, the first stop screen allows
			// editing the bin location and the second, for the PMX-managed job, does not.
			TestUI ui = Running(s => { s.ExtendedTerminalConfiguration.BinLocationSelectFromList = true; s.RunningOperations[7][1].IsPMXManagedWarehouse = true; }, "OP1", "OP2");
			ui.Events<IRunningJobsEvents>().OnStopSelectedJobs();
			Assert.Equal(true, ui.Screen<IStopJobScreen>().Last("SetBinLocationEditable"));
			Stop(ui).OnDoneClick(1, 0, false, 0, null, null, true);
			Confirmation(ui).OnDonePressed();
			// The first confirmation posts nothing and opens a stop screen for the second selected
			// job; both bookings go to the server together after the second confirmation, in
			// selection order.
			Assert.Empty(ui.Server.PDCBookings);
			Assert.Equal(2, ui.Screens.Count(s => s.ScreenType == typeof(IStopJobScreen)));
			Assert.Equal(false, ui.Screen<IStopJobScreen>().Last("SetBinLocationEditable")); // OP2's warehouse is PMX-managed

			Stop(ui).OnDoneClick(2, 0, false, 0, null, null, true);
			Confirmation(ui).OnDonePressed();
			Assert.Equal(new[] { "COP1", "COP2" }, ui.Server.PDCBookings.Select(b => b.ProductionOrderOperationID));
			Assert.True(ui.Shown("PDCBookingHasBeenCreated|2"));
		}

		[Theory]
		[InlineData(-1, 0, 0, "QuantityMustBeNonNegative")]
		[InlineData(0, -1, 0, "RejectedQuantityMustBeNonNegative")]
		[InlineData(0, 0, -1, "JobMinutesMustBeNonNegative")]
		public void NegativeValuesAreRefused(decimal quantity, decimal rejected, decimal duration, string message)
		{
			TestUI ui = Running(null, "OP1");
			ui.Events<IRunningJobsEvents>().OnStopSelectedJobs();
			// Each row makes one of quantity, rejected quantity or duration negative; the stop is
			// refused with exactly one error and no confirmation screen opens.
			Stop(ui).OnDoneClick(quantity, rejected, false, duration, null, null, true);
			Assert.Equal(new[] { "Error: " + message }, ui.Messages);
			Assert.False(ui.Opened<IJobConfirmationScreen>());
		}

		[Fact]
		public void TheQuantitiesQueryWarnsOrRefuses()
		{
			// The server answers the quantities user query with a warning, which appears as the
			// second caption of a message box instead of the confirmation.
			TestUI ui = Running(server => server.UserQueryResponses["JobQuantitiesUserQuery"] = new Response { Warning = "Too many" }, "OP1");
			ui.Events<IRunningJobsEvents>().OnStopSelectedJobs();
			Stop(ui).OnDoneClick(99, 0, false, 0, null, null, true);
			Assert.Equal("Too many", ui.Screen<IMessageBoxScreen>().Of("SetCaptions").Last()[1]);
			Assert.False(ui.Opened<IJobConfirmationScreen>());
			// Button 1 reaches the stop screen as SetMessageBoxAnswer with the query's identifier;
			// handing that identifier back accepts the quantities and opens the confirmation.
			ui.Events<IMessageBoxEvents>().OnButtonPressed(1);
			Assert.Equal(new object[] { 1, "JQ_New" }, ui.Screen<IStopJobScreen>().Of("SetMessageBoxAnswer").Last());
			Stop(ui).OnOKansweredForWarningResultedUserQuery("JQ_New");
			Assert.Equal(99m, AppLogic.Me.CurrentPDCBooking.CompletedQuantity);
			Assert.True(ui.Opened<IJobConfirmationScreen>());

			// With an error in place of the warning, the same quantities are refused with an error
			// message.
			ui.Server.UserQueryResponses["JobQuantitiesUserQuery"] = new Response { Error = "No way" };
			Stop(ui).OnDoneClick(99, 0, false, 0, null, null, true);
			Assert.Equal("Error: No way", ui.Messages.Last());
		}

		[Theory]
		[InlineData(PDCPostingCodes.StartIdle, "PartialJob", PDCPostingCodes.PartialBooking, "PartialJobConfirmation")]
		[InlineData(PDCPostingCodes.StartSetup, "PartialSetup", PDCPostingCodes.PartialSetup, "PartialSetupConfirmation")]
		public void InterruptPostsAPartialBooking(PDCPostingCodes last, string caption, PDCPostingCodes posted, string confirmation)
		{
			TestUI ui = Running(server => server.RunningOperations[7][0].LastPDCBookingCode = last, "OP1");
			ui.Events<IRunningJobsEvents>().OnBreakSelectedJobs();
			Assert.Equal(caption, ui.Screen<IStopJobScreen>().Last("SetCaption"));
			// Book-and-stay is hidden because the configuration leaves it off; the last argument
			// false leaves the job not completed.
			Assert.True(ui.Screen<IStopJobScreen>().Of("HideBookAndStay").Any());
			Stop(ui).OnDoneClick(3, 0, false, 0, null, null, false);
			Assert.Equal(confirmation, ui.Screen<IJobConfirmationScreen>().Last("SetCaption"));
			Confirmation(ui).OnDonePressed();

			PDCBooking b = Assert.Single(ui.Server.PDCBookings);
			Assert.Equal(posted, b.PDCBookingCode);
			Assert.InRange(b.MachineDuration, 3540, 3660);
			Assert.Same(ui.Screen<IRunningJobsScreen>(), ui.WentBackTo.Last());
		}

		[Fact]
		public void InterruptingTwoJobsPostsBothAfterTheSecondConfirmation()
		{
			TestUI ui = Running(null, "OP1", "OP2");
			ui.Events<IRunningJobsEvents>().OnBreakSelectedJobs();
			Stop(ui).OnDoneClick(1, 0, false, 0, null, null, false);
			Confirmation(ui).OnDonePressed();
			Assert.Empty(ui.Server.PDCBookings);
			Assert.Equal("PartialJob", ui.Screen<IStopJobScreen>().Last("SetCaption"));
			Stop(ui).OnDoneClick(2, 0, false, 0, null, null, false);
			Confirmation(ui).OnDonePressed();

			Assert.Equal(new[] { "COP1", "COP2" }, ui.Server.PDCBookings.Select(b => b.ProductionOrderOperationID));
			Assert.All(ui.Server.PDCBookings, b => Assert.Equal(PDCPostingCodes.PartialBooking, b.PDCBookingCode));
			Assert.True(ui.Shown("PDCBookingHasBeenCreated|2"));
		}

		[Theory]
		[InlineData(5, typeof(IStopJobScreen))]
		[InlineData(0, typeof(IRunningJobsScreen))]
		public void BookAndStayPostsAtOnceAndStaysWhileQuantityIsOpen(decimal openAfter, Type backTo)
		{
			TestUI ui = Running(server => server.Configuration.IsPartialBookAndStayEnabled = true, "OP2"); // OP1 shares its operation code
			ui.Events<IRunningJobsEvents>().OnBreakSelectedJobs();
			Assert.False(ui.Screen<IStopJobScreen>().Of("HideBookAndStay").Any());
			ui.Server.RunningOperations[7][1].OpenQuantity = openAfter; // what the server holds after the booking
			// The third argument true books and stays: the partial booking is posted at once
			// without a confirmation screen, and CreatedPDCBookings is left empty.
			Stop(ui).OnDoneClick(3, 0, true, 0, null, null, false);

			Assert.False(ui.Opened<IJobConfirmationScreen>());
			PDCBooking b = Assert.Single(ui.Server.PDCBookings);
			Assert.Equal(PDCPostingCodes.PartialBooking, b.PDCBookingCode);
			Assert.Equal(3m, b.CompletedQuantity);
			Assert.True(ui.Shown("PDCBookingHasBeenCreated|1"));
			Assert.Same(ui.Screens.Last(s => s.ScreenType == backTo), ui.WentBackTo.Last());
			Assert.Empty(AppLogic.Me.CreatedPDCBookings);
			Assert.Equal(openAfter != 0, ui.Screen<IStopJobScreen>().Of("SetTotalMinutesValue").Count > 1); // times reloaded on return
		}

		[Fact]
		public void AJobStartedAfterABookAndStayStillGoesThroughTheConfirmation()
		{
			TestUI ui = Running(server =>
			{
				server.Configuration.IsPartialBookAndStayEnabled = true;
				server.WorkCenters.Add(new WorkCenter { Code = "WC1" });
				server.WorkCentersByFeature["F"] = new List<string> { "WC1" };
				// OP3 becomes a startable operation on feature F, whose work center WC1 also
				// exists, so it can be scanned on the start screen.
				server.Operations.Add(Op("OP3", PDCPostingCodes.StartIdle));
			}, "OP1");
			ui.Events<IRunningJobsEvents>().OnBreakSelectedJobs();
			Stop(ui).OnDoneClick(3, 0, true, 0, null, null, false);
			ui.Events<IRunningJobsEvents>().OnStartButtonClicked();
			ui.Events<IStartJobEvents>().OnOperationIDScanned("OP3");
			ui.Events<IStartJobEvents>().OnStartjobPressed();

			Assert.True(ui.Opened<IJobConfirmationScreen>());
			Assert.Single(ui.Server.PDCBookings);
		}

		[Theory]
		[InlineData(1, new[] { PDCPostingCodes.CompleteSetup, PDCPostingCodes.StartIdle })]
		[InlineData(2, new[] { PDCPostingCodes.CompleteSetup })]
		public void FinishingASetupAsksToStartTheJob(int button, PDCPostingCodes[] posted)
		{
			TestUI ui = Running(server => server.RunningOperations[7][0].LastPDCBookingCode = PDCPostingCodes.StartSetup, "OP1");
			ui.Events<IRunningJobsEvents>().OnStopSelectedJobs();
			Assert.Equal("CompleteSetup", ui.Screen<IStopJobScreen>().Last("SetCaption"));
			Stop(ui).OnDoneClick(0, 0, false, 0, null, null, false);
			Confirmation(ui).OnDonePressed();
			Assert.Empty(ui.Server.PDCBookings);
			Assert.Equal("YouHaveJustFinishedSetup", ui.Screen<IMessageBoxScreen>().Of("SetCaptions").Last()[1]);

			ui.Events<IMessageBoxEvents>().OnButtonPressed(button);
			Assert.Equal(new object[] { button, null }, ui.Screen<IJobConfirmationScreen>().Of("SetMessageBoxAnswer").Last());
			Confirmation(ui).OnStartJobPart(button); // as the platform screen passes the answer on

			Assert.Equal(posted, ui.Server.PDCBookings.Select(b => b.PDCBookingCode));
			Assert.All(ui.Server.PDCBookings, b => Assert.Equal(new object[] { "COP1", "WC1", 7 }, new object[] { b.ProductionOrderOperationID, b.WorkCenterCode, b.EmployeeID }));
			Assert.True(ui.Shown("PDCBookingHasBeenCreated|" + posted.Length));
		}

		[Fact]
		public void AFinishedSetupThatFailedToSendIsSentOnceWhenConfirmedAgain()
		{
			TestUI ui = Running(server => server.RunningOperations[7][0].LastPDCBookingCode = PDCPostingCodes.StartSetup, "OP1");
			ui.Events<IRunningJobsEvents>().OnStopSelectedJobs();
			Stop(ui).OnDoneClick(0, 0, false, 0, null, null, false);
			// Only the next CreatePDCBookings call fails; FailingServer clears FailOn as it
			// throws, so the second attempt reaches the server.
			ui.FailOn = "CreatePDCBookings";
			Confirmation(ui).OnDonePressed();
			Confirmation(ui).OnStartJobPart(1);
			Assert.Equal("Exception: The server cannot be reached.", ui.Messages.Single());

			// Confirming and answering again posts exactly the two bookings, with nothing left
			// over from the failed attempt.
			Confirmation(ui).OnDonePressed();
			Confirmation(ui).OnStartJobPart(1);
			Assert.Equal(new[] { PDCPostingCodes.CompleteSetup, PDCPostingCodes.StartIdle }, ui.Server.PDCBookings.Select(b => b.PDCBookingCode));
		}

		[Fact]
		public void ASetupStoppedWithAJobStopsBoth()
		{
			// OP1 is in setup and OP2 is a running job, so answering yes after the setup
			// confirmation moves on to the stop screen for OP2 and posts nothing yet.
			TestUI ui = Running(server => server.RunningOperations[7][0].LastPDCBookingCode = PDCPostingCodes.StartSetup, "OP1", "OP2");
			ui.Events<IRunningJobsEvents>().OnStopSelectedJobs();
			Stop(ui).OnDoneClick(0, 0, false, 0, null, null, false);
			Confirmation(ui).OnDonePressed();
			Confirmation(ui).OnStartJobPart(1);
			Assert.Empty(ui.Server.PDCBookings);
			Assert.Equal("CompleteJob", ui.Screen<IStopJobScreen>().Last("SetCaption"));

			Stop(ui).OnDoneClick(4, 0, false, 0, null, null, true);
			Confirmation(ui).OnDonePressed();
			// All three bookings post together after the job's confirmation, the setup's two for
			// COP1 first.
			Assert.Equal(new[] { PDCPostingCodes.CompleteSetup, PDCPostingCodes.StartIdle, PDCPostingCodes.CompleteBooking }, ui.Server.PDCBookings.Select(b => b.PDCBookingCode));
			Assert.Equal(new[] { "COP1", "COP1", "COP2" }, ui.Server.PDCBookings.Select(b => b.ProductionOrderOperationID));
		}

		[Fact]
		public void CancellingTheStopAsksFirst()
		{
			TestUI ui = Running(null, "OP1");
			ui.Events<IRunningJobsEvents>().OnStopSelectedJobs();
			Stop(ui).OnCancelPressed();
			Assert.False(ui.Screen<IStopJobScreen>().Closed);
			Stop(ui).OnCancelAnswered(2);
			Assert.False(ui.Screen<IStopJobScreen>().Closed);
			Stop(ui).OnCancelAnswered(1);
			Assert.True(ui.Screen<IStopJobScreen>().Closed);
		}
	}
}
