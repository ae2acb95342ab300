/*
 * Tests of the QC terminal and the workshop monitor, run against an in-memory server through the
 * recording test UI. StartQC seeds an in-house and an outsourced operation waiting for a check.
 * AtQCMenu logs the inspector in and opens the QC menu. AtResults then picks one of the waiting
 * rows, which opens the results screen. Tests drive menus, selection screens, choosers and value
 * screens through their event interfaces. They check recorded screen calls, the ordered messages,
 * AppLogic's shared QC state and the journals posted to the server.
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
	public class QCTests
	{
		/// <summary>
		/// Inspector 8; in-house operation 100-1 (feature F1: work center WC1 only; employee 9; a mandatory and an
		/// optional parameter); outsourced operation 200-2 (supplier S1, delivery 55); both waiting for a check.
		/// </summary>
		private static TestUI StartQC(Action<InMemoryPDCServices> more = null)
		{
			return TestUI.Start(server =>
			{
				server.Configuration.QCEnabled = true;
				// The only employee added here with the QC right. The login test refers to other
				// IDs as well.
				server.Employees.Add(new Employee { EmpNumber = 8, FirstName = "Grace", LastName = "Hopper", CanUseQCTerminal = true });
				server.WorkCenters.Add(new WorkCenter { Code = "WC1", Name = "Saw" });
				server.WorkCenters.Add(new WorkCenter { Code = "WC2", Name = "Lathe" });
				// F1 allows a single work center, so selecting an F1 operation fills it in. F2
				// allows two, so the user must choose.
				server.WorkCentersByFeature["F1"] = new List<string> { "WC1" };
				server.WorkCentersByFeature["F2"] = new List<string> { "WC1", "WC2" };
				server.Operations.Add(new Operation { Code = "100-1", OperationCode = "CUT", Feature = "F1" });
				server.Operations.Add(new Operation { Code = "200-2", OperationCode = "PAINT", Feature = "F1" });
				server.OperationEmployees["100-1"] = new List<Employee> { new Employee { EmpNumber = 9, FirstName = "Bob", LastName = "Smith" } };
				// The first parameter is mandatory and the second optional. Journals depend on the
				// first having a value.
				server.OperationParameters["100-1"] = new List<OperationParameter> { new OperationParameter { Mandatory = true }, new OperationParameter() };
				server.OperationSuppliers["200-2"] = new List<BusinessPartner> { new BusinessPartner { Code = "S1", Name = "Acme" } };
				// Deliveries are looked up by operation and supplier together.
				server.Deliveries["200-2|S1"] = new List<Delivery> { new Delivery { DocEntry = 55 } };
				// Row 0 is the in-house check of 100-1 at WC1 by employee 9. Row 1 is the
				// outsourced check of 200-2 from S1 with delivery 55.
				server.OperationsToQC.Add(new OperationToQC { ProductionOrderDocEntry = 100, ProductionOrderOperationLineNum = "1", IsInhouse = true, WorkCenterCode = "WC1", EmployeeId = 9 });
				server.OperationsToQC.Add(new OperationToQC { ProductionOrderDocEntry = 200, ProductionOrderOperationLineNum = "2", SupplierCode = "S1", DeliveryDocNum = 55 });
				if (more != null)
					more(server);
			});
		}

		/// <summary>The inspector in, as the refused QC login would do, and the QC menu opened through the connector.</summary>
		private static TestUI AtQCMenu(Action<InMemoryPDCServices> more = null)
		{
			TestUI ui = StartQC(more);
			ui.LogIn(8);
			ui.NewQCMenuScreen();
			return ui;
		}

		private static TestUI AtResults(int row)
		{
			TestUI ui = AtQCMenu();
			// Selecting a row from the server's list opens the results screen for it.
			ui.Events<IQCMenuEvents>().OnOperationSelected(ui.Server.OperationsToQC[row]);
			return ui;
		}

		private static List<OperationParameter> Parameters(TestUI ui)
		{
			// The parameter list is the one the results screen received in its last SetListValues
			// call.
			return (List<OperationParameter>)ui.Screen<IQCResultsScreen>().Last("SetListValues");
		}

		[Fact]
		public void InspectorLoginChecksTheIDAndTheRightThenStopsAtTheRefusedLicence()
		{
			TestUI ui = StartQC();
			ui.Events<ISplashEvents>().OnFinished();
			ui.Events<IMainMenuEvents>().OnQCPressed();
			var login = ui.Events<IQCLoginEvents>();
			Assert.IsType<QCLoginEvents>(login);

			// 99 matches no employee. 7 exists but lacks the QC right. 8 is accepted and filled
			// in. Pressing login then fails on the licence check, and its exception reaches the
			// messages, so the menu never opens.
			login.OnInspectorIDScanned("99");
			login.OnInspectorIDScanned("7");
			login.OnInspectorIDScanned("8");
			login.OnButtonLoginPressed();

			Assert.Equal(new[] { "Error: NoEmployeeFoundForID|99", "Error: NotAQCEmployee|Ada|Lovelace", "Exception: No valid QC licence on this server." }, ui.Messages);
			Assert.Equal(8, ((Employee)ui.Screen<IQCLoginScreen>().Last("FillInspector")).EmpNumber);
			Assert.False(ui.Opened<IQCMenuScreen>());
		}

		[Fact]
		public void QCMenuListsTheOperationsToCheckOnActivationAndReloadAndCancelLogsOut()
		{
			TestUI ui = AtQCMenu();
			ScreenRecorder menu = ui.Screen<IQCMenuScreen>();
			// Activation lists both waiting rows. After one is removed on the server, Reload lists
			// only the row of order 200.
			Assert.Equal(2, ((List<OperationToQC>)menu.Last("ShowOrHideList")).Count);

			ui.Server.OperationsToQC.RemoveAt(0);
			ui.Events<IQCMenuEvents>().OnReloadPressed();
			Assert.Equal(200, ((List<OperationToQC>)menu.Last("ShowOrHideList")).Single().ProductionOrderDocEntry);

			// Cancel clears the logged-in employee and closes the menu.
			ui.Events<IQCMenuEvents>().OnCancelPressed();
			Assert.Null(AppLogic.Me.Employee);
			Assert.True(menu.Closed);
		}

		[Fact]
		public void PickingAListedOperationOpensTheResultsWithItsSelection()
		{
			TestUI ui = AtResults(0);
			ScreenRecorder results = ui.Screen<IQCResultsScreen>();
			// An in-house row fills operation, work center and employee, and loads the operation's
			// two parameters.
			Assert.Equal("100-1", ((Operation)results.Last("SetOperationField")).Code);
			Assert.Equal("WC1", ((WorkCenter)results.Last("SetWorkCenterField")).Code);
			Assert.Equal(9, ((Employee)results.Last("SetEmployeeField")).EmpNumber);
			Assert.Equal(2, Parameters(ui).Count);

			// The outsourced row fills supplier and delivery instead and loads no parameters.
			ui.Events<IQCMenuEvents>().OnOperationSelected(ui.Server.OperationsToQC[1]);
			results = ui.Screen<IQCResultsScreen>();
			Assert.Equal("S1", ((BusinessPartner)results.Last("SetSupplierField")).Code);
			Assert.Equal(55, ((Delivery)results.Last("SetDeliveryField")).DocEntry);
			Assert.Empty(Parameters(ui));
			Assert.Empty(ui.Messages);
		}

		[Fact]
		public void PickingNothingOrAnOperationThatIsGoneOpensNoResults()
		{
			TestUI ui = AtQCMenu();
			// No selection gives an error. A row for an operation the server does not know fails
			// with an exception, shown as a message, and no results open.
			ui.Events<IQCMenuEvents>().OnOperationSelected(null);
			ui.Events<IQCMenuEvents>().OnOperationSelected(new OperationToQC { ProductionOrderDocEntry = 300, ProductionOrderOperationLineNum = "1", IsInhouse = true });

			Assert.Equal("Error: PleaseSelectAnOperationFirst", ui.Messages[0]);
			Assert.StartsWith("Exception: ", ui.Messages[1]);
			Assert.False(ui.Opened<IQCResultsScreen>());
		}

		[Fact]
		public void InHouseSelectionFillsTheSingleWorkCenterAndEmployeeAndOpensTheResults()
		{
			TestUI ui = AtQCMenu();
			ui.Events<IQCMenuEvents>().OnInHousePressed();
			var selection = ui.Events<IQCOperationSelectionEvents>();

			// 100-1 allows only WC1 and has only employee 9, so the scan fills both. OK then opens
			// the results in in-house mode.
			selection.OnOperationIDScanned("100-1");
			selection.OnOkPressed();

			ScreenRecorder screen = ui.Screen<IQCOperationSelectionScreen>();
			Assert.Equal("WC1", ((WorkCenter)screen.Last("FillWorkCenter")).Code);
			Assert.Equal(9, ((Employee)screen.Last("FillEmployee")).EmpNumber);
			Assert.True(AppLogic.Me.QCIsInhouseMode);
			Assert.Equal("WC1", ((WorkCenter)ui.Screen<IQCResultsScreen>().Last("SetWorkCenterField")).Code);
			Assert.Empty(ui.Messages);
		}

		[Fact]
		public void InHouseSelectionNeedsAllThreeAndRejectsWhatDoesNotFit()
		{
			TestUI ui = AtQCMenu(server =>
			{
				// 300-1 allows two work centers and has two employees, so nothing is filled
				// automatically.
				server.Operations.Add(new Operation { Code = "300-1", Feature = "F2" });
				server.OperationEmployees["300-1"] = new List<Employee> { new Employee { EmpNumber = 9 }, new Employee { EmpNumber = 10 } };
			});
			ui.Events<IQCMenuEvents>().OnInHousePressed();
			var selection = ui.Events<IQCOperationSelectionEvents>();

			// A work center before any operation, and OK with no operation, each show the
			// operation error.
			selection.OnWorkCenterCodeEntered("WC1");
			selection.OnOkPressed();
			selection.OnOperationIDScanned("999");
			selection.OnOperationIDScanned("300-1");
			// After 300-1 is found, OK asks for a work center. WC9 is refused and WC2 is taken.
			// The next OK asks for an employee, and 11 is refused.
			selection.OnOkPressed();
			selection.OnWorkCenterCodeEntered("WC9");
			selection.OnWorkCenterCodeEntered("WC2");
			selection.OnOkPressed();
			selection.OnEmployeeIDEntered("11");
			selection.OnOpenEmployeeCFL();

			Assert.Equal(new[]
			{
				"Error: PleaseSelectAnOperationFirst", "Error: PleaseSelectAnOperationFirst", "Error: NoOperationFound|999",
				"Error: PleaseSelectAValidWorkCenterFirst", "Error: NoWorkCenterFoundForCodeOrWorkCenterCannotBeUsedForSelectedOperation|WC9",
				"Error: PleaseTypeAValidEmployeeIDFirst", "Error: NoEmployeeFoundForIDOrThisEmployeeHaveNotBookedOnThisOperationYet|11",
			}, ui.Messages);
			Assert.Equal("WC2", ((WorkCenter)ui.Screen<IQCOperationSelectionScreen>().Last("FillWorkCenter")).Code);

			ScreenRecorder chooser = ui.Screen<ISimpleChooserScreen>();
			// The employee chooser gets the operation's employees as the first argument of
			// SetDefaults. Picking the second (10) is forwarded by the selection screen through
			// OnItemReceivedFromChooser, which the test passes back to the events.
			ui.Events<ISimpleChooserEvents>().OnDataSelected(((List<Employee>)chooser.Of("SetDefaults")[0][0])[1]);
			object[] back = ui.Screen<IQCOperationSelectionScreen>().Of("OnItemReceivedFromChooser").Single();
			selection.OnItemSelectedByChooser((string)back[0], back[1]);
			// With operation, WC2 and employee 10 all set, OK opens the results.
			selection.OnOkPressed();

			Assert.Equal(10, AppLogic.Me.QCSelectedEmployee.EmpNumber);
			Assert.True(ui.Opened<IQCResultsScreen>());
		}

		[Fact]
		public void OutsourcedSelectionFillsTheSingleSupplierAndDeliveryAndOpensTheResults()
		{
			TestUI ui = AtQCMenu();
			ui.Events<IQCMenuEvents>().OnOutSourcedPressed();
			var selection = ui.Events<IQCOutsourcedOperationSelectionEvents>();

			// 200-2 has one supplier with one delivery, so the scan fills both. OK opens the
			// results outside in-house mode.
			selection.OnOperationIDScanned("200-2");
			selection.OnOkPressed();

			Assert.False(AppLogic.Me.QCIsInhouseMode);
			Assert.Equal("S1", ((BusinessPartner)ui.Screen<IQCResultsScreen>().Last("SetSupplierField")).Code);
			Assert.Equal(55, ((Delivery)ui.Screen<IQCResultsScreen>().Last("SetDeliveryField")).DocEntry);
			Assert.Empty(ui.Messages);
		}

		[Fact]
		public void OutsourcedSelectionRejectsAWrongSupplierOrDeliveryAndNeedsAllThree()
		{
			// A second supplier, S2, means the supplier must be chosen.
			TestUI ui = AtQCMenu(server => server.OperationSuppliers["200-2"].Add(new BusinessPartner { Code = "S2" }));
			ui.Events<IQCMenuEvents>().OnOutSourcedPressed();
			var selection = ui.Events<IQCOutsourcedOperationSelectionEvents>();

			// A delivery before any operation gives the operation error. A delivery after it but
			// before a supplier gives the supplier error.
			selection.OnDeliveryNumberEntered("55");
			selection.OnOperationIDScanned("200-2");
			selection.OnDeliveryNumberEntered("55");
			selection.OnSupplierCodeEntered("S9");
			selection.OnSupplierCodeEntered("S1");
			// S9 is refused. After S1 is taken, the malformed delivery "x55" is refused, so OK
			// asks for a delivery.
			selection.OnDeliveryNumberEntered("x55");
			selection.OnOkPressed();
			selection.OnDeliveryNumberEntered("55");
			// Entering 55 and then choosing S2 still leaves OK asking for a delivery. Choosing S1
			// again brings back delivery 55, and OK opens the results.
			selection.OnItemSelectedByChooser("BusinessPartner", ui.Server.OperationSuppliers["200-2"][1]); // S2 has no delivery
			selection.OnOkPressed();
			selection.OnItemSelectedByChooser("BusinessPartner", ui.Server.OperationSuppliers["200-2"][0]); // S1 has delivery 55 alone
			selection.OnOkPressed();

			Assert.Equal(new[]
			{
				"Error: PleaseSelectAnOperationFirst", "Error: PleaseSelectASupplierFirst",
				"Error: NoSupplierFoundForCodeOrSupplierIsNotAssignedToSelectedOperation|S9",
				"Error: NoDeliveryFoundForNumberOrDeliveryDoesNotBelongToSelectedOperationOrSupplier|x55", "Error: PleaseSelectADeliveryFirst",
				"Error: PleaseSelectADeliveryFirst",
			}, ui.Messages);
			Assert.Equal(55, ((Delivery)ui.Screen<IQCResultsScreen>().Last("SetDeliveryField")).DocEntry);
		}

		[Fact]
		public void PostingAResultSendsTheJournalAndTheNextActivationShowsTheQuantity()
		{
			TestUI ui = AtResults(0);
			// The quantity fields start at 0, 0, 0, and the mandatory parameter is given a value
			// before posting.
			Assert.Equal(new object[] { 0m, 0m, 0m }, ui.Screen<IQCResultsScreen>().Of("SetQuantityField").Last());
			Parameters(ui)[0].Value = "ok";

			// Posting 3 as rejected sends one journal with the operation's employee, work center,
			// inspector, operation and parameter value. It shows the success message and returns
			// to the QC menu.
			ui.Events<IQCResultsEvents>().OnButtonRejectedPressed(3);

			QCJournalHead journal = ui.Server.QCJournals.Single();
			Assert.True(journal.IsInhouse);
			Assert.Equal(new object[] { 9, "WC1", 8, "CUT", "100-1", 3m, QCResult.Rejected, "ok" },
				new object[] { journal.EmployeeID, journal.WorkCenterCode, journal.InspectorID, journal.OperationCode, journal.OperationID, journal.Quantity, journal.Result, journal.Parameters[0].Value });
			Assert.Equal("Info: BookingFinishedSuccessfully", ui.Messages.Single());
			Assert.Same(AppLogic.Me.QCMenuScreen, ui.WentBackTo.Single());

			// Opening the same row again shows the 3 in the second quantity field.
			ui.Events<IQCMenuEvents>().OnOperationSelected(ui.Server.OperationsToQC[0]);
			Assert.Equal(new object[] { 0m, 3m, 0m }, ui.Screen<IQCResultsScreen>().Of("SetQuantityField").Last());
		}

		[Fact]
		public void AnOutsourcedJournalCarriesTheDelivery()
		{
			TestUI ui = AtResults(1);
			ui.Events<IQCResultsEvents>().OnButtonRepairablePressed(1);

			QCJournalHead journal = ui.Server.QCJournals.Single();
			Assert.False(journal.IsInhouse);
			Assert.Equal(55, journal.DeliveryDocEntry);
			Assert.Equal(QCResult.Repairable, journal.Result);
		}

		[Fact]
		public void NoJournalWithoutAPositiveQuantityOrAMandatoryParameter()
		{
			TestUI ui = AtResults(0);
			ui.Events<IQCResultsEvents>().OnButtonGoodPressed(0);
			ui.Events<IQCResultsEvents>().OnButtonGoodPressed(2);

			Assert.Equal(new[] { "Error: QuantityMustBeNonNegative", "Error: ParameterInLineIsMandatory|1" }, ui.Messages);
			Assert.Empty(ui.Server.QCJournals);
		}

		[Fact]
		public void AFailureOnActivationOfTheResultsReachesTheUI()
		{
			TestUI ui = AtResults(0);
			// Clearing the selected operation makes the next activation fail, and its exception
			// reaches the messages.
			AppLogic.Me.QCSelectedOperation = null;

			ui.Events<IQCResultsEvents>().OnActivate();

			Assert.StartsWith("Exception: ", ui.Messages.Single());
		}

		[Fact]
		public void ParameterValuesAreSetOneByOneOrInTurnUntilNoneIsLeft()
		{
			TestUI ui = AtResults(0);
			var results = ui.Events<IQCResultsEvents>();
			// Set value with no parameter selected only shows an error.
			results.OnButtonSetValuePressed();
			Assert.Equal("Error: YouShouldPickAParameterFirst", ui.Messages.Single());
			List<OperationParameter> parameters = Parameters(ui);

			results.OnSelecteParameterChanged(parameters[1]);
			results.OnButtonSetValuePressed();
			// Modify stores the screen's value, "b", in the optional parameter and closes.
			ui.Screen<IQCParameterValueScreen>().Returns["GetValue"] = "b";
			ui.Events<IQCParameterValueEvents>().OnModifyPressed();
			Assert.True(ui.Screen<IQCParameterValueScreen>().Closed);

			results.OnSelecteParameterChanged(parameters[0]);
			results.OnButtonSetValuePressed();
			ScreenRecorder value = ui.Screen<IQCParameterValueScreen>();
			// The value comes from GetValue, not from the displayed text. Since the other
			// parameter already holds a value, SetNext finds nothing left and closes.
			value.Returns["GetText"] = "A (shown)";
			value.Returns["GetValue"] = "a";
			ui.Events<IQCParameterValueEvents>().OnSetNextPressed();

			Assert.True(value.Closed);
			Assert.Equal(new[] { "a", "b" }, parameters.Select(p => p.Value));
			// Each stored value refreshes its parameter on the results screen, in the order set.
			Assert.Equal(new[] { parameters[1], parameters[0] }, ui.Screen<IQCResultsScreen>().Of("RefreshParameter").Select(a => a[0]));
			results.OnButtonGoodPressed(1);
			// With the mandatory parameter now "a", Good posts a journal carrying it.
			Assert.Equal("a", ui.Server.QCJournals.Single().Parameters[0].Value);
		}

		[Fact]
		public void SetNextGoesOnToTheNextUnprocessedParameter()
		{
			TestUI ui = AtResults(0);
			List<OperationParameter> parameters = Parameters(ui);
			ui.Events<IQCResultsEvents>().OnSelecteParameterChanged(parameters[0]);
			ui.Events<IQCResultsEvents>().OnButtonSetValuePressed();
			ScreenRecorder value = ui.Screen<IQCParameterValueScreen>();
			value.Returns["GetValue"] = "a";

			// With the optional parameter still empty, SetNext keeps the screen open and moves
			// both the screen and the shared selection on to it.
			ui.Events<IQCParameterValueEvents>().OnSetNextPressed();

			Assert.False(value.Closed);
			Assert.Same(parameters[1], value.Last("SetParameterField"));
			Assert.Same(parameters[1], AppLogic.Me.QCSelectedParameter);
		}

		[Fact]
		public void WorkshopLoginNeedsThePDCAndTheWMRightAndOpensTheMonitor()
		{
			TestUI ui = TestUI.Start(server =>
			{
				// The workshop login needs both the PDC and the WM right. Employee 5 has WM only,
				// and employee 6 has both.
				server.Configuration.WMEnabled = true;
				server.Employees.Add(new Employee { EmpNumber = 5, FirstName = "Ken", LastName = "Thompson", CanUseWMTerminal = true });
				server.Employees.Add(new Employee { EmpNumber = 6, FirstName = "Dennis", LastName = "Ritchie", CanUsePDCTerminal = true, CanUseWMTerminal = true });
			});
			ui.NewMainMenuScreen();
			// The PM button opens the workshop login behind the same login interface.
			ui.Events<IMainMenuEvents>().OnPMPressed();
			var login = ui.Events<IQCLoginEvents>();
			Assert.IsType<WorkshopLoginEvents>(login);

			// 5 is refused for lacking the PDC right and 7 for lacking the WM right, so login
			// opens nothing. With 6, login opens the monitor and 6 becomes the employee.
			login.OnInspectorIDScanned("5");
			login.OnInspectorIDScanned("7");
			login.OnButtonLoginPressed();
			Assert.False(ui.Opened<IWorkshopMonitorScreen>());
			login.OnInspectorIDScanned("6");
			login.OnButtonLoginPressed();

			Assert.Equal(new[] { "Error: NotAPDCEmployee|Ken|Thompson", "Error: NotAWMEmployee|Ada|Lovelace" }, ui.Messages);
			Assert.True(ui.Opened<IWorkshopMonitorScreen>());
			Assert.Equal(6, AppLogic.Me.Employee.EmpNumber);
		}

		[Fact]
		public void WorkshopMonitorRefreshListsTheOperationsWithTheTimeAndLogoutCloses()
		{
			TestUI ui = TestUI.Start(server => server.ProductionMonitorOperations.Add(new Operation { Code = "100-1" }));
			ui.LogIn(7);
			ui.NewWorkshopMonitorScreen();
			var monitor = ui.Events<IWorkshopMonitorEvents>();

			monitor.OnRefreshRecords();
			// Refresh passes the monitor's operations, today's UTC date, and a time span within
			// one day.
			object[] set = ui.Screen<IWorkshopMonitorScreen>().Of("SetDataSource").Single();
			Assert.Equal("100-1", ((List<Operation>)set[0]).Single().Code);
			Assert.Equal(DateTime.UtcNow.Date, set[1]);
			Assert.InRange((TimeSpan)set[2], TimeSpan.Zero, TimeSpan.FromDays(1));

			// Logout clears the employee and closes the monitor.
			monitor.OnLogoutPressed();
			Assert.Null(AppLogic.Me.Employee);
			Assert.True(ui.Screen<IWorkshopMonitorScreen>().Closed);
		}
	}
}
