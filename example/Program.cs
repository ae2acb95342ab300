// The platform UI's part, and no more: a console connector that starts PeltaLio against the in-memory server,
// lets the splash choose the first screen, scans the employee ID given on the command line and presses login.
// Run: dotnet run --project example -- 7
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
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using PeltaLio.Stubs;

namespace PeltaLio.Example
{
	/// <summary>A screen of the console UI: answers its Id and prints every call the logic makes on it.</summary>
	public class ConsoleScreen : DispatchProxy
	{
		/// <summary>
		/// Interface name without its first character, set by Create (ISplashScreen gives
		/// "SplashScreen"). Invoke returns it for Id, so GoBackToScreen and the printed calls show
		/// this text.
		/// </summary>
		public string Name;

		/// <summary>
		/// DispatchProxy sends every member call of the screen interface here. Only Id and
		/// Customization_GetFieldValues get real answers. Setters store nothing, so a property read
		/// after it is set still gives its default: IdleTimeoutInSeconds set to 30 reads back as 0.
		/// </summary>
		protected override object Invoke(MethodInfo method, object[] args)
		{
			if (method.Name == "get_Id")
				return Name;
			// An empty dictionary rather than null, so the customization values read from this
			// screen are simply none.
			if (method.Name == "Customization_GetFieldValues")
				return new Dictionary<string, object>();
			// Property accessors and SetupCustomization are filtered out, so the console shows
			// only the logic's own calls on the screen, with their arguments.
			if (!method.Name.StartsWith("get_") && !method.Name.StartsWith("set_") && method.Name != "SetupCustomization")
				Console.WriteLine("  screen " + Name + "." + method.Name + "(" + string.Join(", ", args.Select(Show)) + ")");
			// Value-type results get the type's default (false, 0, or the first enum member such
			// as ScreenState.Approved) instead of null. Void and reference results get null.
			return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
		}

		/// <summary>
		/// Chooser items print by UIName, so an Employee 7 named Ada Lovelace shows as "Ada
		/// Lovelace". Null prints as "null", and anything else prints by ToString.
		/// </summary>
		private static string Show(object arg)
		{
			var item = arg as ISimpleChooserItem;
			return arg == null ? "null" : item != null ? item.UIName : arg.ToString();
		}

		/// <summary>
		/// T must be an interface for DispatchProxy.Create. The proxy it returns is both a T and a
		/// ConsoleScreen, and the cast through object reaches the ConsoleScreen side to set Name.
		/// </summary>
		public static T Create<T>() where T : class
		{
			T screen = Create<T, ConsoleScreen>();
			((ConsoleScreen)(object)screen).Name = typeof(T).Name.Substring(1);
			return screen;
		}
	}

	/// <summary>The console connector: prints messages and log lines and opens the splash and the PDC login.</summary>
	public class ConsoleUI : IUIConnector
	{
		/// <summary>
		/// Every online service request returns this one instance, so whatever Main puts into it
		/// before StartUp is what the logic sees.
		/// </summary>
		public InMemoryPDCServices Server = new InMemoryPDCServices();
		/// <summary>
		/// Null until the logic asks for a splash screen; NewSplashScreen fills it, and Main then
		/// uses it to finish the splash.
		/// </summary>
		public ISplashEvents Splash;
		/// <summary>
		/// Null until the logic asks for a login screen; Main reads it to scan the employee ID and
		/// press login, so those calls fail if no login screen was requested.
		/// </summary>
		public ILoginEvents Login;

		public Version ClientVersion { get { return new Version(1, 0, 0, 0); } }
		public bool DemoMode { get; set; }
		public bool IsCustomizationDebugMode { get; set; }

		/// <summary>
		/// The events are fetched from AppLogic.Me and OnLoad runs before the screen is returned.
		/// Splash is therefore set, and the screen already loaded, by the time the logic gets the
		/// screen back.
		/// </summary>
		public ISplashScreen NewSplashScreen()
		{
			ISplashScreen screen = ConsoleScreen.Create<ISplashScreen>();
			Splash = AppLogic.Me.GetSplashEvents(screen);
			Splash.OnLoad();
			return screen;
		}

