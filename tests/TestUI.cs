/*
 * Serves as the platform UI for the tests through IUIConnector. Every screen the logic asks for is
 * a DispatchProxy recorder with a presenter from AppLogic. Messages are kept as prefixed strings,
 * and server calls go to an in-memory service, optionally through a proxy that fails one named
 * call. Start seeds the server and starts the shared AppLogic.Me; tests then raise presenter
 * events via Events and read the results via Screen, Messages and the server's data. All tests go
 * through that one static AppLogic.Me, so parallel test runs are switched off for the assembly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AppLogicBaseInterfaces;
using BLServicesBaseInterfaces;
using BxServiceCommon.Data;
using BXPPSMobilePDCData;
using BXPPSMobilePDCServices;
using PeltaLio.Screens;
using PeltaLio.Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PeltaLio.Tests
{
	/// <summary>
	/// One screen of the platform UI: records every call the logic makes on it, keeps the values of its properties and
	/// answers the getters that a test set in Returns (else the type's default).
	/// </summary>
	public class ScreenRecorder : DispatchProxy
	{
		/// <summary>
		/// Every call in order, by method name, with property accessors listed as get_X and set_X.
		/// </summary>
		public List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();
		/// <summary>
		/// Answers by property or method name; setters fill it too, and SetListDataSource keeps the
		/// bound list here.
		/// </summary>
		public Dictionary<string, object> Returns = new Dictionary<string, object>();
		/// <summary>
		/// The screen interface the proxy was created for; lookups and get_Id go by it.
		/// </summary>
		public Type ScreenType;
		public object Events;
		public bool Closed;

		protected override object Invoke(MethodInfo method, object[] args)
		{
			string name = method.Name;
			object value;
			// Recording comes first, so even setters and calls answered below appear in Calls.
			Calls.Add(new KeyValuePair<string, object[]>(name, args));
			if (name == "Close" || name == "CloseScreen")
				Closed = true;
			// as a bound grid does, Add…Item and Remove…Item change the list given by SetListDataSource
			IList list = Returns.TryGetValue("SetListDataSource", out value) ? value as IList : null;
			if (list != null && name.StartsWith("Add") && name.EndsWith("Item"))
				list.Add(args[0]);
			if (list != null && name.StartsWith("Remove") && name.EndsWith("Item"))
				list.Remove(args[0]);
			if (name == "SetListDataSource")
				Returns[name] = args[0];
			// A setter stores its value under the bare property name and returns, so set_Text("a")
			// makes a later get_Text answer "a".
			if (name.StartsWith("set_"))
			{
				Returns[name.Substring(4)] = args[0];
				return null;
			}
			string key = name.StartsWith("get_") ? name.Substring(4) : name;
			// The bound list is never handed back as the result of a call named SetListDataSource.
			if (key != "SetListDataSource" && Returns.TryGetValue(key, out value))
				return value;
			// The interface name without its first letter, IStopJobScreen giving "StopJobScreen".
			if (name == "get_Id")
				return ScreenType.Name.Substring(1);
			if (name == "GetType")
				return ScreenType;
			if (name == "Customization_GetFieldValues")
				return new Dictionary<string, object>();
			// Anything unanswered gets the return type's default: false for bool, 0 for int, null
			// for reference types and void.
			return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
		}

		/// <summary>The arguments of every call of that name, oldest first.</summary>
		public List<object[]> Of(string name)
		{
			return Calls.Where(c => c.Key == name).Select(c => c.Value).ToList();
		}

		/// <summary>The first argument of the last call of that name.</summary>
		public object Last(string name)
		{
			// Throws if no call of that name was recorded or if that call had no arguments.
			return Of(name).Last()[0];
		}
	}

	/// <summary>The test UI's server, failing the call that TestUI.FailOn names once.</summary>
	public class FailingServer : DispatchProxy
	{
		/// <summary>
		/// Must be set before the first call; the failure name is read from it and other calls go
		/// to its Server.
		/// </summary>
		public TestUI UI;

		protected override object Invoke(MethodInfo method, object[] args)
		{
			// The name is cleared before throwing, so the next attempt at the same call is
			// forwarded.
			if (method.Name == UI.FailOn)
			{
				UI.FailOn = null;
				throw new InvalidOperationException("The server cannot be reached.");
			}
			// Forwarded by reflection, so an exception thrown by the server arrives wrapped in a
			// TargetInvocationException, which HandleException unwraps.
			return method.Invoke(UI.Server, args);
		}
	}

	/// <summary>
	/// The platform UI as the tests play it: hands out the server stand-in, translates a text to its key and arguments,
	/// records messages and message boxes, and opens each screen as a ScreenRecorder with its presenter from AppLogic.
	/// </summary>
	public class TestUI : IUIConnector
	{
		public InMemoryPDCServices Server = new InMemoryPDCServices();
		/// <summary>
		/// Every message shown, prefixed with its kind such as "Error: " or "Exception: ", in
		/// order.
		/// </summary>
		public List<string> Messages = new List<string>();
		/// <summary>
		/// Every screen opened, in order and never removed, so lookups by type take the latest.
		/// </summary>
		public List<ScreenRecorder> Screens = new List<ScreenRecorder>();
		public List<IMScreenServices> WentBackTo = new List<IMScreenServices>();
		/// <summary>
		/// Delegate of the last message box shown with one; it is stored, not run.
		/// </summary>
		public Action PendingMessageBoxAction;
		public bool YesNoAnswer = true;
		/// <summary>How many suspends of the screen are not yet resumed.</summary>
		public int Suspended;
		/// <summary>The name of a server call that fails once, as over a dropped connection.</summary>
		public string FailOn;

		/// <summary>
		/// Start-up compares it with the server version from AdminInfo, 1.0 by default, so a server
		/// minor version of 1 is refused.
		/// </summary>
		public Version ClientVersion { get; set; } = new Version(1, 0, 0, 0);
		public bool DemoMode { get; set; }
		public bool IsCustomizationDebugMode { get; set; }

		/// <summary>A server with the PDC module on and one PDC employee, 7 Ada Lovelace, then the test's own data; started.</summary>
		public static TestUI Start(Action<InMemoryPDCServices> setup = null)
		{
			// The defaults come first so the setup action can override them; AppLogic.StartUp runs
			// last with this UI as its connector.
			var ui = new TestUI();
			ui.Server.Configuration.PDCEnabled = true;
			ui.Server.AdminInfo = new AdminInfo { ServerVersionMajor = 1, ServerVersionMinor = 0, QuantityDigits = 2, DecimalSeparator = ".", ThousandSeparator = "," };
			ui.Server.Employees.Add(new Employee { EmpNumber = 7, FirstName = "Ada", LastName = "Lovelace", CanUsePDCTerminal = true });
			if (setup != null)
				setup(ui.Server);
			AppLogic.StartUp(ui);
			return ui;
		}

		/// <summary>Logs the employee in as a login behind the refused licence would; the test then opens the next screen itself.</summary>
		public void LogIn(int empNumber)
		{
			// The employee is read from Server directly, bypassing GetOnlineServerServices and so
			// any FailOn.
			AppLogic.Me.Employee = Server.GetEmployeeDetails(null, empNumber.ToString());
			AppLogic.Me.GetExtendedTerminalConfigurationFromServer();
		}

		/// <summary>
		/// Throws unless a screen of that interface was opened; the latest one is taken.
		/// </summary>
		public ScreenRecorder Screen<T>()
		{
			return Screens.Last(s => s.ScreenType == typeof(T));
		}

		/// <summary>
		/// Matches on the presenter's type, so it finds the latest screen whose presenter
		/// implements T, even if other screens were opened after it.
		/// </summary>
		public T Events<T>()
		{
			return (T)Screens.Last(s => s.Events is T).Events;
		}

		/// <summary>
		/// True once any screen of that type was opened, whether or not it was later closed.
		/// </summary>
		public bool Opened<T>()
		{
			return Screens.Any(s => s.ScreenType == typeof(T));
		}

		/// <summary>
		/// Substring match against every recorded message, prefix included.
		/// </summary>
		public bool Shown(string text)
		{
			return Messages.Any(m => m.Contains(text));
		}

		/// <summary>
		/// The recorder is listed before the presenter is built, so lookups made while building or
		/// loading find it. Setup runs before OnLoad and OnActivate and afterLoad after them, as
		/// when NewStartJobScreen scans an operation ID once the screen is up.
		/// </summary>
		private TScreen Open<TScreen>(Func<TScreen, object> events, Action<object> setup = null, Action<object> afterLoad = null) where TScreen : class, IBXPPSMobilePDCScreenBase
		{
			TScreen screen = DispatchProxy.Create<TScreen, ScreenRecorder>();
			var recorder = (ScreenRecorder)(object)screen;
			recorder.ScreenType = typeof(TScreen);
			Screens.Add(recorder);
			recorder.Events = events(screen);
			if (setup != null)
				setup(recorder.Events);
			Call(recorder.Events, "OnLoad");
			Call(recorder.Events, "OnActivate");
			if (afterLoad != null)
				afterLoad(recorder.Events);
			return screen;
		}

		private static void Call(object events, string name)
		{
			// Only a public method of that name taking no parameters is run; a presenter without
			// one is skipped silently.
			MethodInfo m = events.GetType().GetMethod(name, Type.EmptyTypes);
			if (m != null)
				m.Invoke(events, null);
		}

		public void GoBackToScreen(IMScreenServices screen)
		{
			// Records the return and, for a recorded screen with a presenter, runs its OnActivate
			// again.
			WentBackTo.Add(screen);
			var recorder = screen as ScreenRecorder;
			if (recorder != null && recorder.Events != null)
				Call(recorder.Events, "OnActivate");
		}

		public string TranslateText(string messageID, params object[] args)
		{
			// ("PDCBookingHasBeenCreated", 4) gives "PDCBookingHasBeenCreated|4"; with null or no
			// arguments the key is returned alone, so tests compare keys rather than wording.
			return args == null || args.Length == 0 ? messageID : messageID + "|" + string.Join("|", args);
		}

		/// <summary>
		/// Each message lands in Messages with a prefix naming its kind; details are dropped and
		/// log calls are discarded.
		/// </summary>
		public void ShowErrorMessage(string message) { Messages.Add("Error: " + message); }
		public void ShowWarningMessage(string message) { Messages.Add("Warning: " + message); }
		public void ShowInformationMessage(string message) { Messages.Add("Info: " + message); }
		public void ShowErrorMessage(string message, string details) { ShowErrorMessage(message); }
		public void ShowWarningMessage(string message, string details) { ShowWarningMessage(message); }
		public void ShowInformationMessage(string message, string details) { ShowInformationMessage(message); }
		public void LogError(string text) { }
		public void LogWarning(string text) { }
		public void LogInformation(string text) { }
		/// <summary>
		/// Unwraps one TargetInvocationException level, so an exception from a reflected server
		/// call or presenter method is recorded by its own message, such as "Exception: The server
		/// cannot be reached."
		/// </summary>
		public void HandleException(Exception ex) { Messages.Add("Exception: " + (ex is TargetInvocationException ? ex.InnerException : ex).Message); }
		public void ShowInformationMessageBox(string message) { Messages.Add("InfoBox: " + message); }
		/// <summary>
		/// The action is kept in PendingMessageBoxAction and not run; only the latest one is held.
		/// </summary>
		public void ShowInformationMessageBox(string message, Action innerDelegate) { ShowInformationMessageBox(message); PendingMessageBoxAction = innerDelegate; }
		public void ShowErrorMessageBox(string message) { Messages.Add("ErrorBox: " + message); }
		public void ShowErrorMessageBox(string message, Action innerDelegate) { ShowErrorMessageBox(message); PendingMessageBoxAction = innerDelegate; }
		public void ShowWarningMessageBox(string message) { Messages.Add("WarningBox: " + message); }
		public void ShowWarningMessageBox(string message, Action innerDelegate) { ShowWarningMessageBox(message); PendingMessageBoxAction = innerDelegate; }
		/// <summary>
		/// The blocking form records the question and returns YesNoAnswer, true unless a test
		/// changes it.
		/// </summary>
		public bool ShowYesNoMessageBox(string message) { Messages.Add("YesNoBox: " + message); return YesNoAnswer; }
		public void ShowYesNoMessageBox(string message, Action innerDelegate) { Messages.Add("YesNoBox: " + message); PendingMessageBoxAction = innerDelegate; }

		public BLServerConfiguration GetBLServerConfiguration() { return new BLServerConfiguration { ServerURL = "http://localhost/pdc" }; }
		public IPDCServices GetOnlineServerServices(Uri serverURL, string accessToken, string serviceContext, string contextUser, string contextPassword, string language)
		{
			// While FailOn is unset the in-memory server is returned as is, otherwise a
			// FailingServer proxy around it; the URL and credentials are ignored either way.
			if (FailOn == null)
				return Server;
			var failing = DispatchProxy.Create<IPDCServices, FailingServer>();
			((FailingServer)(object)failing).UI = this;
			return failing;
		}
		public string GetTerminalID() { return "T1"; }
		public void PassAdminInfoAndVersionsToUI(AdminInfo adminInfo, Version serverVersion, Version clientVersion) { }
		/// <summary>
		/// Suspended rises by one per suspend and falls by one per resume, so zero after a flow
		/// means they were balanced.
		/// </summary>
		public void ResumeUI() { Suspended--; }
		public void SuspendUI() { Suspended++; }
		public void Reset() { }
		public void SetServerNotification(IBLServerNotification serverNotification) { }

		private static AppLogic AL { get { return AppLogic.Me; } }

		/// <summary>
		/// Each factory opens a recorder of the named screen interface with the presenter AppLogic
		/// supplies for it.
		/// </summary>
		public IApproveScreen NewApproveScreen() { return Open<IApproveScreen>(s => AL.GetApproveEvents(s)); }
		public IBatchAttributePickerScreen NewBatchAttributePickerScreen() { return Open<IBatchAttributePickerScreen>(s => AL.GetBatchAttributePickerEvents(s)); }
		public IBatchAttributesScreen NewBatchAttributesScreen() { return Open<IBatchAttributesScreen>(s => AL.GetBatchAttributesEvents(s)); }
		public IByProductsScreen NewByProductsScreen() { return Open<IByProductsScreen>(s => AL.GetByProductsEvents(s)); }
		public IProductsAdvScreen NewProductsAdvScreen() { return Open<IProductsAdvScreen>(s => AL.GetProductsAdvEvents(s)); }
		public IJobConfirmationScreen NewJobConfirmationScreen() { return Open<IJobConfirmationScreen>(s => AL.GetJobConfirmationEvents(s)); }
		public ILoginScreen NewLoginScreen() { return Open<ILoginScreen>(s => AL.GetLoginEvents(s)); }
		public IMainMenuScreen NewMainMenuScreen() { return Open<IMainMenuScreen>(s => AL.GetMainMenuEvents(s)); }
		public IMaterialBatchNumberPickerScreen NewMaterialBatchNumberPickerScreen() { return Open<IMaterialBatchNumberPickerScreen>(s => AL.GetMaterialBatchNumberPickerEvents(s)); }
		public IMaterialBatchNumberPickerAdvScreen NewMaterialBatchNumberPickerAdvScreen() { return Open<IMaterialBatchNumberPickerAdvScreen>(s => AL.GetMaterialBatchNumberPickerAdvEvents(s)); }
		public IMaterialSerialNumberPickerScreen NewMaterialSerialNumberPickerScreen() { return Open<IMaterialSerialNumberPickerScreen>(s => AL.GetMaterialSerialNumberPickerEvents(s)); }
		public IMaterialSerialNumberPickerAdvScreen NewMaterialSerialNumberPickerAdvScreen() { return Open<IMaterialSerialNumberPickerAdvScreen>(s => AL.GetMaterialSerialNumberPickerAdvEvents(s)); }
		public IMessageBoxScreen NewMessageBoxScreen(IMessageBoxParent parentScreen, MessageType messageType, string message, string button1TextID, string button2TextID, string button3TextID, string msgBoxID)
		{
			// The message box receives its parent, type, text, button texts and ID through OnSetup
			// before it loads.
			return Open<IMessageBoxScreen>(s => AL.GetMessageBoxEvents(s), e => ((EventInterfaces.IMessageBoxEvents)e).OnSetup(parentScreen, messageType, message, button1TextID, button2TextID, button3TextID, msgBoxID));
		}
		public IMaterialsScreen NewMaterialsScreen() { return Open<IMaterialsScreen>(s => AL.GetMaterialsEvents(s)); }
		public IMaterialsAdvScreen NewMaterialsAdvScreen() { return Open<IMaterialsAdvScreen>(s => AL.GetMaterialsAdvEvents(s)); }
		public IMaterialBinLocationPickerAdvScreen NewMaterialBinLocationPickerAdvScreen() { return Open<IMaterialBinLocationPickerAdvScreen>(s => AL.GetMaterialBinLocationPickerAdvEvents(s)); }
		public IProductBinLocationPickerAdvScreen NewProductBinLocationPickerAdvScreen() { return Open<IProductBinLocationPickerAdvScreen>(s => AL.GetProductBinLocationPickerAdvEvents(s)); }
		public IProductBatchNumbersScreen NewProductBatchNumbersScreen() { return Open<IProductBatchNumbersScreen>(s => AL.GetProductBatchNumbersEvents(s)); }
		public IProductBatchNumbersAdvScreen NewProductBatchNumbersAdvScreen() { return Open<IProductBatchNumbersAdvScreen>(s => AL.GetProductBatchNumbersAdvEvents(s)); }
		public IProductSerialNumbersScreen NewProductSerialNumbersScreen() { return Open<IProductSerialNumbersScreen>(s => AL.GetIProductSerialNumbersEvents(s)); }
		public IProductSerialNumbersAdvScreen NewProductSerialNumbersAdvScreen() { return Open<IProductSerialNumbersAdvScreen>(s => AL.GetIProductSerialNumbersAdvEvents(s)); }
		public IPTMScreen NewPTMScreen() { return Open<IPTMScreen>(s => AL.GetPTMEvents(s)); }
		public IRunningJobsScreen NewRunningJobsScreen() { return Open<IRunningJobsScreen>(s => AL.GetRunningJobsEvents(s)); }
		public ISimpleChooserScreen NewSimpleChooserScreen(IChooserParent parentScreen, IList dataSource, object focusedItem, SimpleChooserKind kind, string id)
		{
			// The chooser receives its parent, data, focused item, kind and ID before it loads.
			return Open<ISimpleChooserScreen>(s => AL.GetSimpleChooserEvents(s), e => ((EventInterfaces.ISimpleChooserEvents)e).OnSetup(parentScreen, dataSource, focusedItem, kind, id));
		}
		public ISplashScreen NewSplashScreen() { return Open<ISplashScreen>(s => AL.GetSplashEvents(s)); }
		public IStartJobScreen NewStartJobScreen() { return Open<IStartJobScreen>(s => AL.GetStartJobEvents(s)); }
		/// <summary>
		/// This overload scans the given operation ID after loading, as on a freshly opened screen.
		/// </summary>
		public IStartJobScreen NewStartJobScreen(string operationID) { return Open<IStartJobScreen>(s => AL.GetStartJobEvents(s), null, e => ((EventInterfaces.IStartJobEvents)e).OnOperationIDScanned(operationID)); }
		public IStopJobScreen NewStopJobScreen() { return Open<IStopJobScreen>(s => AL.GetStopJobSEvents(s)); }
		public IQCLoginScreen NewQCLoginScreen() { return Open<IQCLoginScreen>(s => AL.GetQCLoginEvents(s)); }
		public IWCLoginScreen NewWCLoginScreen() { return Open<IWCLoginScreen>(s => AL.GetWCLoginEvents(s)); }
		public IWCJItemScreen NewWCJItemScreen() { return Open<IWCJItemScreen>(s => AL.GetWCJItemEvents(s)); }
		public IWCTItemScreen NewWCTItemScreen() { return Open<IWCTItemScreen>(s => AL.GetWCTItemEvents(s)); }
		public IWCJListScreen NewWCJListScreen() { return Open<IWCJListScreen>(s => AL.GetWCJListEvents(s)); }
		public IWCTListScreen NewWCTListScreen() { return Open<IWCTListScreen>(s => AL.GetWCTListEvents(s)); }
		public IQCMenuScreen NewQCMenuScreen() { return Open<IQCMenuScreen>(s => AL.GetQCMenuEvents(s)); }
		public IQCOperationSelectionScreen NewQCoperationSelectionScreen() { return Open<IQCOperationSelectionScreen>(s => AL.GetQCOperationSelectionEvents(s)); }
		public IQCResultsScreen NewQCResultsScreen() { return Open<IQCResultsScreen>(s => AL.GetQCResultsEvents(s)); }
		public IQCParameterValueScreen NewQCParameterValueScreen() { return Open<IQCParameterValueScreen>(s => AL.GetQCParameterValueEvents(s)); }
		public IQCOutsourcedOperationSelectionScreen NewQCOutsourcedOperationSelectionScreen() { return Open<IQCOutsourcedOperationSelectionScreen>(s => AL.GetQCOutsourcedOperationSelectionEvents(s)); }
		public IWorkshopMonitorScreen NewWorkshopMonitorScreen() { return Open<IWorkshopMonitorScreen>(s => AL.GetWorkshopMonitorEvents(s)); }
		public IPTMLogScreen NewPTMLogScreen() { return Open<IPTMLogScreen>(s => AL.GetPTMLogEvents(s)); }
	}
}
