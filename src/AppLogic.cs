/*
 * Runs the client side of production bookings. StartUp creates the single instance, stores it in
 * Me and connects it to the service layer. Connecting checks that the server and client versions
 * fit and loads the configuration and customization data. After that the instance holds the state
 * that screens and event handlers share: the logged-in employee, the booking in progress and the
 * current picker selections. Screens get their event handlers from the factory methods here, and
 * some of these choose an implementation from login-mode flags. A booking passes through a chain
 * (main product, by-products, materials, then posting), where each step either opens a screen and
 * returns or sets default quantities and calls the next step. Every server round trip uses a
 * short-lived PDCService, and bin locations and serial shipping containers are cached in fields
 * for the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PeltaLio
{
    /// <summary>
    /// Implements the customization service-function, printing and server-notification interfaces,
    /// and Connect registers this instance as the notification target. The only constructor is
    /// private, so instances come from StartUp.
    /// </summary>
    public class AppLogic : AppLogicBaseCustomization.ICustomServiceFunctions, AppLogicBaseCustomization.ICustomServicePrinting, BLServicesBaseInterfaces.IBLServerNotification
    {
        #region Private Members
        /// <summary>
        /// Becomes true once GetAllBinLocations has loaded every bin location. Until then
        /// myBinLocationCache may hold only the warehouses fetched one at a time through
        /// GetBinLocationsByWarehouse, so it cannot be treated as complete.
        /// </summary>
        private bool myBinLocationCacheFull;
        /// <summary>
        /// Bin locations keyed by warehouse code. GetBinLocationsByWarehouse creates the dictionary
        /// lazily and adds one warehouse at a time; GetAllBinLocations replaces the whole
        /// dictionary with a full load grouped by warehouse.
        /// </summary>
        private Dictionary<string, List<BXPPSMobilePDCData.BinLocation>> myBinLocationCache;
        /// <summary>
        /// Stays null until GetAllSSCC first runs. After that it is the very list that GetAllSSCC
        /// hands out, and GenerateSSCC and GetSSCCByCode append new containers to it.
        /// </summary>
        private List<BXPPSMobilePDCData.SerialShippingContainer> mySSCCCache;
        #endregion

        #region Public Members
        /// <summary>
        /// Assigned by StartUp before Connect runs. The rest of the code reaches the shared session
        /// state through this property, for example Connect's own error path.
        /// </summary>
        public static AppLogic Me { get; set; }                                                  // singleton object
        public BLServicesBaseInterfaces.BLRequestContext BLRequestCtx { get; private set; }      // request context
        public BLServicesBaseInterfaces.BLServerConfiguration BLServerCfg { get; private set; }  // server configuration
        public IUIConnector UIConnector { get; set; }  // UIConnector
        public Dictionary<string, object> ProtectedFields { get; set; } // to keep track of protected fields in UI Layer


        // ====================== private members ======================
        internal AppLogicBaseCustomization.CustomizationManager CustomizationManager { get; set; }
        internal Dictionary<string, AppLogicBaseCustomization.IMScreenCustomizationServices> CustomScreens { get; set; }
        internal Dictionary<string, AppLogicBaseCustomization.PageCustomizationInfo> CustomPageInfo { get; set; }  // to keep track of customization info of session pages
        /// <summary>
        /// Built in Connect from the server's quantity digit count and separators.
        /// RoundDecimalQuantity reads its NumberDecimalDigits, so rounding is not possible before
        /// Connect has completed.
        /// </summary>
        internal System.Globalization.NumberFormatInfo QuantityFormatInfo { get; set; }
        // ========================= screens ==========================
        internal PeltaLio.Screens.ILoginScreen LoginScreen { get; set; }
        public PeltaLio.Screens.IMainMenuScreen MainMenuScreen { get; set; }
        internal PeltaLio.Screens.IRunningJobsScreen RunningJobsScreen { get; set; }
        internal PeltaLio.Screens.IQCLoginScreen QCLoginScreen { get; set; }
        internal PeltaLio.Screens.IQCMenuScreen QCMenuScreen { get; set; }
        internal PeltaLio.Screens.IQCResultsScreen QCResultsScreen { get; set; }
        internal PeltaLio.Screens.IApproveScreen ApproveScreen { get; set; }
        internal PeltaLio.Screens.IWCLoginScreen WCLoginScreen { get; set; }
        internal PeltaLio.Screens.IStopJobScreen StopJobScreen { get; set; }
        internal PeltaLio.Screens.IStartJobScreen StartJobScreen { get; set; }
        internal BxServiceCommon.Data.AdminInfo AdminInfo { get; set; }  // server information
        internal Version ClientVersion { get; set; }  // the version of the client
        internal Version ServerVersion { get; set; }  // the version of the server the client is connected to
        /// <summary>
        /// When loading fails in Connect, this is left as an empty default object, so readers find
        /// an object rather than null after the exception.
        /// </summary>
        public BXPPSMobilePDCData.Configuration Configuration { get; private set; }  // configuration information
        /// <summary>
        /// Connect loads it with employee number 0, and GetExtendedTerminalConfigurationFromServer
        /// reloads it for the logged-in employee. Its ZeroByProductQuantity flag decides whether
        /// by-product quantities start at zero in the booking chain.
        /// </summary>
        public BXPPSMobilePDCData.ExtendedTerminalConfiguration ExtendedTerminalConfiguration { get; private set; }
        [AppLogicBaseCustomization.CustomExposedProperty("Employee", "*")]
        public BXPPSMobilePDCData.Employee Employee { get; internal set; } // the employee currently logged in
        public BXPPSMobilePDCData.Employee PTMEmployee { get; internal set; } // the employee logged in via PTM
        [AppLogicBaseCustomization.CustomExposedProperty("TerminalID", "*")]
        public string TerminalID
        {
            // Not stored: every read asks UIConnector, so the value is whatever the UI layer
            // reports at that moment.
            get { return UIConnector.GetTerminalID(); }
        }
        [AppLogicBaseCustomization.CustomExposedProperty("RunningJobsOperations")]
        public List<BXPPSMobilePDCData.Operation> RunningJobsOperations { get; set; }
        /// <summary>
        /// This class uses only the first element. FinishPDCBooking reads its last booking date and
        /// time, and PerformPDCBooking replaces it with a freshly loaded copy after a partial
        /// booking.
        /// </summary>
        internal List<BXPPSMobilePDCData.Operation> RunningJobsSelectedOperations { get; set; }
        internal bool RunningJobsForceStopScreen { get; set; }
        internal bool StartJobScreenComesFromRunningJobs { get; set; }
        /// <summary>
        /// Chooses what FinishPDCBooking does. Only Partial and Stop set durations and timestamps;
        /// every other mode leaves the booking untouched.
        /// </summary>
        internal BookingMode CurrentPDCBookingBookingMode { get; set; }
        /// <summary>
        /// Source of Date and Time for every booking built by CreateNewPDCBooking.
        /// </summary>
        internal DateTime RunningJobsPostingDateTime { get; set; }
        [AppLogicBaseCustomization.CustomExposedProperty("CurrentPDCBooking")]
        public BXPPSMobilePDCData.PDCBooking CurrentPDCBooking { get; set; }
        /// <summary>
        /// Passed to the service when materials and products are fetched for an operation, and
        /// copied into each new booking as PDCBookingCode.
        /// </summary>
        internal BXPPSMobilePDCData.PDCPostingCodes CurrentPDCBookingPostingCode { get; set; }
        /// <summary>
        /// Bookings gathered for one posting. ProcessCreatedBookings sends the whole list to the
        /// service in a single CreatePDCBookings call.
        /// </summary>
        internal List<BXPPSMobilePDCData.PDCBooking> CreatedPDCBookings { get; set; }
        /// <summary>
        /// Bookings in this list are left out of the person-duration query in
        /// ProcessCreatedBookings. They stay in CreatedPDCBookings and are still posted with the
        /// rest.
        /// </summary>
        internal List<BXPPSMobilePDCData.PDCBooking> AutoStartJobBookings { get; set; }
		
        internal BXPPSMobilePDCData.Operation QCSelectedOperation { get; set; } // the q.c. operation currently selected
        internal BXPPSMobilePDCData.WorkCenter QCSelectedWorkCenter { get; set; } // the work center seleted in the q.c. ops screen
        internal BXPPSMobilePDCData.Employee QCSelectedEmployee { get; set; } // the q.c. employee set using supervisor - employee login
        internal List<BXPPSMobilePDCData.OperationParameter> QCOperationParameters { get; set; } // the parameters of the q.c. operation
        internal BXPPSMobilePDCData.OperationParameter QCSelectedParameter { get; set; } // the parameter of the operation
        internal bool QCIsInhouseMode { get; set; } // inhouse or external mode for the QC workflow
        internal BXPPSMobilePDCData.BusinessPartner QCSelectedSupplier { get; set; } // the supplier in external mode
        internal BXPPSMobilePDCData.Delivery QCSelectedDelivery { get; set; } // the delivery in external mode
        internal List<BXPPSMobilePDCData.SerialBatchItem> SerialBatchItems { get; set; } // shared serial and batch numbers of one product
        internal BXPPSMobilePDCData.PDCMaterial SerialBatchPickerCurrentMaterial { get; set; } // the serial/batch-managed material that is currently selected in serial/batch numbers picker
        internal BXPPSMobilePDCData.PDCProduct SerialBatchPickerCurrentProduct { get; set; } // the serial/batch-managed product that is currently selected in serial/batch numbers picker
        internal BXPPSMobilePDCData.SerialBatchItem SelectedSerialBatchItem { get; set; } // the serial/batch number that is currently selected in serial/batch numbers picker
        internal BXPPSMobilePDCData.PDCSerialBatch SelectedPDCSerialBatch { get; set; } // the serial/batch number that is currently selected in serial/batch numbers picker
        internal BXPPSMobilePDCData.PDCBinLocation SelectedPDCBinLocation { get; set; } // the bin location that is currently selected in serial/batch numbers picker
        internal BXPPSMobilePDCData.BinLocation SelectedBinLocation { get; set; } // the bin location that is currently selected in serial/batch numbers picker
        internal BXPPSMobilePDCData.Operation SelectedOperation { get; set; } // the operation that is currently selected in work center journal screen
        internal string SelectedWorkCenterCode { get; set; } // the work center that is currently selected in work center journal screen
        internal BXPPSMobilePDCData.SerialShippingContainer SelectedSSCC { get; set; }
        internal BXPPSMobilePDCData.BatchAttribute SelectedBatchAttribute { get; set; } // the batch attribute that is currently selected in serial/batch numbers picker
        internal List<BXPPSMobilePDCData.BatchAttribute> SelectedBatchAttributes { get; set; } // the batch attributes of the serial/batch numbers picker
        internal BXPPSMobilePDCData.BatchAttributeValidValue SelectedBatchAttributeValidValue { get; set; } // the batch attribute valid value that is currently selected in batch attribute picker

        /// <summary>
        /// When true, CreateNewPDCBooking and ProcessCreatedBookings use ReportCompletionEmployee
        /// instead of Employee, and FinishPDCBooking takes the start time from
        /// ReportCompletionBooking instead of the running-jobs selection.
        /// </summary>
        internal bool CurrentBookingIsReportCompletion { get; set; } // true, if operation is completed without scanning
        internal int ReportCompletionEmployee { get; set; }

        internal BXPPSMobilePDCData.PDCBooking ReportCompletionBooking { get; set; } // the operation to be completed
        /// <summary>
        /// GetQCLoginEvents reads this flag to choose the workshop login handler instead of the
        /// quality-control one.
        /// </summary>
        internal bool IsPMLogin { get; set; } // main work center has external processing, the person is logged in via External (Maintenance) Setup
        /// <summary>
        /// GetWCLoginEvents reads this flag: true yields the journal login handler and false the
        /// ticket login handler.
        /// </summary>
        internal bool IsWCJLogin { get; set; } // the person is in the 'work center journal login' state - during which the person needs to login
        /// <summary>
        /// PerformPDCBooking reads this flag. False opens the confirmation screen; true posts the
        /// current booking at once and returns to a job screen.
        /// </summary>
        internal bool IsPartialBookAndStay { get; set; } // use it for partial booking behaviour
        /// <summary>
        /// When true, ProcessCreatedBookings skips the person-duration query, so bookings keep
        /// whatever PersonDuration they already carry.
        /// </summary>
        internal bool IsSimpleJobMode { get; set; } // Work Center Operations and Report Completion screens are disabled
        internal bool IsSimpleJobSetupIncluded { get; set; } // Doesn't skip JobSetup. Valid only in SimpleJobMode
        /// <summary>
        /// When true, both bin-location collectors return without doing anything. Combined with
        /// EnablePDCBatchAttributes, it turns on the batch-attribute check and the batch-attribute
        /// load.
        /// </summary>
        internal bool IsPMXManagedWarehouse { get; set; }

        [AppLogicBaseCustomization.CustomExposedProperty("SelectedWorkCenterJournalEntry")]
        internal BXPPSMobilePDCData.WCJItem SelectedWorkCenterJournalEntry { get; set; } // the journal entry selected in work center journals
        [AppLogicBaseCustomization.CustomExposedProperty("SelectedWorkCenterTicket")]
        internal BXPPSMobilePDCData.WCTItem SelectedWorkCenterTicket { get; set; } // the ticket selected in work center tickets

        public DateTime NULL_DATE = new DateTime(1899, 12, 30);

        #endregion

        #region Constructor/Singleton-Helpers
        private AppLogic(IUIConnector uiConnector)
        {
            // Only stores the connector. Nothing is loaded and no service is contacted until
            // Connect runs.
            UIConnector = uiConnector;
        }

        public static void StartUp(IUIConnector uiConnector)
        {
            // Me is assigned before Connect, so code in Connect that goes through Me already sees
            // this instance. If Connect throws, Me still refers to the partly initialized object.
            Me = new AppLogic(uiConnector);
            // Any ServerException from Connect, such as an unreachable service or a version
            // mismatch, propagates out of StartUp to its caller.
            Me.Connect();
        }
        #endregion

        #region Connect/Disconnect
        // initialization
        // start up connection to the service broker
        public void Connect()                                
        {
            // setup dictionaries for custom screen and page information
            CustomPageInfo = new Dictionary<string, AppLogicBaseCustomization.PageCustomizationInfo>();
            // This dictionary, CustomPageInfo and ProtectedFields are all replaced on every call,
            // so a reconnect drops earlier customization and protected-field state.
            CustomScreens = new Dictionary<string, AppLogicBaseCustomization.IMScreenCustomizationServices>();
            ProtectedFields = new Dictionary<string, object>();

            // register the server notification object
            UIConnector.SetServerNotification(this);

            // get client version
            ClientVersion = UIConnector.ClientVersion;

            // reset block layer connector
            BLServicesFactory.Reset();

            // reset and recreate UI connector object
            UIConnector.Reset();

            // get the configuration
            BLServerCfg = UIConnector.GetBLServerConfiguration();

            // get the service from the block layer factory
            BLRequestCtx = BLServicesFactory.GetRequestContext(BLServerCfg);

            // get configuration
            try
            {
                using (var mc = new PDCService())
                {
                    // This is the first service call after the request context is built, so an
                    // unreachable service shows up here.
                    Configuration = mc.Instance.GetConfiguration(BLRequestCtx);
                }
            }
            catch
            {
                // Any failure while reading the configuration becomes one ServerException. Before
                // the throw, Configuration and the singleton's AdminInfo are set to empty objects
                // so later readers do not meet null.
                Configuration = new BXPPSMobilePDCData.Configuration();
                Me.AdminInfo = new BxServiceCommon.Data.AdminInfo();
                throw new ServerException("Connection could not be established to the Service Broker. Either it is not running or the application is not configured. Please run the configuration tool and/or check if the Service Broker has been started.");
            }
            // get admin info, mainly to check version compatiblity
            using (PDCService ms = new PDCService())
            {
                // The start-up data carries the server version parts and the quantity digits and
                // separators used further down.
                AdminInfo = ms.Instance.GetStartUpConfiguration(BLRequestCtx);
                ServerVersion = new Version(AdminInfo.ServerVersionMajor,
                    AdminInfo.ServerVersionMinor,
                    AdminInfo.ServerVersionBuild,
                    AdminInfo.ServerVersionRevision);
                if (ClientVersion.Major != ServerVersion.Major ||
                    ClientVersion.Minor != ServerVersion.Minor)
                    throw new ServerException(string.Format("Server version ({0}.{1}.{2}.{3}) is not compatible with client version ({4}.{5}.{6}.{7})",
                        ServerVersion.Major, ServerVersion.Minor, ServerVersion.Build, ServerVersion.Revision,
                        ClientVersion.Major, ClientVersion.Minor, ClientVersion.Build, ClientVersion.Revision));

                // The server's value is overwritten with this fixed name before AdminInfo is
                // handed to the UI layer below.
                AdminInfo.ApplicationName = "PPSApplicationName";
				// Loaded with employee number 0 because nobody is logged in yet.
				// GetExtendedTerminalConfigurationFromServer loads it again later for the actual
				// employee.
				ExtendedTerminalConfiguration = ms.Instance.GetExtendedTerminalConfiguration(BLRequestCtx, 0, UIConnector.GetTerminalID());
            }
            // number format info
            QuantityFormatInfo = CreateNumberFormatInfo(AdminInfo.QuantityDigits);

            // init customization
            CustomizationManager = new AppLogicBaseCustomization.CustomizationManager(this, "BXPPSMobilePDC", UIConnector.IsCustomizationDebugMode);
            // This instance is passed to the manager as the service-function provider.
            // GetCustomizationDataFromServer and ExecuteUserQuery below use BLRequestCtx, which is
            // already set at this point.
            CustomizationManager.DownloadCustomizationData();

            // Pass admin info to UI layer, so that any needed information can be retrieved
            UIConnector.PassAdminInfoAndVersionsToUI(AdminInfo, ServerVersion, ClientVersion);

            // Create the first splash screen
            UIConnector.NewSplashScreen();
        }


        /// <summary>
        /// Explicit interface implementation, so it is reachable only through
        /// ICustomServiceFunctions and not as a member of AppLogic. It fetches fresh data from the
        /// server on every call.
        /// </summary>
        BxServiceCommon.Data.CustomizationData AppLogicBaseCustomization.ICustomServiceFunctions.GetCustomizationDataFromServer()
        {
            using (PDCService ms = new PDCService())
            {
                return ms.Instance.GetCustomizationData(BLRequestCtx);
            }
        }

        BxServiceCommon.Data.UserQueryResults AppLogicBaseCustomization.ICustomServiceFunctions.ExecuteUserQuery(BxServiceCommon.Data.UserQueryRequest uqparams)
        {

            // Forwards the request unchanged with the current request context. results ends up
            // null only if the service returns null.
            BxServiceCommon.Data.UserQueryResults results = null;
            using (PDCService ms = new PDCService())
            {
                results = ms.Instance.Customization_ExecuteUserQuery(BLRequestCtx, uqparams);
            }
            return results;
        }
        #endregion

        #region Control IMSpotUIFormPageControl (Events)
        public PeltaLio.EventInterfaces.ILoginEvents GetLoginEvents(PeltaLio.Screens.ILoginScreen screen)
        {
            // This and every other factory below build a new handler bound to the given screen on
            // each call. No handler is cached or shared between screens.
            return new PeltaLio.Events.LoginEvents(screen);
        }

        public PeltaLio.EventInterfaces.ISplashEvents GetSplashEvents(PeltaLio.Screens.ISplashScreen screen)
        {
            return new PeltaLio.Events.SplashEvents(screen);
        }

        public PeltaLio.EventInterfaces.IMessageBoxEvents GetMessageBoxEvents(PeltaLio.Screens.IMessageBoxScreen screen)
        {
            return new PeltaLio.Events.MessageBoxEvents(screen);
        }

        public PeltaLio.EventInterfaces.IRunningJobsEvents GetRunningJobsEvents(PeltaLio.Screens.IRunningJobsScreen screen)
        {
            return new PeltaLio.Events.RunningJobsEvents(screen);
        }
        public PeltaLio.EventInterfaces.IMainMenuEvents GetMainMenuEvents(PeltaLio.Screens.IMainMenuScreen screen)
        {
            return new PeltaLio.Events.MainMenuEvents(screen);
        }

        public PeltaLio.EventInterfaces.IPTMEvents GetPTMEvents(PeltaLio.Screens.IPTMScreen screen)
        {
            return new PeltaLio.Events.PTMEvents(screen);
        }

        // =============================== QUALITY CONTROL =================================
        public PeltaLio.EventInterfaces.ISimpleChooserEvents GetSimpleChooserEvents(PeltaLio.Screens.ISimpleChooserScreen screen)
        {
            return new PeltaLio.Events.SimpleChooserEvents(screen);
        }
        public PeltaLio.EventInterfaces.IQCLoginEvents GetQCLoginEvents(PeltaLio.Screens.IQCLoginScreen screen)
        {
            // The choice uses IsPMLogin as it stands when the screen asks. Changing the flag later
            // does not replace a handler that was already created.
            if (IsPMLogin)
                return new PeltaLio.Events.WorkshopLoginEvents(screen);
            else return new PeltaLio.Events.QCLoginEvents(screen);
        }
        public PeltaLio.EventInterfaces.IQCMenuEvents GetQCMenuEvents(PeltaLio.Screens.IQCMenuScreen screen)
        {
            return new PeltaLio.Events.QCMenuEvents(screen);
        }
        public PeltaLio.EventInterfaces.IQCOperationSelectionEvents GetQCOperationSelectionEvents(PeltaLio.Screens.IQCOperationSelectionScreen screen)
        {
            return new PeltaLio.Events.QCOperationSelectionEvents(screen);
        }
        public PeltaLio.EventInterfaces.IQCResultsEvents GetQCResultsEvents(PeltaLio.Screens.IQCResultsScreen screen)
        {
            return new PeltaLio.Events.QCResultsEvents(screen);
        }

        public PeltaLio.EventInterfaces.IQCParameterValueEvents GetQCParameterValueEvents(PeltaLio.Screens.IQCParameterValueScreen screen)
        {
            return new PeltaLio.Events.QCParameterValueEvents(screen);
        }

        public PeltaLio.EventInterfaces.IQCOutsourcedOperationSelectionEvents GetQCOutsourcedOperationSelectionEvents(PeltaLio.Screens.IQCOutsourcedOperationSelectionScreen screen)
        {
            return new PeltaLio.Events.QCOutsourcedOperationSelectionEvents(screen);
        }

        // =============================== Job Management =================================

        public PeltaLio.EventInterfaces.IStartJobEvents GetStartJobEvents(PeltaLio.Screens.IStartJobScreen screen)
        {
            return new PeltaLio.Events.StartJobEvents(screen);
        }

        public PeltaLio.EventInterfaces.IStopJobEvents GetStopJobSEvents(PeltaLio.Screens.IStopJobScreen screen)
        {
            return new PeltaLio.Events.StopJobEvents(screen);
        }

        public PeltaLio.EventInterfaces.IJobConfirmationEvents GetJobConfirmationEvents(PeltaLio.Screens.IJobConfirmationScreen screen)
        {
            return new PeltaLio.Events.JobConfirmationEvents(screen);
        }
        public PeltaLio.EventInterfaces.IApproveEvents GetApproveEvents(PeltaLio.Screens.IApproveScreen screen)
        {
            return new PeltaLio.Events.ApproveEvents(screen);
        }

        // ---------------serial/batch related ------------
        public PeltaLio.EventInterfaces.IMaterialsEvents GetMaterialsEvents(PeltaLio.Screens.IMaterialsScreen screen)
        {
            return new PeltaLio.Events.MaterialsEvents(screen);
        }

        public PeltaLio.EventInterfaces.IMaterialsAdvEvents GetMaterialsAdvEvents(PeltaLio.Screens.IMaterialsAdvScreen screen)
        {
            return new PeltaLio.Events.MaterialsAdvEvents(screen);
        }

        public PeltaLio.EventInterfaces.IProductSerialNumbersEvents GetIProductSerialNumbersEvents(PeltaLio.Screens.IProductSerialNumbersScreen screen)
        {
            return new PeltaLio.Events.ProductSerialNumbersEvents(screen);
        }

        public PeltaLio.EventInterfaces.IProductSerialNumbersAdvEvents GetIProductSerialNumbersAdvEvents(PeltaLio.Screens.IProductSerialNumbersAdvScreen screen)
        {
            return new PeltaLio.Events.ProductSerialNumbersAdvEvents(screen);
        }

        public PeltaLio.EventInterfaces.IProductBatchNumbersEvents GetProductBatchNumbersEvents(PeltaLio.Screens.IProductBatchNumbersScreen screen)
        {
            return new PeltaLio.Events.ProductBatchNumbersEvents(screen);
        }

        public PeltaLio.EventInterfaces.IProductBatchNumbersAdvEvents GetProductBatchNumbersAdvEvents(PeltaLio.Screens.IProductBatchNumbersAdvScreen screen)
        {
            return new PeltaLio.Events.ProductBatchNumbersAdvEvents(screen);
        }

        public PeltaLio.EventInterfaces.IByProductsEvents GetByProductsEvents(PeltaLio.Screens.IByProductsScreen screen)
        {
            return new PeltaLio.Events.ByProductsEvents(screen);
        }
        public PeltaLio.EventInterfaces.IProductsAdvEvents GetProductsAdvEvents(PeltaLio.Screens.IProductsAdvScreen screen)
        {
            return new PeltaLio.Events.ProductsAdvEvents(screen);
        }

        public PeltaLio.EventInterfaces.IMaterialBatchNumberPickerEvents GetMaterialBatchNumberPickerEvents(PeltaLio.Screens.IMaterialBatchNumberPickerScreen screen)
        {
            return new PeltaLio.Events.MaterialBatchNumberPickerEvents(screen);
        }

        public PeltaLio.EventInterfaces.IMaterialBatchNumberPickerAdvEvents GetMaterialBatchNumberPickerAdvEvents(PeltaLio.Screens.IMaterialBatchNumberPickerAdvScreen screen)
        {
            return new PeltaLio.Events.MaterialBatchNumberPickerAdvEvents(screen);
        }

        public PeltaLio.EventInterfaces.IMaterialSerialNumberPickerEvents GetMaterialSerialNumberPickerEvents(PeltaLio.Screens.IMaterialSerialNumberPickerScreen screen)
        {
            return new PeltaLio.Events.MaterialSerialNumberPickerEvents(screen);
        }

        public PeltaLio.EventInterfaces.IMaterialSerialNumberPickerAdvEvents GetMaterialSerialNumberPickerAdvEvents(PeltaLio.Screens.IMaterialSerialNumberPickerAdvScreen screen)
        {
            return new PeltaLio.Events.MaterialSerialNumberPickerAdvEvents(screen);
        }

        public PeltaLio.EventInterfaces.IMaterialBinLocationPickerAdvEvents GetMaterialBinLocationPickerAdvEvents(PeltaLio.Screens.IMaterialBinLocationPickerAdvScreen screen)
        {
            return new PeltaLio.Events.MaterialBinLocationPickerAdvEvents(screen);
        }

        public PeltaLio.EventInterfaces.IProductBinLocationPickerAdvEvents GetProductBinLocationPickerAdvEvents(PeltaLio.Screens.IProductBinLocationPickerAdvScreen screen)
        {
            return new PeltaLio.Events.ProductBinLocationPickerAdvEvents(screen);
        }

        public PeltaLio.EventInterfaces.IWorkshopMonitorEvents GetWorkshopMonitorEvents(PeltaLio.Screens.IWorkshopMonitorScreen screen)
        {
            return new PeltaLio.Events.WorkshopMonitorEvents(screen);
        }

        // PTM Log
        public PeltaLio.EventInterfaces.IPTMLogEvents GetPTMLogEvents(PeltaLio.Screens.IPTMLogScreen ptmLogScreen)
        {
            return new PeltaLio.Events.PTMLogEvents(ptmLogScreen);
        }
        // Work Center Journal
        public PeltaLio.EventInterfaces.IWCLoginEvents GetWCLoginEvents(PeltaLio.Screens.IWCLoginScreen screen)
        {
            // The choice uses IsWCJLogin as it stands when the login screen asks for its handler,
            // so the flag must be set before that screen is opened.
            if (IsWCJLogin)
                return new PeltaLio.Events.WCJLoginEvents(screen);
            else
                return new PeltaLio.Events.WCTLoginEvents(screen);
        }

        public PeltaLio.EventInterfaces.IWCJListEvents GetWCJListEvents(PeltaLio.Screens.IWCJListScreen screen)
        {
            return new PeltaLio.Events.WCJListEvents(screen);
        }

        public PeltaLio.EventInterfaces.IWCJItemEvents GetWCJItemEvents(PeltaLio.Screens.IWCJItemScreen screen)
        {
            return new PeltaLio.Events.WCJItemEvents(screen);
        }

        public PeltaLio.EventInterfaces.IWCTListEvents GetWCTListEvents(PeltaLio.Screens.IWCTListScreen screen)
        {
            return new PeltaLio.Events.WCTListEvents(screen);
        }

        public PeltaLio.EventInterfaces.IWCTItemEvents GetWCTItemEvents(PeltaLio.Screens.IWCTItemScreen screen)
        {
            return new PeltaLio.Events.WCTItemEvents(screen);
        }

        // Batch Attributes
        public PeltaLio.EventInterfaces.IBatchAttributesEvents GetBatchAttributesEvents(PeltaLio.Screens.IBatchAttributesScreen screen)
        {
            return new PeltaLio.Events.BatchAttributesEvents(screen);
        }

        public PeltaLio.EventInterfaces.IBatchAttributePickerEvents GetBatchAttributePickerEvents(PeltaLio.Screens.IBatchAttributePickerScreen screen)
        {
            return new PeltaLio.Events.BatchAttributePickerEvents(screen);
        }
        #endregion

        #region Control For Exceptions
        public void TimeOut(AppLogicBaseInterfaces.IMScreenServices loginScreen = null)
        {
            // Any exception from the logout, including one raised while reading the employee's
            // name, goes to HandleException instead of reaching the caller.
            try
            {
                // deallocate the employee
                Logout(true, loginScreen);
            }
            catch (Exception ex)
            {
                UIConnector.HandleException(ex);
            }
        }

        private void Logout(bool isTimeOut, AppLogicBaseInterfaces.IMScreenServices loginScreen = null)
        {
            // The message reads Employee's names before Employee is cleared, so Employee must
            // still be set on entry.
            if (isTimeOut)
                UIConnector.ShowWarningMessage(UIConnector.TranslateText("TimeExpireLogout", Employee.FirstName, Employee.LastName), null);
            else
                UIConnector.ShowInformationMessage(UIConnector.TranslateText("SuccessfullLogout", Employee.FirstName, Employee.LastName), null);
            // Clearing Employee comes before the navigation. With no loginScreen given, the UI
            // returns to LoginScreen, dropping the screens opened after it.
            Employee = null;
            // Remove all the screens from the screen chash
            UIConnector.GoBackToScreen(loginScreen ?? LoginScreen);
        }
        #endregion

        #region UserControl ITSStandardPageEvents (Events)
        public void Logout()
        {
            // Regular user-initiated logout. It shows an information message instead of the
            // time-out warning and also reports failures through HandleException.
            try
            {
                // deallocate the employee

                // remove data from the session
                Logout(false);
            }
            catch (Exception ex)
            {
                // show exception 
                UIConnector.HandleException(ex);
            }
        }
        #endregion

        // only used for ASP
        public void QCTimeOut()
        {
            try
            {
                // Works like TimeOut, but the way back is always QCLoginScreen. Employee must be
                // set because its names are read for the message.
                UIConnector.ShowWarningMessage(UIConnector.TranslateText("TimeExpireLogout", Employee.FirstName, Employee.LastName), null);
                // remove data from the session
                Employee = null;
                UIConnector.GoBackToScreen(QCLoginScreen);
            }
            catch (Exception ex)
            {
                // show exception 
                UIConnector.HandleException(ex);
            }
        }


        #region Business Logic

        /// <summary>
        /// First step of the booking chain. With a main product and a positive completed or
        /// rejected quantity, non-legacy mode opens the advanced products screen and returns.
        /// Legacy mode opens the serial or batch screen unless that screen is skipped; otherwise it
        /// copies the booking quantities to the main product and continues. With both quantities
        /// zero or less, the main product is zeroed and its serial/batch numbers cleared. Without a
        /// main product, the chain goes straight to the by-product step.
        /// </summary>
        internal void PerformPDCBookingForCurrentProduct()
        {
            if (CurrentPDCBooking.MainProduct != null)
            {
                if (CurrentPDCBooking.CompletedQuantity > decimal.Zero || CurrentPDCBooking.RejectedQuantity > decimal.Zero)
                {
                    if (!Me.Configuration.LegacyModeEnabled)
                    {
                        // Booking quantities are copied to the main product only when no
                        // serial/batch entry is needed. Otherwise the products screen collects
                        // them per serial or batch number.
                        if (Configuration.PDCSkipProductSerialBatchQuantitiesScreen || (!CurrentPDCBooking.MainProduct.IsSerial && !CurrentPDCBooking.MainProduct.IsBatch))
                        {
                            CurrentPDCBooking.MainProduct.CompletedQuantity = CurrentPDCBooking.CompletedQuantity;
                            CurrentPDCBooking.MainProduct.RejectedQuantity = CurrentPDCBooking.RejectedQuantity;
                            // ByProducts is null-checked here. Under ZeroByProductQuantity both
                            // completed and rejected quantities start at zero on the products
                            // screen.
                            if (CurrentPDCBooking.ByProducts != null && ExtendedTerminalConfiguration.ZeroByProductQuantity)
                            {
                                foreach (BXPPSMobilePDCData.PDCProduct item in CurrentPDCBooking.ByProducts)
                                {
                                    item.CompletedQuantity = 0.00M;
                                    item.RejectedQuantity = 0.00M;
                                }
                            }
                        }
                        // Returns without calling the by-product step, so in non-legacy mode the
                        // chain does not continue from this method.
                        UIConnector.NewProductsAdvScreen();
                        return;
                    }
                    if (!Configuration.PDCSkipProductSerialBatchQuantitiesScreen)
                    {
                        // Serial is tested before batch, so a product flagged as both opens the
                        // serial-number screen.
                        if (CurrentPDCBooking.MainProduct.IsSerial)
                        {
                            UIConnector.NewProductSerialNumbersScreen();
                            return;
                        }
                        if (CurrentPDCBooking.MainProduct.IsBatch)
                        {
                            UIConnector.NewProductBatchNumbersScreen();
                            return;
                        }
                    }
                    if (Configuration.PDCSkipProductSerialBatchQuantitiesScreen || (!CurrentPDCBooking.MainProduct.IsSerial && !CurrentPDCBooking.MainProduct.IsBatch))
                    {
                        CurrentPDCBooking.MainProduct.CompletedQuantity = CurrentPDCBooking.CompletedQuantity;
                        CurrentPDCBooking.MainProduct.RejectedQuantity = CurrentPDCBooking.RejectedQuantity;
                    }
                }
                else
                {
                    // Example: completed 0 and rejected 0 gives a main product of 0/0 with no
                    // serial/batch numbers, so picks made earlier are dropped before the
                    // by-product step.
                    CurrentPDCBooking.MainProduct.CompletedQuantity = 0.00M;
                    CurrentPDCBooking.MainProduct.RejectedQuantity = 0.00M;
                    CurrentPDCBooking.MainProduct.SerialBatchNumbers.Clear();
                }
            }
            // Reached in legacy mode after the quantities are copied, after zeroing, or when the
            // booking has no main product.
            PerformPDCBookingForCurrentByProducts();
        }

        /// <summary>
        /// Second step. It opens the by-product screen when that screen is not skipped and the
        /// booking has a by-product or a main product. Otherwise each by-product's completed
        /// quantity is set to its planned quantity, or to 0 under ZeroByProductQuantity, and the
        /// chain moves to materials. Example: planned 4 becomes completed 4 without the flag and 0
        /// with it.
        /// </summary>
        internal void PerformPDCBookingForCurrentByProducts()
        {
            if (!Configuration.PDCSkipByProductQuantitiesScreen && (CurrentPDCBooking.ByProducts.Count > 0 || CurrentPDCBooking.MainProduct != null))
            {
                // Only CompletedQuantity is zeroed on this path; RejectedQuantity keeps its value.
                if (ExtendedTerminalConfiguration.ZeroByProductQuantity)
                {
                    foreach (BXPPSMobilePDCData.PDCProduct item in CurrentPDCBooking.ByProducts)
                        item.CompletedQuantity = 0.00M;
                }
                // Legacy mode has a separate by-product screen. The other mode reuses the advanced
                // products screen, which also shows the main product.
                if (Configuration.LegacyModeEnabled)
                    UIConnector.NewByProductsScreen();
                else UIConnector.NewProductsAdvScreen();
            }
            else
            {
                if (CurrentPDCBooking.ByProducts != null)
                {
                    foreach (BXPPSMobilePDCData.PDCProduct item in CurrentPDCBooking.ByProducts)
                        item.CompletedQuantity = ExtendedTerminalConfiguration.ZeroByProductQuantity ? 0.00M : item.PlannedQuantity;
                }
                PerformPDCBookingForMaterials();
            }
        }

        /// <summary>
        /// Rebuilds the selected product's BinLocations from its serial/batch entries, creating one
        /// PDCBinLocation per bin name with the quantities summed. Example: entries (B1, 2), (B1,
        /// 3) and (B2, 1) give B1 with 5 and B2 with 1. Entries without a bin name are ignored, and
        /// IsQuantityRejected comes from the first entry seen for each bin.
        /// </summary>
        internal void CollectPDCBinLocationsForCurrentProduct()
        {
            if (IsPMXManagedWarehouse) return;

            // The first call fills the full bin-location cache from the server; later calls reuse
            // it.
            List<BXPPSMobilePDCData.BinLocation> allBinLocations = this.GetAllBinLocations();

            // When there are no bin locations or no product selected, the product's existing
            // BinLocations stay as they were.
            if (allBinLocations.Count == 0 || SerialBatchPickerCurrentProduct == null) return;

            List<BXPPSMobilePDCData.PDCBinLocation> pdcBinLocations = new List<BXPPSMobilePDCData.PDCBinLocation>();
            string warehouseCode = null;
            foreach (var pdcSerialBatch in SerialBatchPickerCurrentProduct.SerialBatchNumbers)
            {
                if (!string.IsNullOrEmpty(pdcSerialBatch.BinLocationName))
                {
                    BXPPSMobilePDCData.PDCBinLocation existingPDCBinLocation = pdcBinLocations.FirstOrDefault(w => w.BinLocationName == pdcSerialBatch.BinLocationName);
                    if (existingPDCBinLocation != null)
                    {
                        existingPDCBinLocation.Quantity += pdcSerialBatch.Quantity;
                        continue;
                    }

                    var pdcBinLocation = new BXPPSMobilePDCData.PDCBinLocation();

                    BXPPSMobilePDCData.BinLocation currentSelBinLocation = allBinLocations.FirstOrDefault(w => w.BinLocationCode == pdcSerialBatch.BinLocationName);

                    // The first bin fixes the warehouse. A later new bin from another warehouse
                    // shows a warning and returns before the assignment at the end, so
                    // BinLocations keeps its previous value.
                    if (pdcBinLocations.Count != 0)
                    {
                        // Repeated bin names have already left the loop through the continue
                        // above, so each bin name is compared at most once.
                        if (warehouseCode != currentSelBinLocation.WarehouseCode)
                        {
                            UIConnector.ShowWarningMessage(UIConnector.TranslateText("BinLocationsMustHaveSameWarehouse", currentSelBinLocation.BinLocationCode));
                            return;
                        }
                    }
                    
                    warehouseCode = currentSelBinLocation.WarehouseCode;
                    pdcBinLocation.BinLocation = currentSelBinLocation.InternalNumber;
                    pdcBinLocation.BinLocationName = currentSelBinLocation.BinLocationCode;

                    pdcBinLocation.IsQuantityRejected = pdcSerialBatch.IsQuantityRejected;
                    pdcBinLocation.Quantity = pdcSerialBatch.Quantity;

                    pdcBinLocations.Add(pdcBinLocation);
                }
            }
            SerialBatchPickerCurrentProduct.BinLocations = pdcBinLocations;
        }

        /// <summary>
        /// Counterpart of the product collector for the selected material, with the same summing
        /// and same-warehouse rules. SerialBatchPickerCurrentMaterial must be set before the call.
        /// </summary>
        internal void CollectPDCBinLocationsForCurrentMaterial()
        {
            if (IsPMXManagedWarehouse) return;

            List<BXPPSMobilePDCData.BinLocation> allBinLocations = this.GetAllBinLocations();

            List<BXPPSMobilePDCData.PDCBinLocation> pdcBinLocations = new List<BXPPSMobilePDCData.PDCBinLocation>();
            string warehouseCode = null;
            foreach (var pdcSerialBatch in SerialBatchPickerCurrentMaterial.SerialBatchNumbers)
            {
                if (!string.IsNullOrEmpty(pdcSerialBatch.BinLocationName))
                {
                    BXPPSMobilePDCData.PDCBinLocation existingPDCBinLocation = pdcBinLocations.FirstOrDefault(w => w.BinLocationName == pdcSerialBatch.BinLocationName);
                    if (existingPDCBinLocation != null)
                    {
                        existingPDCBinLocation.Quantity += pdcSerialBatch.Quantity;
                        continue;
                    }

                    var pdcBinLocation = new BXPPSMobilePDCData.PDCBinLocation();

                    BXPPSMobilePDCData.BinLocation currentSelBinLocation = allBinLocations.FirstOrDefault(w => w.BinLocationCode == pdcSerialBatch.BinLocationName);

                    // As for products, a bin from a second warehouse stops the method with a
                    // warning and leaves the material's BinLocations unchanged.
                    if (pdcBinLocations.Count != 0)
                    {
                        if (warehouseCode != currentSelBinLocation.WarehouseCode)
                        {
                            UIConnector.ShowWarningMessage(UIConnector.TranslateText("BinLocationsMustHaveSameWarehouse", currentSelBinLocation.BinLocationCode));
                            return;
                        }
                    }
                    
                    warehouseCode = currentSelBinLocation.WarehouseCode;
                    pdcBinLocation.BinLocation = currentSelBinLocation.InternalNumber;
                    pdcBinLocation.BinLocationName = currentSelBinLocation.BinLocationCode;

                    pdcBinLocation.IsQuantityRejected = pdcSerialBatch.IsQuantityRejected;
                    pdcBinLocation.Quantity = pdcSerialBatch.Quantity;

                    pdcBinLocations.Add(pdcBinLocation);
                }
            }
            SerialBatchPickerCurrentMaterial.BinLocations = pdcBinLocations;
        }

        /// <summary>
        /// Third step. When the materials screen is not skipped and the booking has materials, the
        /// screen opens. Otherwise every material's quantity becomes its planned quantity and the
        /// booking is finished. Example: for a warehouse-managed booking with 2 quantity digits,
        /// planned 2.3456 becomes 2.35.
        /// </summary>
        internal void PerformPDCBookingForMaterials()
        {
            // Materials.Count is read whenever the materials screen is not skipped, so Materials
            // must be set on that path.
            if (!Configuration.PDCSkipMaterialQuantitiesScreen && CurrentPDCBooking.Materials.Count > 0)
            {
                if (Configuration.LegacyModeEnabled)
                    UIConnector.NewMaterialsScreen();
                else UIConnector.NewMaterialsAdvScreen();
            }
            else
            {
                if (CurrentPDCBooking.Materials != null)
                {
                    foreach (BXPPSMobilePDCData.PDCMaterial mat in CurrentPDCBooking.Materials)
                    {
                        mat.Quantity = CurrentPDCBooking.IsPmxManagedWarehouse ? RoundDecimalQuantity(mat.PlannedQuantity) : mat.PlannedQuantity;
                    }
                }
                PerformPDCBooking();
            }
        }

        /// <summary>
        /// Last step. Normal mode hands the booking to the confirmation screen. Partial
        /// book-and-stay mode posts it right away and then chooses the screen to return to from the
        /// refreshed state of the selected operation.
        /// </summary>
        internal void PerformPDCBooking()
        {
            if (!IsPartialBookAndStay)
            {
                UIConnector.NewJobConfirmationScreen();
            }
            else
            {
                // part 1 - finish and post/save the current booking (CurrentPDCBooking) to CreatedPDCBookings
                FinishPDCBooking();
                // FinishPDCBooking runs first so durations and timestamps are set before posting.
                // The booking must be in CreatedPDCBookings while ProcessCreatedBookings posts the
                // list, and it is removed afterwards so a later posting of that list does not send
                // it again.
                CreatedPDCBookings.Add(CurrentPDCBooking);
                // part 2 - create booking codes and prepare some stuffs
                ProcessCreatedBookings();
                // part 3 - delete the current CreatedPDCBooking
                CreatedPDCBookings.Remove(CurrentPDCBooking);
                // part 4 - finish with message
                UIConnector.ShowInformationMessage(UIConnector.TranslateText("PDCBookingHasBeenCreated", 1));

                BXPPSMobilePDCData.Operation selectedOperation = null;

                // Only the first selected operation is refreshed. It is matched by Code against
                // the employee's active pending operations as the server reports them now.
                if (RunningJobsSelectedOperations != null && RunningJobsSelectedOperations.Count > 0)
                {
                    // refresh the object
                    using (PDCService ms = new PDCService())
                    {
                        var pendingOperations = ms.Instance.GetActivePendingOperations(BLRequestCtx, Employee.EmpNumber);
                        var renewedOperations =
                            pendingOperations.Where(o => o.Code == RunningJobsSelectedOperations[0].Code).
                            ToList();
                        // If the operation is no longer pending on the server, selectedOperation
                        // stays null and the UI returns to the running-jobs screen.
                        selectedOperation = renewedOperations.Count > 0 ? renewedOperations[0] : null;
                    }
                    if (selectedOperation != null)
                    {
                        RunningJobsSelectedOperations[0] = selectedOperation;

                        // Open quantity remaining sends the user back to the stop-job screen to go
                        // on booking. An open quantity of zero returns to the running-jobs list.
                        if (selectedOperation.OpenQuantity != decimal.Zero)
                            // go to stop job screen
                            UIConnector.GoBackToScreen(StopJobScreen);
                        else
                            // go to running jobs screen
                            UIConnector.GoBackToScreen(RunningJobsScreen);
                    }
                    else
                    {
                        // go back to running jobs screen
                        UIConnector.GoBackToScreen(RunningJobsScreen);
                    }
                }
                else
                {
                    // go back to main menu screen
                    UIConnector.GoBackToScreen(LoginScreen);
                }
            }
        }

        /// <summary>
        /// Builds an unsaved booking for one operation and work center, with materials and products
        /// loaded from the server for the given quantities. The main or unfinished product is moved
        /// out of the by-product list into MainProduct. Employee, posting time and selected bin
        /// location come from the session state.
        /// </summary>
        internal BXPPSMobilePDCData.PDCBooking CreateNewPDCBooking(BXPPSMobilePDCData.Operation operation, string workCenterCode, decimal completedQuantity, decimal rejectedQuantity, string comment, bool isJobCompleted)
        {
            var pdcBooking = new BXPPSMobilePDCData.PDCBooking();
            using (PDCService ms = new PDCService())
            {
                List<BXPPSMobilePDCData.PDCMaterial> mat = ms.Instance.GetMaterialsForOperation(BLRequestCtx, operation.Code, workCenterCode,
                    CurrentPDCBookingPostingCode, completedQuantity, rejectedQuantity);
                List<BXPPSMobilePDCData.PDCProduct> prod = ms.Instance.GetProductsForOperation(BLRequestCtx, operation.Code, workCenterCode,
                    CurrentPDCBookingPostingCode, completedQuantity, rejectedQuantity);
                // Materials start at their planned quantity when prefilling is on or the materials
                // screen is skipped. Warehouse-managed operations get the value rounded to the
                // quantity digits.
                if (Configuration.PDCPreFillPlannedMaterialQuantities || Configuration.PDCSkipMaterialQuantitiesScreen)
                {
                    foreach (BXPPSMobilePDCData.PDCMaterial material in mat)
                    {
                        material.Quantity = operation.IsPMXManagedWarehouse ? RoundDecimalQuantity(material.PlannedQuantity) : material.PlannedQuantity;
                    }
                }
                foreach (BXPPSMobilePDCData.PDCProduct product in prod)
                {
                    // Quantities are set when the product is a main or unfinished product, when
                    // by-product prefilling is enabled, or when the by-product screen is skipped.
                    // Example: a plain by-product with prefilling off and the screen shown keeps
                    // the values from the server.
                    if (!(product.IsMainProduct == false && product.IsUnfinishedProduct == false && Configuration.PDCPreFillPlannedByProductQuantities == false)
                        || Configuration.PDCSkipByProductQuantitiesScreen)
                    {
                        product.CompletedQuantity = completedQuantity;
                        product.RejectedQuantity = rejectedQuantity;
                    }
                }
                pdcBooking.Code = pdcBooking.Name = null;
                pdcBooking.IsNew = true;
                pdcBooking.ApprovalAccepted = false;
                pdcBooking.ApprovalRejected = false;
                pdcBooking.CompletedQuantity = completedQuantity;
                pdcBooking.RejectedQuantity = rejectedQuantity;
                pdcBooking.MachineDuration = decimal.Zero;
                pdcBooking.PersonDuration = decimal.Zero;
                pdcBooking.Processed = false;
                // A report-completion booking is booked for ReportCompletionEmployee; otherwise
                // Employee must be logged in.
                if (CurrentBookingIsReportCompletion)
                    pdcBooking.EmployeeID = ReportCompletionEmployee;
                else
                    pdcBooking.EmployeeID = Employee.EmpNumber;

                // Example: a posting time of 14:37:05 gives Date at midnight of that day and Time
                // as a TimeSpan of 14:37:05.
                pdcBooking.Date = RunningJobsPostingDateTime.Date;
                pdcBooking.Time = RunningJobsPostingDateTime - RunningJobsPostingDateTime.Date; // last pdc booking date set back to running jobs screen
                pdcBooking.Materials = mat;
                pdcBooking.ByProducts = prod; // by-products
                pdcBooking.MainProduct = null; // main product
                // If several products qualify, the last one in the list wins.
                foreach (BXPPSMobilePDCData.PDCProduct product in prod)
                {
                    if (product.IsMainProduct == true || product.IsUnfinishedProduct == true)
                    {
                        pdcBooking.MainProduct = product;
                    }
                }
                // ByProducts is the same list as prod, so this removal leaves only the by-products
                // in the booking's list.
                if (pdcBooking.MainProduct != null)
                    pdcBooking.ByProducts.Remove(pdcBooking.MainProduct);

                pdcBooking.OperationCode = operation.OperationCode;
                pdcBooking.OperationName = operation.OperationName;

                pdcBooking.PDCBookingCode = CurrentPDCBookingPostingCode;
                pdcBooking.ProductCode = operation.MainProductCode;
                pdcBooking.ProductName = operation.MainProductName;
                pdcBooking.ProductionOrderDocEntry = operation.ProductionOrderDocEntry;
                pdcBooking.ProductionOrderDocNum = operation.ProductionOrderDocNum;
                pdcBooking.ProductionOrderOperationID = operation.Code;
                pdcBooking.ScannedOperationID = operation.ScannedOperationID;
                pdcBooking.WorkCenterCode = workCenterCode; // when report completion, can't use operation.workcentercode (operation might have multiple workcenter)
                pdcBooking.Comment = comment;
                // Carries the picker's bin location into the booking. FinishPDCBooking clears
                // SelectedBinLocation for partial and stop bookings.
                if (SelectedBinLocation != null)
                {
                    pdcBooking.BinLocation = SelectedBinLocation.InternalNumber;
                    pdcBooking.BinLocationName = SelectedBinLocation.BinLocationCode;
                }
                pdcBooking.IsJobCompleted = isJobCompleted;
                pdcBooking.IsPmxManagedWarehouse = operation.IsPMXManagedWarehouse;
            }
            return pdcBooking;
        }

        internal void FinishPDCBooking()
        {
            // The server time is read once here, and every value below comes from this one
            // reading.
            DateTime UTCServerDate = ServerTime;
            switch (CurrentPDCBookingBookingMode)
            {
                case BookingMode.Partial:
                case BookingMode.Stop:
                    // Seconds are dropped from both ends. Example: last booking at 08:15:42 and
                    // server time 09:30:10 give start 08:15:00 and stop 09:30:00, so 4500 seconds
                    // for both machine and person duration.
                    DateTime stopTime = new DateTime(UTCServerDate.Year, UTCServerDate.Month, UTCServerDate.Day, UTCServerDate.Hour, UTCServerDate.Minute, 0);
                    // Report completion requires ReportCompletionBooking to be set. Otherwise
                    // RunningJobsSelectedOperations must hold at least one operation.
                    DateTime lastBookingTime = CurrentBookingIsReportCompletion ? ReportCompletionBooking.Date + ReportCompletionBooking.Time : RunningJobsSelectedOperations[0].LastPDCBookingDate + RunningJobsSelectedOperations[0].LastPDCBookingTime; // from Running jobs screen the last pdc date selection
                    DateTime startTime = new DateTime(lastBookingTime.Year, lastBookingTime.Month, lastBookingTime.Day, lastBookingTime.Hour, lastBookingTime.Minute, 0); // don't use secs, detaulf should be 0
                    var totalSeconds = (stopTime - startTime).TotalSeconds;
                    CurrentPDCBooking.MachineDuration = Convert.ToDecimal(totalSeconds);
                    CurrentPDCBooking.PersonDuration = Convert.ToDecimal(totalSeconds);
                    // Date and Time come from the one server time read above, so they agree even
                    // across midnight. Date is taken as the UTC calendar day.
                    CurrentPDCBooking.Date = UTCServerDate.Date;
                    CurrentPDCBooking.Time = UTCServerDate - UTCServerDate.Date;
                    // Clearing these selections keeps the next booking from taking over this
                    // booking's bin location or container.
                    SelectedBinLocation = null;
                    SelectedSSCC = null;
                    break;
            }
        }

        /// <summary>
        /// Posts everything in CreatedPDCBookings in one service call, and stores the returned code
        /// on CurrentPDCBooking. Except in simple job mode, the bookings (minus auto-started ones)
        /// are first sent as comma-joined parallel lists to get person-duration factors, and each
        /// returned value replaces that booking's PersonDuration.
        /// </summary>
        internal void ProcessCreatedBookings()
        {
            using (PDCService ms = new PDCService())
            {
                // for each pdc booking get the person duration by calling a special function
                // set it in the booking

                string productionorderdocentries = "";
                string workcentercodes = "";
                string completedquantities = "";
                string rejectedquantities = "";

                Dictionary<string, BXPPSMobilePDCData.PDCBooking> bookings = new Dictionary<string, BXPPSMobilePDCData.PDCBooking>();

                String separator = "";

                if (!IsSimpleJobMode)
                {
                    foreach (BXPPSMobilePDCData.PDCBooking b in CreatedPDCBookings)
                    {
                        // Auto-started bookings get no duration factor from the query, but they
                        // are still posted in the single call at the end.
                        if (AutoStartJobBookings != null && AutoStartJobBookings.Contains(b))
                        {
                            continue;
                        }
                        else
                        {
                            // Dictionary.Add throws when two bookings share a
                            // ProductionOrderOperationID, so each booking in the list must belong
                            // to a different operation.
                            bookings.Add(b.ProductionOrderOperationID, b);
                            productionorderdocentries += separator + b.ProductionOrderOperationID;
                            workcentercodes += separator + b.WorkCenterCode;
                            // XmlConvert writes the decimal with a culture-invariant point, so
                            // 12.5 is always sent as "12.5" and cannot clash with the comma
                            // separator. Example for two bookings: "101,102", "WC1,WC2", "12.5,3".
                            completedquantities += separator + XmlConvert.ToString(b.CompletedQuantity);
                            rejectedquantities += separator + XmlConvert.ToString(b.RejectedQuantity);
                            separator = ",";
                        }
                    }
                    // call the service function to get the durations
                    List<KeyValuePair<string, decimal>> ds = ms.Instance.QueryPersonalDurationFactors(
                        BLRequestCtx,
                        1,
                        CurrentBookingIsReportCompletion ? ReportCompletionEmployee : Employee.EmpNumber,
                        productionorderdocentries,
                        workcentercodes,
                        completedquantities,
                        rejectedquantities,
                        UIConnector.GetTerminalID());

                    // put them in the bookings list again
                    if (ds != null)
                    {
                        foreach (KeyValuePair<string, decimal> s in ds)
                        {
                            // Only bookings named in the result get a new PersonDuration; the
                            // others keep their current value.
                            bookings[s.Key].PersonDuration = s.Value;
                        }
                    }
                }

                // create booking
                CurrentPDCBooking.Code = ms.Instance.CreatePDCBookings(BLRequestCtx, CreatedPDCBookings).Value.Replace(",", "##"); // because of the comma issue in the value parameter
            }
        }

        internal AppLogicBaseInterfaces.ScreenState GetScreenStateForCurrentPDCbooking()
        {
            // Checks run in a fixed order, so a booking flagged both approved and rejected reports
            // Rejected, and a processed booking reports Processed whatever its approval flags. No
            // current booking means Pending.
            if (CurrentPDCBooking == null)
                return AppLogicBaseInterfaces.ScreenState.Pending; // default
            else if (CurrentPDCBooking.Processed)
                return AppLogicBaseInterfaces.ScreenState.Processed;
            else if (CurrentPDCBooking.ApprovalRejected)
                return AppLogicBaseInterfaces.ScreenState.Rejected;
            else if (CurrentPDCBooking.ApprovalAccepted)
                return AppLogicBaseInterfaces.ScreenState.Approved;
            else return AppLogicBaseInterfaces.ScreenState.Pending;
        }

        internal DateTime ServerTime
        {
            get
            {
                // Every read makes a service call, so repeated reads give different values and the
                // local clock value is always overwritten.
                DateTime t = DateTime.Now;
                using (PDCService ms = new PDCService())
                {
                    t = ms.Instance.GetServerTime(BLRequestCtx).Value;
                }
                // ToUniversalTime treats a Local or Unspecified value as local time and converts
                // it, while a Utc value comes back unchanged.
                return t.ToUniversalTime();
            }
        }

        public BxServiceCommon.Data.UserPrintingResults UserPrinting(BxServiceCommon.Data.UserPrintingRequest printData)
        {
            // Passes the print request through with the current request context and returns the
            // service's result unchanged.
            BxServiceCommon.Data.UserPrintingResults results = null;

            using (PDCService ms = new PDCService())
            {
                results = ms.Instance.UserPrinting(BLRequestCtx, printData);
            }

            return results;
        }

        internal void GetExtendedTerminalConfigurationFromServer()
        {
            // Reloads the terminal configuration for the logged-in employee, so Employee must be
            // set. The result replaces the one loaded with employee 0 during Connect.
            using (PDCService ms = new PDCService())
            {
                ExtendedTerminalConfiguration = ms.Instance.GetExtendedTerminalConfiguration(BLRequestCtx, Employee.EmpNumber, UIConnector.GetTerminalID());
            }
        }
        /// <summary>
        /// Fetches a warehouse's bin locations once per session and returns the cached list itself
        /// afterwards, including an empty list. warehouseCode must not be null, because dictionary
        /// keys cannot be null.
        /// </summary>
        internal List<BXPPSMobilePDCData.BinLocation> GetBinLocationsByWarehouse(string warehouseCode)
        {
            // GetAllBinLocations may replace this dictionary later, but any entry already there is
            // kept until that happens.
            if (myBinLocationCache == null)
                myBinLocationCache = new Dictionary<string, List<BXPPSMobilePDCData.BinLocation>>();

            List<BXPPSMobilePDCData.BinLocation> binLocations = null;
            if (!myBinLocationCache.ContainsKey(warehouseCode))
            {
                using (PDCService ms = new PDCService())
                {
                    binLocations = ms.Instance.GetBinLocationsByWareHouseCode(BLRequestCtx, warehouseCode);
                    myBinLocationCache.Add(warehouseCode, binLocations);
                    return binLocations;
                }
            }
            else return myBinLocationCache[warehouseCode];
        }

        /// <summary>
        /// Never returns null. An unknown code yields a new empty BinLocation, so callers such as
        /// CheckBinLocationsHaveSameWarehouse can read WarehouseCode without a null check.
        /// </summary>
        internal BXPPSMobilePDCData.BinLocation GetBinLocationByCode(string binLocationCode)
        {
            BXPPSMobilePDCData.BinLocation binLocation = GetAllBinLocations().FirstOrDefault(w => w.BinLocationCode == binLocationCode);
            return binLocation != null ? binLocation : new BXPPSMobilePDCData.BinLocation(); 
        }

        /// <summary>
        /// The first call fetches every bin location with a null warehouse code and rebuilds the
        /// cache grouped by warehouse, dropping entries fetched earlier one warehouse at a time.
        /// That call returns the service's list; later calls return a new combined list each time,
        /// so adding to the result does not change the cache.
        /// </summary>
        internal List<BXPPSMobilePDCData.BinLocation> GetAllBinLocations()
        {
            if (myBinLocationCacheFull)
                return myBinLocationCache.Values.SelectMany(x => x).ToList();
            else
            {
                using (PDCService ms = new PDCService())
                {
                    List<BXPPSMobilePDCData.BinLocation> binLocations = ms.Instance.GetBinLocationsByWareHouseCode(BLRequestCtx, null);
                    myBinLocationCache = new Dictionary<string, List<BXPPSMobilePDCData.BinLocation>>();
                    foreach (BXPPSMobilePDCData.BinLocation binLocation in binLocations)
                    {
                        if (!myBinLocationCache.ContainsKey(binLocation.WarehouseCode))
                            myBinLocationCache.Add(binLocation.WarehouseCode, new List<BXPPSMobilePDCData.BinLocation>());
                        myBinLocationCache[binLocation.WarehouseCode].Add(binLocation);
                    }
                    myBinLocationCacheFull = true;
                    return binLocations;
                }
            }
        }

        internal List<BXPPSMobilePDCData.SerialShippingContainer> GetAllSSCC()
        {
            // The cached list itself is returned, so callers that add to it change the cache, as
            // GenerateSSCC and GetSSCCByCode do. If the service returned null, the next call asks
            // the server again.
            if (mySSCCCache != null)
                return mySSCCCache;
            else
            {
                using (PDCService ms = new PDCService())
                {
                    mySSCCCache = ms.Instance.GetSSCCByStorageLocationCode(BLRequestCtx, null);
                    return mySSCCCache;
                }
            }
        }

        internal List<BXPPSMobilePDCData.SerialShippingContainer> GetSSCCByStorageLocationCode(string storageLocationCode)
        {
            // Not cached: each call asks the server for the containers of that storage location.
            using (PDCService ms = new PDCService())
            {
                return ms.Instance.GetSSCCByStorageLocationCode(BLRequestCtx, storageLocationCode);
            }
        }

        // it creates in database
        internal BXPPSMobilePDCData.SerialShippingContainer GenerateSSCC()
        {
            // The container is created on the server and then appended to the cache, so
            // GetSSCCByCode finds it without another call. GetAllSSCC loads the cache first if it
            // is still empty.
            using (PDCService ms = new PDCService())
            {
                BXPPSMobilePDCData.SerialShippingContainer newSSCC = ms.Instance.GenerateSSCC(BLRequestCtx);
                GetAllSSCC().Add(newSSCC);
                return newSSCC;
            }
        }

        // fetch ssc from database and then add to cache, if not found it returns null
        internal BXPPSMobilePDCData.SerialShippingContainer GetSSCCByCode(string sscc)
        {
            // A null or empty code returns null without touching the cache or the server.
            if (string.IsNullOrEmpty(sscc)) return null;

            BXPPSMobilePDCData.SerialShippingContainer ssc = GetAllSSCC().FirstOrDefault(w => w.SSCC == sscc);
            if (ssc == null)
            {
                using (PDCService ms = new PDCService())
                {
                    // chances are that this one hasn't been added
                    ssc = ms.Instance.ValidateExistingSSCC(BLRequestCtx, sscc);
                    // Only a container with a positive LUID is cached. Any other object from the
                    // service is returned without caching, so the next lookup asks the server
                    // again.
                    if (ssc != null && ssc.LUID > 0)
                        GetAllSSCC().Add(ssc);
                }
            }
            return ssc;
        }

        /// <summary>
        /// Returns false and shows a warning at the first bin whose warehouse differs from the
        /// previous one. Example: bins A and B in WH1 followed by C in WH2 warn about C. An empty
        /// list returns true.
        /// </summary>
        internal bool CheckBinLocationsHaveSameWarehouse(List<BXPPSMobilePDCData.PDCBinLocation> binLocations)
        {
            string warehouseCode = null;

            foreach (BXPPSMobilePDCData.PDCBinLocation pdcBinLocation in binLocations)
            {
                string currentWarehouseCode = GetBinLocationByCode(pdcBinLocation.BinLocationName).WarehouseCode;
                if (warehouseCode != null && warehouseCode != currentWarehouseCode)
                {
                    UIConnector.ShowWarningMessage(UIConnector.TranslateText("BinLocationsMustHaveSameWarehouse", pdcBinLocation.BinLocationName));
                    return false;
                }
                warehouseCode = currentWarehouseCode;
            }
            return true;
        }

        internal bool ValidateWarehouseBinLocation(string binLocationCode, string warehouseCode)
        {
            // Goes through the per-warehouse cache, so only the first check for a warehouse
            // reaches the server.
            List<BXPPSMobilePDCData.BinLocation> binLocations = GetBinLocationsByWarehouse(warehouseCode);
            return binLocations.Count(x => x.BinLocationCode == binLocationCode) > 0;
        }


    /// <summary>
    /// Reports whether the serial/batch entries no longer match the product's quantities. Serial
    /// products need one entry per unit: completed 3 and rejected 1 with 4 entries gives false.
    /// Batch products compare the sum of entry quantities: 2.5 + 1.5 against completed 4 and
    /// rejected 0 gives false. Other products never need adjusting.
    /// </summary>
    internal bool CheckProductsNeedSerialBatchAdjusting(BXPPSMobilePDCData.PDCProduct product)
        {
            if (product.IsSerial)
            {
                return !((int)product.CompletedQuantity + (int)product.RejectedQuantity == product.SerialBatchNumbers.Count);
            }
            else if (product.IsBatch)
            {
                decimal sum = 0;
                foreach (BXPPSMobilePDCData.PDCSerialBatch pdcSerialBatch in product.SerialBatchNumbers)
                {
                    sum += pdcSerialBatch.Quantity;
                }
                return sum != (product.CompletedQuantity + product.RejectedQuantity);
            }
            else return false;
        }
        #endregion

        public void Quit()
        {
            using (PDCService ms = new PDCService())
            {
                // Tells the service layer that this client is quitting, using the current request
                // context.
                ms.Instance.Quit(BLRequestCtx);
            }
        }

        internal decimal RoundDecimalQuantity(decimal qty)
        {
            // Math.Round uses round-half-to-even by default. With 2 digits, 1.235 becomes 1.24 and
            // 1.245 also becomes 1.24.
            return Math.Round(qty, QuantityFormatInfo.NumberDecimalDigits);
        }

        private System.Globalization.NumberFormatInfo CreateNumberFormatInfo(int decimalDigits)
        {
            // Create NumberFormatInfo and add items to it.
            System.Globalization.NumberFormatInfo myNumberFormatInfo = new System.Globalization.NumberFormatInfo();
            // Reads separators from AdminInfo, so it can run only after AdminInfo has been loaded.
            myNumberFormatInfo.NumberDecimalDigits = decimalDigits;
            myNumberFormatInfo.NumberDecimalSeparator = AdminInfo.DecimalSeparator;
            myNumberFormatInfo.NumberGroupSeparator = AdminInfo.ThousandSeparator;
            // Groups of three digits in every position, so 1234567.5 is grouped as 1,234,567
            // before the decimal part (with the server's separators).
            myNumberFormatInfo.NumberGroupSizes = new int[] { 3, 3, 3, 3, 3, 3, 3, 3, 3 };
            return myNumberFormatInfo;
        }

        /// <summary>
        /// Builds a new attribute with the same descriptive fields. The serial/batch number comes
        /// from SelectedPDCSerialBatch when one is selected, so a copy can be attached to the
        /// currently picked number.
        /// </summary>
        internal BXPPSMobilePDCData.BatchAttribute CopyBatchAttributes(BXPPSMobilePDCData.BatchAttribute ba)
        {
            BXPPSMobilePDCData.BatchAttribute newBA = new BXPPSMobilePDCData.BatchAttribute();
            newBA.SAPAttributeFieldName = ba.SAPAttributeFieldName;
            newBA.Code = ba.Code;
            newBA.UI_DisplayedAttributeValue = ba.UI_DisplayedAttributeValue;
            newBA.IsBatchUDF = ba.IsBatchUDF;
            newBA.IsRequired = ba.IsRequired;
            newBA.IsSAPAttribute = ba.IsSAPAttribute;
            newBA.HasValue = ba.HasValue;
            newBA.IsWMSAttribute = ba.IsWMSAttribute;
            newBA.ItemCode = ba.ItemCode;
            newBA.Name = ba.Name;
            newBA.PDCBookingCode = ba.PDCBookingCode;
            
            if (SelectedPDCSerialBatch != null)
                newBA.SerialBatchNumber = SelectedPDCSerialBatch.SerialBatchNumber;
            else
                newBA.SerialBatchNumber = ba.SerialBatchNumber;

            newBA.WMSAttributeCode = ba.WMSAttributeCode;
            newBA.WMSAttributeConvertor = ba.WMSAttributeConvertor;
            newBA.AttributeName = ba.AttributeName;

            // Only the value field matching the attribute's converter is copied. None and any
            // other converter copy no value at all.
            switch (ba.WMSAttributeConvertor)
            {
                case BXPPSMobilePDCData.BatchAttributeTypeWMSConvertor.Date:
                    newBA.DateTimeValue = ba.DateTimeValue;
                    break;
                case BXPPSMobilePDCData.BatchAttributeTypeWMSConvertor.Decimal:
                    newBA.DoubleValue = ba.DoubleValue;
                    break;
                case BXPPSMobilePDCData.BatchAttributeTypeWMSConvertor.Integer:
                    newBA.IntValue = ba.IntValue;
                    break;
                case BXPPSMobilePDCData.BatchAttributeTypeWMSConvertor.List:
                    newBA.StringValue = ba.StringValue;
                    newBA.ValidValues = ba.ValidValues;
                    break;
                case BXPPSMobilePDCData.BatchAttributeTypeWMSConvertor.String:
                    newBA.StringValue = ba.StringValue;
                    break;
                case BXPPSMobilePDCData.BatchAttributeTypeWMSConvertor.None:
                default:
                    break;
            }

            return newBA;
        }

        internal bool ValidatePDCBatchAttributesForCurrentProduct()
        {
            // Checks run only when the warehouse is managed, batch attributes are enabled and they
            // are updateable; otherwise the result is true.
            if (!(IsPMXManagedWarehouse && Configuration.EnablePDCBatchAttributes) || !Configuration.UpdateablePDCBatchAttributes) return true;

            // SerialBatchPickerCurrentProduct must be set. Entries without attributes get an empty
            // list and pass. The first required attribute with an empty displayed value shows an
            // error naming the batch and the attribute, and returns false.
            foreach (var sbItem in SerialBatchPickerCurrentProduct.SerialBatchNumbers)
            {
                if (sbItem.BatchAttributes == null)
                {
                    sbItem.BatchAttributes = new List<BXPPSMobilePDCData.BatchAttribute>();
                }
                else
                {
                    foreach (var ba in sbItem.BatchAttributes)
                    {
                        if (ba.IsRequired && string.IsNullOrEmpty(ba.UI_DisplayedAttributeValue))
                        {
                            UIConnector.ShowErrorMessage(UIConnector.TranslateText("BatchNumberHasRequiredBatchAttributeButNotSet", sbItem.SerialBatchNumber, ba.AttributeName));
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        internal void GetBatchAttributesForSerialBatchItem()
        {
            // Runs under the same three conditions as the validation above; otherwise nothing is
            // loaded.
            if (!(IsPMXManagedWarehouse && Configuration.EnablePDCBatchAttributes) || !Configuration.UpdateablePDCBatchAttributes) return;

            if (SelectedPDCSerialBatch.BatchAttributes == null)
                SelectedPDCSerialBatch.BatchAttributes = new List<BXPPSMobilePDCData.BatchAttribute>();

            // Attributes are loaded from the server only while the list is empty, so values
            // already edited for this batch are kept when the picker is opened again. The load
            // uses the product code of SerialBatchPickerCurrentProduct, so the product must be
            // selected.
            if (SelectedPDCSerialBatch.BatchAttributes.Count == 0)
            {
                using (PDCService ms = new PDCService())
                {
                    SelectedPDCSerialBatch.BatchAttributes = ms.Instance.QueryBatchAttributesForItemAndBatch(BLRequestCtx, SerialBatchPickerCurrentProduct.ProductCode, SelectedPDCSerialBatch.SerialBatchNumber);
                }
            }

        }
    }
}