		/// <summary>
		/// Follows the same order as NewSplashScreen: create the proxy, store the events in Login,
		/// call OnLoad, then return the screen.
		/// </summary>
		public ILoginScreen NewLoginScreen()
		{
			ILoginScreen screen = ConsoleScreen.Create<ILoginScreen>();
			Login = AppLogic.Me.GetLoginEvents(screen);
			Login.OnLoad();
			return screen;
		}

		/// <summary>
		/// No translation table: the ID comes back unchanged, with any arguments appended. For
		/// example ("LoginFailed", 7, "x") gives "LoginFailed (7, x)", and no arguments or null
		/// gives "LoginFailed".
		/// </summary>
		public string TranslateText(string messageID, params object[] args)
		{
			return args == null || args.Length == 0 ? messageID : messageID + " (" + string.Join(", ", args) + ")";
		}

		private static void Print(string kind, string text) { Console.WriteLine("  " + kind + ": " + text); }

		public void ShowErrorMessage(string message) { Print("error", message); }
		public void ShowWarningMessage(string message) { Print("warning", message); }
		public void ShowInformationMessage(string message) { Print("info", message); }
		/// <summary>
		/// The two-argument forms drop the details and print only the message.
		/// </summary>
		public void ShowErrorMessage(string message, string details) { ShowErrorMessage(message); }
		public void ShowWarningMessage(string message, string details) { ShowWarningMessage(message); }
		public void ShowInformationMessage(string message, string details) { ShowInformationMessage(message); }
		public void LogError(string text) { Print("log error", text); }
		public void LogWarning(string text) { Print("log warning", text); }
		public void LogInformation(string text) { Print("log", text); }
		/// <summary>
		/// Only the exception's message is printed; the type and stack trace are not shown.
		/// </summary>
		public void HandleException(Exception ex) { Print("exception", ex.Message); }
		public void ShowInformationMessageBox(string message) { ShowInformationMessage(message); }
		/// <summary>
		/// The message is printed, and the innerDelegate overloads here and below do not call the
		/// delegate passed in.
		/// </summary>
		public void ShowInformationMessageBox(string message, Action innerDelegate) { ShowInformationMessage(message); }
		public void ShowErrorMessageBox(string message) { ShowErrorMessage(message); }
		public void ShowErrorMessageBox(string message, Action innerDelegate) { ShowErrorMessage(message); }
		public void ShowWarningMessageBox(string message) { ShowWarningMessage(message); }
		public void ShowWarningMessageBox(string message, Action innerDelegate) { ShowWarningMessage(message); }
		/// <summary>
		/// Every question is answered yes without waiting for input.
		/// </summary>
		public bool ShowYesNoMessageBox(string message) { Print("question", message); return true; }
		public void ShowYesNoMessageBox(string message, Action innerDelegate) { Print("question", message); }

		/// <summary>
		/// The URL is fixed, and the other configuration values are left null.
		/// </summary>
		public BLServerConfiguration GetBLServerConfiguration() { return new BLServerConfiguration { ServerURL = "http://localhost/pdc" }; }
		/// <summary>
		/// All arguments are ignored; each call returns the same in-memory Server.
		/// </summary>
		public IPDCServices GetOnlineServerServices(Uri serverURL, string accessToken, string serviceContext, string contextUser, string contextPassword, string language) { return Server; }
		/// <summary>
		/// A fixed terminal ID, the same on every call.
		/// </summary>
		public string GetTerminalID() { return "T1"; }
		/// <summary>
		/// Only the two versions are printed; adminInfo is not shown.
		/// </summary>
		public void PassAdminInfoAndVersionsToUI(AdminInfo adminInfo, Version serverVersion, Version clientVersion) { Console.WriteLine("  server " + serverVersion + ", client " + clientVersion); }
		/// <summary>
		/// For a ConsoleScreen, Id is its Name, so this prints for example "back to LoginScreen".
		/// </summary>
		public void GoBackToScreen(IMScreenServices screen) { Console.WriteLine("  back to " + screen.Id); }
		/// <summary>
		/// These four members do nothing in the console UI.
		/// </summary>
		public void ResumeUI() { }
		public void SuspendUI() { }
		public void Reset() { }
		public void SetServerNotification(IBLServerNotification serverNotification) { }

