/*
 * xUnit tests that drive the app's navigation through the TestUI harness and an in-memory server.
 * Each test configures the server, raises events on a screen's event interface, and then checks
 * four things: the screens the harness recorded with their calls and return values, the messages
 * shown, the WentBackTo list, and the state read from AppLogic.Me. Areas covered are the splash
 * routing for each set of enabled modules, the main menu buttons, the message box and simple
 * chooser, timeouts and logouts that return to the right login, and customization pages with their
 * protected fields and event results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppLogicBaseCustomization;
using BxServiceCommon.Data;
using BXPPSMobilePDCData;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using PeltaLio.Stubs;
using Xunit;

namespace PeltaLio.Tests
{
	public class NavigationTests
	{
		/// <summary>Starts with only the given modules on ("PDC QC …") and the simple job completion settings.</summary>
		private static TestUI StartWith(string modules, bool simple = false, bool simpleOnly = false, Action<InMemoryPDCServices> setup = null)
		{
			return TestUI.Start(server =>
			{
				server.Configuration.PDCEnabled = false;
				foreach (string m in modules.Split(' '))
					typeof(Configuration).GetProperty(m + "Enabled").SetValue(server.Configuration, true);
				server.ExtendedTerminalConfiguration.SimpleJobCompletion = simple;
				server.ExtendedTerminalConfiguration.SimpleJobCompletionOnly = simpleOnly;
				if (setup != null)
					setup(server);
			});
		}

		private static Type ScreenTypeOf(string name)
		{
			// Maps a short name to a screen interface in the assembly of ISplashScreen. For
			// example, "QCLogin" becomes PeltaLio.Screens.IQCLoginScreen. Assembly.GetType returns
			// null for an unknown name, so a misspelt row fails the equality assert rather than
			// throwing.
			return typeof(ISplashScreen).Assembly.GetType("PeltaLio.Screens.I" + name + "Screen");
		}

		/// <summary>
		/// Each row gives the modules that are on, the two simple job completion flags, the
		/// expected screen and events class, and the expected simple job mode. A single module
		/// opens its own login. WM reuses the QCLogin screen with WorkshopLoginEvents, and WCJ and
		/// WCT share WCLogin. PDC with another module opens the main menu, unless
		/// SimpleJobCompletionOnly is set, which forces the PDC login in simple mode even with PTM
		/// on.
		/// </summary>
		[Theory]
		[InlineData("PDC", false, false, "Login", "LoginEvents", false)]
		[InlineData("PDC", true, true, "Login", "LoginEvents", true)]
		[InlineData("PDC", true, false, "MainMenu", "MainMenuEvents", false)]
		[InlineData("PTM", false, false, "PTM", "PTMEvents", false)]
		[InlineData("QC", false, false, "QCLogin", "QCLoginEvents", false)]
		[InlineData("WM", false, false, "QCLogin", "WorkshopLoginEvents", false)]
		[InlineData("WCJ", false, false, "WCLogin", "WCJLoginEvents", false)]
		[InlineData("WCT", false, false, "WCLogin", "WCTLoginEvents", false)]
		[InlineData("PDC QC", false, false, "MainMenu", "MainMenuEvents", false)]
		[InlineData("PDC PTM", true, true, "Login", "LoginEvents", true)]
		public void TheSplashOpensTheFirstScreenOfTheModulesOn(string modules, bool simple, bool simpleOnly, string screen, string events, bool simpleMode)
		{
			TestUI ui = StartWith(modules, simple, simpleOnly);

			// Finishing the splash is what triggers the routing. The last recorded screen is the
			// one it opened.
			ui.Events<ISplashEvents>().OnFinished();

			ScreenRecorder opened = ui.Screens.Last();
			Assert.Equal(ScreenTypeOf(screen), opened.ScreenType);
			Assert.Equal(events, opened.Events.GetType().Name);
			Assert.Equal(simpleMode, AppLogic.Me.IsSimpleJobMode);
			Assert.Empty(ui.Messages);
		}

		/// <summary>
		/// The two rows turn on complementary module sets, so each of the seven menu flags is
		/// checked both on and off.
		/// </summary>
		[Theory]
		[InlineData("PDC QC WCJ", new[] { false, true, true, false, true, false, true })]
		[InlineData("PTM WM WCT", new[] { true, false, false, true, false, true, false })]
		public void TheMainMenuEnablesOneMenuPerModuleAndSimplePDCWithPDC(string modules, bool[] menus)
		{
			TestUI ui = StartWith(modules, true);

			ui.Events<ISplashEvents>().OnFinished();

			// EnableMenus must be called exactly once, with seven bool arguments in this order.
			Assert.Equal(menus.Cast<object>(), ui.Screen<IMainMenuScreen>().Of("EnableMenus").Single());
			Assert.Same(ui.Screen<IMainMenuScreen>(), AppLogic.Me.MainMenuScreen);
		}

		[Theory]
		[InlineData("OnPDCPressed", "Login", "LoginEvents")]
		[InlineData("OnSimplePDCPressed", "Login", "LoginEvents")]
		[InlineData("OnPTMPressed", "PTM", "PTMEvents")]
		[InlineData("OnQCPressed", "QCLogin", "QCLoginEvents")]
		[InlineData("OnPMPressed", "QCLogin", "WorkshopLoginEvents")]
		[InlineData("OnWCJPressed", "WCLogin", "WCJLoginEvents")]
		[InlineData("OnWCTPressed", "WCLogin", "WCTLoginEvents")]
		public void EachMenuButtonOpensItsLoginInItsMode(string button, string screen, string events)
		{
			TestUI ui = StartWith("PDC PTM QC WM WCJ WCT", true);
			ui.Events<ISplashEvents>().OnFinished();
			// the flags start the other way round, so each button must set its own
			AppLogic.Me.IsSimpleJobMode = button == "OnPDCPressed";
			AppLogic.Me.IsPMLogin = button == "OnQCPressed";
			AppLogic.Me.IsWCJLogin = button == "OnWCTPressed";

			// The button handler is invoked by name so that one theory covers all seven menu
			// entries.
			typeof(IMainMenuEvents).GetMethod(button).Invoke(ui.Events<IMainMenuEvents>(), null);

			ScreenRecorder opened = ui.Screens.Last();
			Assert.Equal(ScreenTypeOf(screen), opened.ScreenType);
			Assert.Equal(events, opened.Events.GetType().Name);
			// Only the SimplePDC button leaves simple job mode on. Every other button must switch
			// it off.
			Assert.Equal(button == "OnSimplePDCPressed", AppLogic.Me.IsSimpleJobMode);
		}

		[Fact]
		public void AMessageBoxShowsItsCaptionsAndHandsTheButtonAndIdToItsParent()
		{
			// A warning from the identification user query is what makes the login show a message
			// box instead of logging in.
			TestUI ui = TestUI.Start(server => server.UserQueryResponses["ExecuteUserIdentificationUserQuery"] = new Response { Warning = "Check your badge" });
			ui.Events<ISplashEvents>().OnFinished();
			ILoginEvents login = ui.Events<ILoginEvents>();
			login.OnEmployeeIDScanned("7");

			login.OnButtonLoginPressed();

			ScreenRecorder box = ui.Screen<IMessageBoxScreen>();
			// SetCaptions receives the message type, the text, the two button captions and a
			// trailing null.
			Assert.Equal(new object[] { MessageType.Warning, "Check your badge", "OK", "Cancel", null }, box.Of("SetCaptions").Single());
			ui.Events<IMessageBoxEvents>().OnButtonPressed(2);
			Assert.True(box.Closed);
			// The parent login screen receives the pressed button number together with the box's
			// ID "UI_Login".
			Assert.Equal(new object[] { 2, "UI_Login" }, ui.Screen<ILoginScreen>().Of("SetMessageBoxAnswer").Single());
		}

		[Fact]
		public void AChooserShowsItsListSearchesItAndHandsThePickToItsParent()
		{
			// The search below matches case-insensitively on code or name. "bR" hits BRK by its
			// code and by "Break", and X1 only by its name "Brake repair", while DOC/"Doctor" is
			// left out.
			var reasons = new List<Reason> { new Reason { Code = "BRK", Name = "Break" }, new Reason { Code = "DOC", Name = "Doctor" }, new Reason { Code = "X1", Name = "Brake repair" } };
			TestUI ui = StartWith("PTM", setup: server => server.Reasons = reasons);
			ui.Events<ISplashEvents>().OnFinished();

			ui.Events<IPTMEvents>().OnReasonCFLPressed();

			ScreenRecorder chooser = ui.Screen<ISimpleChooserScreen>();
			ISimpleChooserEvents events = ui.Events<ISimpleChooserEvents>();
			var list = (List<Reason>)chooser.Of("SetDefaults").First()[0];
			Assert.Equal(new[] { "BRK", "DOC", "X1" }, list.Select(r => r.Code));
			events.OnSearchTextChanged("bR");
			var found = (IEnumerable<ISimpleChooserItem>)chooser.Of("SetFilteredList").Last()[0];
			Assert.Equal(new[] { "BRK", "X1" }, found.Select(r => r.UICode));
			// The second SetFilteredList argument is the item to focus. It is the first match, and
			// it is null when nothing matches, as with "zz".
			Assert.Same(found.First(), chooser.Of("SetFilteredList").Last()[1]);
			events.OnSearchTextChanged("");
			// An empty search hands back the very list given in SetDefaults, not a copy.
			Assert.Same(list, chooser.Of("SetFilteredList").Last()[0]);
			events.OnSearchTextChanged("zz");
			Assert.Null(chooser.Of("SetFilteredList").Last()[1]);

			// Picking nothing shows an error and leaves the chooser open. A real pick is forwarded
			// with its kind name "Reason" to the PTM screen, and then the chooser closes.
			events.OnDataSelected(null);
			Assert.Equal("Error: YouShouldPickAnItemFirst", ui.Messages.Single());
			Assert.False(chooser.Closed);
			events.OnDataSelected(list[1]);
			Assert.Equal(new object[] { "Reason", list[1] }, ui.Screen<IPTMScreen>().Of("OnItemReceivedFromChooser").Single());
			Assert.True(chooser.Closed);
		}

		[Fact]
		public void NewInTheSSCCChooserCreatesOneAndFocusesIt()
		{
			// the chooser loads again to show the new one, with its page's protected fields still registered
			TestUI ui = TestUI.Start(server => server.CustomizationData.Pages.Add(Page("SimpleChooserScreen")));
			ui.LogIn(7);
			var ssccs = new List<SerialShippingContainer>();
			// The new container is added to this same list, so ssccs.Single() below sees it.
			ui.NewSimpleChooserScreen(null, ssccs, null, SimpleChooserKind.SerialShippingContainer, "SSCC");

			ui.Events<ISimpleChooserEvents>().OnNewPressed();

			SerialShippingContainer created = ssccs.Single();
			Assert.Equal(created.SSCC, ui.Server.SSCCs[""].Single().SSCC);
			// The second SetDefaults argument of the reload is the focused item, which must be the
			// new container.
			Assert.Same(created, ui.Screen<ISimpleChooserScreen>().Of("SetDefaults").Last()[1]);
			Assert.Empty(ui.Messages);
			// "A" is the default of the protected Shift field on the page built by Page.
			Assert.Equal("A", AppLogic.Me.ProtectedFields["Shift"]);
		}

		[Theory]
		[InlineData(true, "Warning: TimeExpireLogout|Ada|Lovelace")]
		[InlineData(false, "Info: SuccessfullLogout|Ada|Lovelace")]
		public void ATimeOutOrALogoutDropsTheEmployeeAndGoesBackToTheLogin(bool timeOut, string message)
		{
			// The timeouts set here apply only to the running jobs screen. The splash and login
			// screens report 0 for both values, so they never time out.
			TestUI ui = TestUI.Start(server => { server.Configuration.GlobalIdleTimeout = 60; server.Configuration.GlobalScreenTimeout = 30; });
			ui.Events<ISplashEvents>().OnFinished();
			ui.LogIn(7);
			AppLogic.Me.RunningJobsOperations = new List<Operation>();
			ui.NewRunningJobsScreen();
			Assert.Equal(new object[] { 60, 30 }, new[] { ui.Screen<IRunningJobsScreen>().Returns["IdleTimeoutInSeconds"], ui.Screen<IRunningJobsScreen>().Returns["ScreenTimeoutInSeconds"] });
			foreach (ScreenRecorder s in new[] { ui.Screen<ISplashScreen>(), ui.Screen<ILoginScreen>() })
				Assert.Equal(new object[] { 0, 0 }, new[] { s.Returns["IdleTimeoutInSeconds"], s.Returns["ScreenTimeoutInSeconds"] });

			if (timeOut)
				ui.Events<IRunningJobsEvents>().OnTimeOut();
			else
				ui.Events<IRunningJobsEvents>().OnLogout();

			// A timeout and a logout end the same way: the employee is dropped and the app goes
			// back to the login screen. Only the message kind and key differ, Warning
			// TimeExpireLogout against Info SuccessfullLogout.
			Assert.Null(AppLogic.Me.Employee);
			Assert.Equal(message, ui.Messages.Single());
			Assert.Same(ui.Screen<ILoginScreen>(), ui.WentBackTo.Single());
		}

		[Fact]
		public void AQCTimeOutGoesBackToTheQCLogin()
		{
			TestUI ui = StartWith("PDC QC", setup: server => server.Configuration.GlobalIdleTimeout = 60);
			ui.Events<ISplashEvents>().OnFinished();
			ui.Events<IMainMenuEvents>().OnQCPressed();
			ui.LogIn(7);
			ui.NewQCMenuScreen();
			// Only the QC menu gets the idle timeout of 60. The main menu and the QC login return
			// 0.
			Assert.Equal(new object[] { 0, 0, 60 }, new[] { ui.Screen<IMainMenuScreen>(), ui.Screen<IQCLoginScreen>(), ui.Screen<IQCMenuScreen>() }.Select(s => s.Returns["IdleTimeoutInSeconds"]));

			ui.Events<IQCMenuEvents>().OnTimeOut();

			Assert.Null(AppLogic.Me.Employee);
			Assert.Equal("Warning: TimeExpireLogout|Ada|Lovelace", ui.Messages.Single());
			Assert.Same(ui.Screen<IQCLoginScreen>(), ui.WentBackTo.Single());
		}

		[Theory]
		[InlineData("WCJ")]
		[InlineData("WCT")]
		public void AWorkCenterTimeOutGoesBackToTheWorkCenterLogin(string module)
		{
			TestUI ui = StartWith(module);
			ui.Events<ISplashEvents>().OnFinished();
			ui.LogIn(7);
			// WCJ times out from its list screen, while WCT times out from the item screen that
			// its list's New button opens. Both return to the shared WCLogin screen.
			if (module == "WCJ")
			{
				ui.NewWCJListScreen();
				ui.Events<IWCJListEvents>().OnTimeOut();
			}
			else
			{
				ui.NewWCTListScreen();
				ui.Events<IWCTListEvents>().OnNewPressed();
				ui.Events<IWCTItemEvents>().OnTimeOut();
			}

			Assert.Null(AppLogic.Me.Employee);
			Assert.Equal("Warning: TimeExpireLogout|Ada|Lovelace", ui.Messages.Single());
			Assert.Same(ui.Screen<IWCLoginScreen>(), ui.WentBackTo.Single());
		}

		private static PageCustomizationInfo Page(string screenID, string eventName = null, CustomizationEventResultType result = CustomizationEventResultType.OK)
		{
			// Each page carries two protected fields, Shift with default "A" and Badge without a
			// default, plus the unprotected Note. When an event name is given, that event answers
			// with the given result type and the message "custom says".
			var page = new PageCustomizationInfo { ScreenID = screenID };
			page.CustomFields.Add(new CustomFieldInfo { FieldName = "Shift", IsProtected = true, DefaultValue = "A" });
			page.CustomFields.Add(new CustomFieldInfo { FieldName = "Badge", IsProtected = true });
			page.CustomFields.Add(new CustomFieldInfo { FieldName = "Note" });
			if (eventName != null)
				page.Events[eventName] = new CustomizationEventResult { ResultType = result, Message = "custom says" };
			return page;
		}

		[Fact]
		public void AScreensProtectedCustomFieldsLiveWhileItIsLoaded()
		{
			TestUI ui = TestUI.Start(server => server.CustomizationData.Pages.Add(Page("LoginScreen")));

			ui.Events<ISplashEvents>().OnFinished();

			// Only the protected fields are registered, so Note is absent. Badge is present with
			// no default.
			Assert.Equal(new[] { "Badge", "Shift" }, AppLogic.Me.ProtectedFields.Keys.OrderBy(k => k));
			Assert.Equal("A", AppLogic.Me.ProtectedFields["Shift"]);
			Assert.Equal("LoginScreen", ((PageCustomizationInfo)ui.Screen<ILoginScreen>().Of("SetupCustomization").Single()[0]).ScreenID);
			ui.Events<ILoginEvents>().OnUnload();
			// Unloading the login screen drops all of its protected fields.
			Assert.Empty(AppLogic.Me.ProtectedFields);
		}

		[Theory]
		[InlineData(null, true, true, "")]
		[InlineData(CustomizationEventResultType.ERROR, true, false, "Error: custom says")]
		[InlineData(CustomizationEventResultType.OK, true, true, "")]
		[InlineData(CustomizationEventResultType.INFO, true, true, "Info: custom says")]
		[InlineData(CustomizationEventResultType.YESNO_MB, true, true, "YesNoBox: custom says")]
		[InlineData(CustomizationEventResultType.YESNO_MB, false, false, "YesNoBox: custom says")]
		[InlineData(CustomizationEventResultType.YESNO_MB, true, false, "YesNoBox: custom says", true)]
		[InlineData(CustomizationEventResultType.ERROR_MB, true, false, "ErrorBox: custom says", true)]
		public void ACustomizationEventAnswersByItsResultType(CustomizationEventResultType? result, bool yes, bool goesOn, string message, bool callback = false)
		{
			// This is an empty action compared by reference below, so that the pending action can
			// be identified as this exact callback.
			Action then = () => { };
			TestUI ui = TestUI.Start(server => server.CustomizationData.Pages.Add(result == null ? Page("LoginScreen") : Page("LoginScreen", "OnLoginPressed", result.Value)));
			// The answer has to be set before the boxes appear, because the harness answers yes/no
			// boxes from this value.
			ui.YesNoAnswer = yes;
			ui.Events<ISplashEvents>().OnFinished();
			ScreenRecorder screen = ui.Screen<ILoginScreen>();
			// the platform screen gets the events it raises customization events on from SetupCustomization
			var events = (IMScreenCustomizationEvents)screen.Of("SetupCustomization").Single()[1];

			Assert.Equal(goesOn, events.Customization_Event("LoginScreen", "OnLoginPressed", (IMScreenCustomizationServices)(object)screen, callback ? then : null));
			Assert.Equal(message, string.Join(";", ui.Messages));
			// with a callback the box's answer goes on through it; after an error box nothing goes on
			Assert.Equal(callback && result != CustomizationEventResultType.ERROR_MB ? then : null, ui.PendingMessageBoxAction);
		}

		[Fact]
		public void TheALObjectValuesComeFromAppLogicAndThePresenter()
		{
			TestUI ui = TestUI.Start();
			ui.LogIn(7);
			var reason = new Reason { Code = "BRK" };
			ui.NewSimpleChooserScreen(null, new List<Reason> { reason }, reason, SimpleChooserKind.Reason, "Reason");
			var events = (IMScreenCustomizationEvents)ui.Screen<ISimpleChooserScreen>().Of("SetupCustomization").Single()[1];

			// The values mix AppLogic state (employee, terminal ID, current booking) with the
			// presenter's selected item.
			Dictionary<string, object> values = events.Customization_GetALObjectValues("SimpleChooserScreen");

			Assert.Equal(7, ((Employee)values["Employee"]).EmpNumber);
			Assert.Equal("T1", values["TerminalID"]);
			Assert.Same(reason, values["SelectedItem"]);
			// CurrentPDCBooking is present as a key even though this test never sets a booking.
			Assert.True(values.ContainsKey("CurrentPDCBooking"));
		}

		[Fact]
		public void TheBookingCreatedEventOfTheJobConfirmationGoesThroughCustomization()
		{
			// The page makes the booking-created event of the job confirmation answer INFO with
			// "custom says".
			TestUI ui = TestUI.Start(server => server.CustomizationData.Pages.Add(Page("JobConfirmationScreen", Events.JobConfirmationEvents.QUERY_ON_BOOKING_CREATED, CustomizationEventResultType.INFO)));
			ui.LogIn(7);
			AppLogic al = AppLogic.Me;
			al.CurrentPDCBookingBookingMode = BookingMode.Start;
			// This prepares the booking that Done would post: a start-idle booking for OP1 by
			// employee 7, with empty material and by-product lists.
			al.CurrentPDCBooking = new PDCBooking { PDCBookingCode = PDCPostingCodes.StartIdle, EmployeeID = 7, ProductionOrderOperationID = "OP1", Materials = new List<PDCMaterial>(), ByProducts = new List<PDCProduct>() };
			al.CreatedPDCBookings = new List<PDCBooking>();
			ui.NewJobConfirmationScreen();

			ui.Events<IJobConfirmationEvents>().OnDonePressed();

			Assert.Equal("OP1", ui.Server.PDCBookings.Single().ProductionOrderOperationID);
			// The customization message is shown before the booking-created confirmation, which
			// reports one booking.
			Assert.Equal(new[] { "Info: custom says", "Info: PDCBookingHasBeenCreated|1" }, ui.Messages);
		}

		[Fact]
		public void TheCustomizationServicesAndQuitReachTheServer()
		{
			TestUI ui = TestUI.Start();
			AppLogic al = AppLogic.Me;

			// The customization data comes back as the server's own instance.
			Assert.Same(ui.Server.CustomizationData, ((ICustomServiceFunctions)al).GetCustomizationDataFromServer());
			Assert.NotNull(((ICustomServiceFunctions)al).ExecuteUserQuery(new UserQueryRequest()));
			Assert.NotNull(al.UserPrinting(new UserPrintingRequest()));
			// Quit is only checked for completing without an exception.
			al.Quit();
		}
	}
}
