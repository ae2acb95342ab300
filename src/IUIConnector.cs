/*
 * Declares what the event classes need from the user interface: messages, logging, translation,
 * creating each screen, exception handling, suspending and resuming, terminal and server settings,
 * and service access. Each New...Screen method returns the screen through its interface, so event
 * code calls screens without knowing their concrete types. Message boxes and choosers take a
 * parent and an id; RunningJobsEvents gives each warning box an id and matches it in its OK
 * handler to resume the right step.
 */
using System;
using System.Collections.Generic;
using BxServiceCommon.Data;
using BLServicesBaseInterfaces;
using AppLogicBaseInterfaces;
using PeltaLio.Screens;
using BXPPSMobilePDCServices;

namespace PeltaLio {
	public interface IUIConnector {
		void ShowErrorMessage(string message);
		void ShowWarningMessage(string message);
		void ShowInformationMessage(string message);
		/// <summary>
		/// The overloads with details pass extra text alongside the main message.
		/// </summary>
		void ShowErrorMessage(string message, string details);
		void ShowWarningMessage(string message, string details);
		void ShowInformationMessage(string message, string details);
		
		void LogError(string text);
		void LogWarning(string text);
		void LogInformation(string text);
		
		/// <summary>
		/// Looks up a message by id and fills it with the given arguments.
		/// </summary>
		string TranslateText(string messageID, params object[] args);


		IApproveScreen NewApproveScreen();
		IBatchAttributePickerScreen NewBatchAttributePickerScreen();
		IBatchAttributesScreen NewBatchAttributesScreen();
		IByProductsScreen NewByProductsScreen();
		IProductsAdvScreen NewProductsAdvScreen();
		IJobConfirmationScreen NewJobConfirmationScreen();
		ILoginScreen NewLoginScreen();
		IMainMenuScreen NewMainMenuScreen();
		IMaterialBatchNumberPickerScreen NewMaterialBatchNumberPickerScreen();
		IMaterialBatchNumberPickerAdvScreen NewMaterialBatchNumberPickerAdvScreen();
		IMaterialSerialNumberPickerScreen NewMaterialSerialNumberPickerScreen();
		IMaterialSerialNumberPickerAdvScreen NewMaterialSerialNumberPickerAdvScreen();
		/// <summary>
		/// The parent receives the answer; button captions are given as text ids, and the id is how
		/// the parent tells which box was answered.
		/// </summary>
		IMessageBoxScreen NewMessageBoxScreen(IMessageBoxParent parentScreen, MessageType messageType, string message, string button1TextID, string button2TextID, string button3TextID, string msgBoxID);
		IMaterialsScreen NewMaterialsScreen();
		IMaterialsAdvScreen NewMaterialsAdvScreen();
		IMaterialBinLocationPickerAdvScreen NewMaterialBinLocationPickerAdvScreen();
		IProductBinLocationPickerAdvScreen NewProductBinLocationPickerAdvScreen();
		IProductBatchNumbersScreen NewProductBatchNumbersScreen();
		IProductBatchNumbersAdvScreen NewProductBatchNumbersAdvScreen();
		IProductSerialNumbersScreen NewProductSerialNumbersScreen();
		IProductSerialNumbersAdvScreen NewProductSerialNumbersAdvScreen();
		IPTMScreen NewPTMScreen();
		IRunningJobsScreen NewRunningJobsScreen();
		/// <summary>
		/// The list to show, the initially focused item, its kind and an id are passed in; the
		/// parent receives the chosen item.
		/// </summary>
		ISimpleChooserScreen NewSimpleChooserScreen(IChooserParent parentScreen, System.Collections.IList dataSource, object focusedItem,SimpleChooserKind kind, string id);
		ISplashScreen NewSplashScreen();
		IStartJobScreen NewStartJobScreen();
		/// <summary>
		/// Overload used by RunningJobsEvents when a scanned id matches no listed operation; the id
		/// is passed to the new screen.
		/// </summary>
		IStartJobScreen NewStartJobScreen(string operationID);
		IStopJobScreen NewStopJobScreen();
		IQCLoginScreen NewQCLoginScreen();
		IWCLoginScreen NewWCLoginScreen();
		IWCJItemScreen NewWCJItemScreen();
		IWCTItemScreen NewWCTItemScreen();
		IWCJListScreen NewWCJListScreen();
		IWCTListScreen NewWCTListScreen();
		IQCMenuScreen NewQCMenuScreen();
		IQCOperationSelectionScreen NewQCoperationSelectionScreen();
		IQCResultsScreen NewQCResultsScreen();
		IQCParameterValueScreen NewQCParameterValueScreen();
		IQCOutsourcedOperationSelectionScreen NewQCOutsourcedOperationSelectionScreen();
		IWorkshopMonitorScreen NewWorkshopMonitorScreen();
		IPTMLogScreen NewPTMLogScreen();
		
		BLServerConfiguration GetBLServerConfiguration();

		/// <summary>
		/// Every catch block in the events classes forwards here.
		/// </summary>
		void HandleException(Exception ex);
		void GoBackToScreen(IMScreenServices screen);
		void ResumeUI();
		void SuspendUI();

		/// <summary>
		/// RunningJobsEvents passes this value with every user query it runs.
		/// </summary>
		string GetTerminalID();
		void PassAdminInfoAndVersionsToUI(AdminInfo adminInfo, Version serverVersion, Version clientVersion);
		/// <summary>
		/// Builds the services client from server address, access token, context, context
		/// credentials and language.
		/// </summary>
		IPDCServices GetOnlineServerServices(Uri serverURL, string accessToken, string serviceContext, string contextUser, string contextPassword, string language);
		void ShowInformationMessageBox(string message);
		/// <summary>
		/// Overloads taking an Action pass code in addition to the message.
		/// </summary>
		void ShowInformationMessageBox(string message, Action innerDelegate);
		void ShowErrorMessageBox(string message);
		void ShowErrorMessageBox(string message, Action innerDelegate);
		void ShowWarningMessageBox(string message);
		void ShowWarningMessageBox(string message, Action innerDelegate);
		/// <summary>
		/// Returns the user's answer directly; the overload with an Action returns nothing.
		/// </summary>
		bool ShowYesNoMessageBox(string message);
		void ShowYesNoMessageBox(string message, Action innerDelegate);
		Version ClientVersion {get;}
		void Reset();
		Boolean DemoMode { get; set; }
		Boolean IsCustomizationDebugMode { get; set; }
		void SetServerNotification(IBLServerNotification serverNotification);
	}

	/// <summary>
	/// Tells NewSimpleChooserScreen which kind of items the chooser lists.
	/// </summary>
	public enum SimpleChooserKind {
		WorkCenter,
		Employee,
		Reason,
		Operation,
		Warehouse,
		BusinessPartner,
		Delivery,
		ServerInfo,
		Company,
		SerialShippingContainer
	}
}