		// the screens this example does not reach
		private static T NotReached<T>() { throw new NotSupportedException("The example does not reach the " + typeof(T).Name.Substring(1) + "."); }
		public IApproveScreen NewApproveScreen() { return NotReached<IApproveScreen>(); }
		public IBatchAttributePickerScreen NewBatchAttributePickerScreen() { return NotReached<IBatchAttributePickerScreen>(); }
		public IBatchAttributesScreen NewBatchAttributesScreen() { return NotReached<IBatchAttributesScreen>(); }
		public IByProductsScreen NewByProductsScreen() { return NotReached<IByProductsScreen>(); }
		public IProductsAdvScreen NewProductsAdvScreen() { return NotReached<IProductsAdvScreen>(); }
		public IJobConfirmationScreen NewJobConfirmationScreen() { return NotReached<IJobConfirmationScreen>(); }
		public IMainMenuScreen NewMainMenuScreen() { return NotReached<IMainMenuScreen>(); }
		public IMaterialBatchNumberPickerScreen NewMaterialBatchNumberPickerScreen() { return NotReached<IMaterialBatchNumberPickerScreen>(); }
		public IMaterialBatchNumberPickerAdvScreen NewMaterialBatchNumberPickerAdvScreen() { return NotReached<IMaterialBatchNumberPickerAdvScreen>(); }
		public IMaterialSerialNumberPickerScreen NewMaterialSerialNumberPickerScreen() { return NotReached<IMaterialSerialNumberPickerScreen>(); }
		public IMaterialSerialNumberPickerAdvScreen NewMaterialSerialNumberPickerAdvScreen() { return NotReached<IMaterialSerialNumberPickerAdvScreen>(); }
		public IMessageBoxScreen NewMessageBoxScreen(IMessageBoxParent parentScreen, MessageType messageType, string message, string button1TextID, string button2TextID, string button3TextID, string msgBoxID) { return NotReached<IMessageBoxScreen>(); }
		public IMaterialsScreen NewMaterialsScreen() { return NotReached<IMaterialsScreen>(); }
		public IMaterialsAdvScreen NewMaterialsAdvScreen() { return NotReached<IMaterialsAdvScreen>(); }
		public IMaterialBinLocationPickerAdvScreen NewMaterialBinLocationPickerAdvScreen() { return NotReached<IMaterialBinLocationPickerAdvScreen>(); }
		public IProductBinLocationPickerAdvScreen NewProductBinLocationPickerAdvScreen() { return NotReached<IProductBinLocationPickerAdvScreen>(); }
		public IProductBatchNumbersScreen NewProductBatchNumbersScreen() { return NotReached<IProductBatchNumbersScreen>(); }
		public IProductBatchNumbersAdvScreen NewProductBatchNumbersAdvScreen() { return NotReached<IProductBatchNumbersAdvScreen>(); }
		public IProductSerialNumbersScreen NewProductSerialNumbersScreen() { return NotReached<IProductSerialNumbersScreen>(); }
		public IProductSerialNumbersAdvScreen NewProductSerialNumbersAdvScreen() { return NotReached<IProductSerialNumbersAdvScreen>(); }
		public IPTMScreen NewPTMScreen() { return NotReached<IPTMScreen>(); }
		public IRunningJobsScreen NewRunningJobsScreen() { return NotReached<IRunningJobsScreen>(); }
		public ISimpleChooserScreen NewSimpleChooserScreen(IChooserParent parentScreen, IList dataSource, object focusedItem, SimpleChooserKind kind, string id) { return NotReached<ISimpleChooserScreen>(); }
		public IStartJobScreen NewStartJobScreen() { return NotReached<IStartJobScreen>(); }
		public IStartJobScreen NewStartJobScreen(string operationID) { return NotReached<IStartJobScreen>(); }
		public IStopJobScreen NewStopJobScreen() { return NotReached<IStopJobScreen>(); }
		public IQCLoginScreen NewQCLoginScreen() { return NotReached<IQCLoginScreen>(); }
		public IWCLoginScreen NewWCLoginScreen() { return NotReached<IWCLoginScreen>(); }
		public IWCJItemScreen NewWCJItemScreen() { return NotReached<IWCJItemScreen>(); }
		public IWCTItemScreen NewWCTItemScreen() { return NotReached<IWCTItemScreen>(); }
		public IWCJListScreen NewWCJListScreen() { return NotReached<IWCJListScreen>(); }
		public IWCTListScreen NewWCTListScreen() { return NotReached<IWCTListScreen>(); }
		public IQCMenuScreen NewQCMenuScreen() { return NotReached<IQCMenuScreen>(); }
		public IQCOperationSelectionScreen NewQCoperationSelectionScreen() { return NotReached<IQCOperationSelectionScreen>(); }
		public IQCResultsScreen NewQCResultsScreen() { return NotReached<IQCResultsScreen>(); }
		public IQCParameterValueScreen NewQCParameterValueScreen() { return NotReached<IQCParameterValueScreen>(); }
		public IQCOutsourcedOperationSelectionScreen NewQCOutsourcedOperationSelectionScreen() { return NotReached<IQCOutsourcedOperationSelectionScreen>(); }
		public IWorkshopMonitorScreen NewWorkshopMonitorScreen() { return NotReached<IWorkshopMonitorScreen>(); }
		public IPTMLogScreen NewPTMLogScreen() { return NotReached<IPTMLogScreen>(); }
	}

	public static class Program
	{
		/// <summary>
		/// Exactly one argument, the employee ID, is required; any other count prints the usage and
		/// exits with 1.
		/// </summary>
		public static int Main(string[] args)
		{
			if (args.Length != 1)
			{
				Console.WriteLine("usage: dotnet run --project example -- <employee ID>   (the example server knows employee 7)");
				return 1;
			}

			var ui = new ConsoleUI();
			// The server is filled before StartUp so that the configuration, admin info and
			// employee are there when the logic first reads them.
			ui.Server.Configuration.PDCEnabled = true;
			ui.Server.AdminInfo = new AdminInfo { ServerVersionMajor = 1, ServerVersionMinor = 0, QuantityDigits = 2, DecimalSeparator = ".", ThousandSeparator = "," };
			// Employee 7 is the ID the usage text names, so running with 7 matches this record and
			// any other ID finds no employee here.
			ui.Server.Employees.Add(new Employee { EmpNumber = 7, FirstName = "Ada", LastName = "Lovelace", CanUsePDCTerminal = true });

			Console.WriteLine("start-up");
			// StartUp receives this connector. NewSplashScreen runs only when the logic requests a
			// splash, and that is what sets ui.Splash for the next step.
			AppLogic.StartUp(ui);
			Console.WriteLine("splash finished");
			// ui.Splash is null unless StartUp requested a splash screen. ui.Login is set only if
			// the logic requests a login screen, which Main expects to happen here.
			ui.Splash.OnFinished();
			Console.WriteLine("employee ID " + args[0] + " scanned");
			// The argument is passed on as the raw string, with no number parsing here; "7" and
			// "07" reach the logic as given.
			ui.Login.OnEmployeeIDScanned(args[0]);
			Console.WriteLine("login pressed");
			ui.Login.OnButtonLoginPressed();
			// Exit code 0 whatever the login produced; the outcome shows only in the printed
			// screen calls and messages.
			return 0;
		}
	}
}
