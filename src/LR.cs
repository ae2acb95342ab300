/*
 * Holds a flat set of string constants, each with a value identical to its field name, so code can
 * refer to a text key through a compile-checked field instead of a literal. The batch attribute
 * picker passes the literal "BatchAttributeValueNotSet" to ShowErrorMessage, and that is the same
 * string as LR.BatchAttributeValueNotSet, so either form yields the same key. Fields are listed
 * alphabetically, with blank lines between initial letters.
 */
using System;
using AppLogicBaseInterfaces;

namespace PeltaLio
{
	/// <summary>
	/// Every member is a const field and there is no instance state, so callers read LR.Name and
	/// never need an instance. C# copies const values into each assembly that uses them at compile
	/// time, so a changed value only reaches other assemblies once they are rebuilt.
	/// </summary>
	public class LR
	{
		/// <summary>
		/// Renaming a field while keeping its value leaves the key string unchanged. Changing a
		/// value changes the key for every caller, including any that write the literal. For
		/// example, if Activity became "Activities", it would no longer equal a literal "Activity"
		/// used elsewhere.
		/// </summary>
		public const string	Activity = "Activity";
		public const string	ActivityTreePicker = "ActivityTreePicker";
		public const string Add = "Add";
		public const string	Admin = "Admin";
		public const string Appearance = "Appearance";
		public const string Apply = "Apply";
		public const string	Approve = "Approve";
		public const string Approved = "Approved";
		public const string AreYouSureToDeleteThisBooking = "AreYouSureToDeleteThisBooking";
		public const string Back = "Back";
		/// <summary>
		/// This is the same string that OnSetPressed passes as a literal when a required attribute
		/// has no value; the two must stay equal for that message to use this key.
		/// </summary>
		public const string BatchAttributeValueNotSet = "BatchAttributeValueNotSet";
		public const string	BatchNumber = "BatchNumber";
		/// <summary>
		/// This is a separate key from BatchAttributeValueNotSet even though the wording overlaps;
		/// the batch attribute picker passes only the latter.
		/// </summary>
		public const string BatchNumberHasRequiredBatchAttributeButNotSet = "BatchNumberHasRequiredBatchAttributeButNotSet";
		public const string BatchQuantity = "BatchQuantity";
		public const string BinLocation = "BinLocation";
		public const string BinLocationDoesNotExist = "BinLocationDoesNotExist";
		public const string BinLocationsMustHaveSameWarehouse = "BinLocationsMustHaveSameWarehouse";
		public const string	BookedQuantityExceedsAvailableQuantity = "BookedQuantityExceedsAvailableQuantity";
		public const string	BookHours = "BookHours";
		public const string BookingFinishedSuccessfully = "BookingFinishedSuccessfully";
		public const string BookingOnOperationIsNotAllowed = "BookingOnOperationIsNotAllowed";
		public const string	BookingOnOutsourcedOperationIsNotAllowed = "BookingOnOutsourcedOperationIsNotAllowed";
		public const string	BookMaterials = "BookMaterials";
		public const string	ByProducts = "ByProducts";


		/// <summary>
		/// C# string equality is ordinal and case-sensitive, so "Cancel" and "cancel" are different
		/// strings. Each value here keeps the exact casing of its name.
		/// </summary>
		public const string Cancel = "Cancel";
		public const string	CannotBookSameActionAsLastAction = "CannotBookSameActionAsLastAction";
		public const string CheckedQuantity = "CheckedQuantity";
		public const string	CheckResults = "CheckResults";
		public const string Choose = "Choose";
		public const string Clear = "Clear";
		public const string	ClientVersionInfo = "ClientVersionInfo";
		public const string Close = "Close";
		public const string Closed = "Closed";
		public const string Comment = "Comment";
		public const string Company = "Company";
		public const string	Complete = "Complete";
		public const string Completed = "Completed";
		public const string CompletedQuantityInfo = "CompletedQuantityInfo";
		public const string	CompletedWarehouse = "CompletedWarehouse";
		public const string	CompleteJob = "CompleteJob";
		/// <summary>
		/// Pairs such as CompleteJob with CompleteJobConfirmation and CompleteSetup with
		/// CompleteSetupConfirmation are unrelated strings. The suffix is part of the value, and
		/// nothing here derives one key from the other. StartJob, PartialJob and PartialSetup
		/// further down follow the same pattern.
		/// </summary>
		public const string CompleteJobConfirmation = "CompleteJobConfirmation";
		public const string	CompleteSetup = "CompleteSetup";
		public const string	CompleteSetupConfirmation = "CompleteSetupConfirmation";
		public const string	CompleteTravel = "CompleteTravel";
		public const string	Configuration = "Configuration";
		public const string	ConfigurationFormCaption = "ConfigurationFormCaption";
		public const string	ConfirmationByProducts = "ConfirmationByProducts";
		public const string	ConfirmationMaterials = "ConfirmationMaterials";
		public const string	ConfirmationSerialBatch = "ConfirmationSerialBatch";
		public const string ConfirmationSummary = "ConfirmationSummary";
		public const string ConnectionInfo = "ConnectionInfo";
		public const string	CustomizationAssist = "CustomizationAssist";


		public const string Database = "Database";
		public const string	Date = "Date";
		/// <summary>
		/// Inside LR, the simple name DateTime resolves to this string field, not to
		/// System.DateTime. Any code added to this class that needs the type must qualify it as
		/// System.DateTime.
		/// </summary>
		public const string	DateTime = "DateTime";
		public const string DefaultUser = "DefaultUser";
		public const string DefaultWorkCenter = "DefaultWorkCenter";
		public const string Delete = "Delete";
		public const string	Delivery = "Delivery";
		public const string DeliveryDetails = "DeliveryDetails";
		/// <summary>
		/// Font keys come in name and description pairs for three sizes: Desktop, Normal and Small.
		/// Each pair is two independent strings, and both members keep the same prefix.
		/// </summary>
		public const string DesktopFontDescription = "DesktopFontDescription";
		public const string DesktopFontName = "DesktopFontName";
		public const string DesktopMode = "DesktopMode";
		public const string	Details = "Details";
		public const string Discover = "Discover";
		public const string Done = "Done";
		public const string	DoneAndStay = "DoneAndStay";
		public const string DoubleLoginBooked = "DoubleLoginBooked";
		public const string	DoubleLogoutBooked = "DoubleLogoutBooked";
		public const string	DoYouReallyWantToQuit = "DoYouReallyWantToQuit";
		public const string DueDateInfo = "DueDateInfo";
		public const string	Duration = "Duration";


		public const string	Employee = "Employee";
		public const string	EntryAlreadyClosed = "EntryAlreadyClosed";
		public const string	EntryIsClosed = "EntryIsClosed";
		public const string EntrySuccessfullyCreated = "EntrySuccessfullyCreated";
		public const string EntryType = "EntryType";
		public const string	Error = "Error";
		/// <summary>
		/// The value copies the name letter for letter, so a literal written elsewhere must match
		/// this exact spelling to be the same key.
		/// </summary>
		public const string ExceptionOccured = "ExceptionOccured";
		public const string	Expense = "Expense";


		public const string Find = "Find";
		public const string	FindWhat = "FindWhat";
		public const string Finished = "Finished";
		public const string	FontSize = "FontSize";
		public const string	From = "From";


		public const string	General = "General";
		public const string Good = "Good";


		public const string	HasAllocations = "HasAllocations";
		public const string	History = "History";
		public const string Hours = "Hours";


		public const string Idle = "Idle";
		public const string	Information = "Information";
		public const string	InHouse = "InHouse";
		public const string	InHouseOperationSelection = "InHouseOperationSelection";
		public const string Inspector = "Inspector";
		public const string	InspectorIdentification = "InspectorIdentification";
		public const string	InvalidEmployeeCardCode = "InvalidEmployeeCardCode";
		public const string InvalidItemCode = "InvalidItemCode";
		public const string	InvalidProductCode = "InvalidProductCode";
		public const string	Item = "Item";
		public const string Items = "Items";


		public const string	JobConfirmation = "JobConfirmation";
		public const string	JobMinutesMustBeNonNegative = "JobMinutesMustBeNonNegative";
		public const string	JobTime = "JobTime";


		public const string Language = "Language";
		public const string	LanguageCompanyDefault = "LanguageCompanyDefault";
		/// <summary>
		/// The Language keys are LanguageCompanyDefault plus five specific languages. Each one is
		/// its own constant, and the shared prefix is only part of the string, not a grouping the
		/// code relies on.
		/// </summary>
		public const string LanguageCzech = "LanguageCzech";
		public const string LanguageEnglish = "LanguageEnglish";
		public const string LanguageFrench = "LanguageFrench";
		public const string LanguageGerman = "LanguageGerman";
		public const string LanguageHungarian = "LanguageHungarian";
		public const string LastUpdatedOn = "LastUpdatedOn";
		public const string	ListOfHours = "ListOfHours";
		public const string	ListOfWorkCenters = "ListOfWorkCenters";
		public const string Log = "Log";
		public const string Login = "Login";
		public const string LoginFirstWithPersonalTimeManagement = "LoginFirstWithPersonalTimeManagement";
		public const string	Logout = "Logout";
		public const string LongName = "LongName";


		public const string Machine = "Machine";
		public const string	MainMenu = "MainMenu";
		public const string	Mandatory = "Mandatory";
		public const string	MaterialBatchNumberPicker = "MaterialBatchNumberPicker";
		public const string MaterialBookingHasBeenDeletedSuccessfully = "MaterialBookingHasBeenDeletedSuccessfully";
		public const string MaterialBookingsHasBeenCreatedSuccessfully = "MaterialBookingsHasBeenCreatedSuccessfully";
		public const string	MaterialRequest = "MaterialRequest";
		public const string MaterialRequests = "MaterialRequests";
		public const string	Materials = "Materials";
		public const string	MaterialSerialNumberPicker = "MaterialSerialNumberPicker";
		public const string	Member = "Member";
		public const string MinuteAbbreviation = "MinuteAbbreviation";
		public const string	Minutes = "Minutes";
		public const string	Modify = "Modify";
        public const string ModifyView = "ModifyView";
        public const string	MyAllocations = "MyAllocations";
		public const string	MyDepartment = "MyDepartment";
		public const string	MyJobs = "MyJobs";


		public const string Name = "Name";
		/// <summary>
		/// NameFormat and NameFormatUniversal are two separate keys; the longer one is not built by
		/// appending to the shorter.
		/// </summary>
		public const string NameFormat = "NameFormat";
		public const string	NameFormatUniversal = "NameFormatUniversal";
		public const string	New = "New";
		public const string No = "No";
		public const string	NoActivityFoundForKey = "NoActivityFoundForKey";
		public const string NoBatchNumberFoundForNumber = "NoBatchNumberFoundForNumber";
		public const string NoBatchNumberFoundForNumberInSpecifiedWarehouse = "NoBatchNumberFoundForNumberInSpecifiedWarehouse";
		public const string	NoConnection = "NoConnection";
		public const string NoData = "NoData";
		/// <summary>
		/// Some keys are whole PascalCase sentences, like this one. Length makes no difference to a
		/// const string, and the value is still an exact copy of the name.
		/// </summary>
		public const string	NoDeliveryFoundForNumberOrDeliveryDoesNotBelongToSelectedOperationOrSupplier = "NoDeliveryFoundForNumberOrDeliveryDoesNotBelongToSelectedOperationOrSupplier";
		public const string	NoEmployeeFoundForID = "NoEmployeeFoundForID";
		public const string	NoEmployeeFoundForIDOrThisEmployeeHaveNotBookedOnThisOperationYet = "NoEmployeeFoundForIDOrThisEmployeeHaveNotBookedOnThisOperationYet";
		public const string	NonSerialBatchQuantityError = "NonSerialBatchQuantityError";
		public const string	NonStock = "NonStock";
		public const string	NoOperationFound = "NoOperationFound";
		public const string NoProjectFoundForNumber = "NoProjectFoundForNumber";
		public const string NoReasonFoundForCode = "NoReasonFoundForCode";
		public const string NormalFontDescription = "NormalFontDescription";
		public const string NormalFontName = "NormalFontName";
		public const string NoSerialNumberFoundForNumber = "NoSerialNumberFoundForNumber";
		public const string NoSupplierFoundForCodeOrSupplierIsNotAssignedToSelectedOperation = "NoSupplierFoundForCodeOrSupplierIsNotAssignedToSelectedOperation";
		/// <summary>
		/// The four NotA…Employee keys differ only in the letters between "NotA" and "Employee";
		/// those letters are kept exactly as written.
		/// </summary>
		public const string	NotAPDCEmployee = "NotAPDCEmployee";
		public const string	NotAPTMEmployee = "NotAPTMEmployee";
		public const string	NotAQCEmployee = "NotAQCEmployee";
		public const string	NotAWMEmployee = "NotAWMEmployee";
		/// <summary>
		/// This key uses a lowercase "for", unlike NoWorkCenterFoundForCode just below. Because
		/// values copy names, "NoWarehouseFoundForCode" would be a different string.
		/// </summary>
		public const string NoWarehouseFoundforCode = "NoWarehouseFoundforCode";
		public const string NoWorkCenterFoundForCode = "NoWorkCenterFoundForCode";
		public const string NoWorkCenterFoundForCodeOrWorkCenterCannotBeUsedForSelectedOperation = "NoWorkCenterFoundForCodeOrWorkCenterCannotBeUsedForSelectedOperation";
		public const string NoWorkTypeFoundForKey = "NoWorkTypeFoundForKey";


		public const string Of = "Of";
		public const string	OK = "OK";
		public const string	Online = "Online";
		public const string Open = "Open";
		public const string	OpenQuantity = "OpenQuantity";
		public const string	Operation = "Operation";
		public const string	OperationNotFoundOrYouCannotStartAnotherOperation = "OperationNotFoundOrYouCannotStartAnotherOperation";
		public const string	OperationsHasBeenBroken = "OperationsHasBeenBroken";
		public const string	OperationTypeSelection = "OperationTypeSelection";
		public const string	OperationWillBeReportedFinished = "OperationWillBeReportedFinished";
		public const string Outsourced = "Outsourced";
		public const string	OutsourcedOperationSelection = "OutsourcedOperationSelection";


		public const string Parameter = "Parameter";
		public const string ParameterInLineIsMandatory = "ParameterInLineIsMandatory";
		public const string	Parent = "Parent";
		public const string Partial = "Partial";
		public const string	PartialJob = "PartialJob";
		public const string	PartialJobConfirmation = "PartialJobConfirmation";
		public const string	PartialSetup = "PartialSetup";
		public const string	PartialSetupConfirmation = "PartialSetupConfirmation";
		public const string	PartialTravel = "PartialTravel";
		public const string	Password = "Password";
		public const string PDCBooking = "PDCBooking";
		/// <summary>
		/// The PDCBookingCode family has nineteen constants. Break, Completed, Partial, Resume and
		/// Start each combine with Job, Setup and Teardown, which gives fifteen; None, Close,
		/// Problem and Travel bring the total to nineteen. They appear in alphabetical order, not
		/// in the order a booking goes through.
		/// </summary>
		public const string	PDCBookingCodeBreakJob = "PDCBookingCodeBreakJob";
		public const string	PDCBookingCodeBreakSetup = "PDCBookingCodeBreakSetup";
		public const string PDCBookingCodeBreakTeardown = "PDCBookingCodeBreakTeardown";
		public const string	PDCBookingCodeClose = "PDCBookingCodeClose";
		public const string PDCBookingCodeCompletedJob = "PDCBookingCodeCompletedJob";
		public const string PDCBookingCodeCompletedSetup = "PDCBookingCodeCompletedSetup";
		public const string PDCBookingCodeCompletedTeardown = "PDCBookingCodeCompletedTeardown";
		public const string PDCBookingCodeNone = "PDCBookingCodeNone";
		public const string PDCBookingCodePartialJob = "PDCBookingCodePartialJob";
		public const string	PDCBookingCodePartialSetup = "PDCBookingCodePartialSetup";
		public const string	PDCBookingCodePartialTeardown = "PDCBookingCodePartialTeardown";
		public const string	PDCBookingCodeProblem = "PDCBookingCodeProblem";
		public const string	PDCBookingCodeResumeJob = "PDCBookingCodeResumeJob";
		public const string	PDCBookingCodeResumeSetup = "PDCBookingCodeResumeSetup";
		public const string	PDCBookingCodeResumeTeardown = "PDCBookingCodeResumeTeardown";
		public const string	PDCBookingCodeStartJob = "PDCBookingCodeStartJob";
		public const string	PDCBookingCodeStartSetup = "PDCBookingCodeStartSetup";
		public const string	PDCBookingCodeStartTeardown = "PDCBookingCodeStartTeardown";
		public const string	PDCBookingCodeTravel = "PDCBookingCodeTravel";
		public const string	PDCBookingHasBeenApproved = "PDCBookingHasBeenApproved";
		public const string PDCBookingHasBeenCreated = "PDCBookingHasBeenCreated";
		public const string PDCBookingHasBeenDeleted = "PDCBookingHasBeenDeleted";
		public const string	PDCBookingHasBeenModified = "PDCBookingHasBeenModified";
		public const string PDCBookingHasBeenRejected = "PDCBookingHasBeenRejected";
		public const string	PDCBookingSuccessfullyCreated = "PDCBookingSuccessfullyCreated";
		public const string	PDCBookingSuccessfullyCreatedWithBreak = "PDCBookingSuccessfullyCreatedWithBreak";
		/// <summary>
		/// PDCBookingType has only three entries: Job, Setup and Travel.
		/// </summary>
		public const string PDCBookingTypeJob = "PDCBookingTypeJob";
		public const string	PDCBookingTypeSetup = "PDCBookingTypeSetup";
		public const string	PDCBookingTypeTravel = "PDCBookingTypeTravel";
		public const string	PDCBookingValidationFailed = "PDCBookingValidationFailed";
		public const string PersonalTimeManagement = "PersonalTimeManagement";
		public const string	PlainItemPicker = "PlainItemPicker";
		public const string	PlannedQuantityInfo = "PlannedQuantityInfo";
		public const string	PleaseFirstCloseTheSetupJobForThisOperationAndWorkCenter = "PleaseFirstCloseTheSetupJobForThisOperationAndWorkCenter";
		public const string	PleaseSelectADeliveryFirst = "PleaseSelectADeliveryFirst";
		public const string	PleaseSelectAMaterialFirst = "PleaseSelectAMaterialFirst";
		public const string	PleaseSelectAnEntryFirst = "PleaseSelectAnEntryFirst";
		public const string	PleaseSelectAnEntryTypeFirst = "PleaseSelectAnEntryTypeFirst";
		public const string	PleaseSelectAnOperationFirst = "PleaseSelectAnOperationFirst";
		public const string	PleaseSelectAProductlFirst = "PleaseSelectAProductlFirst";
		public const string	PleaseSelectAReasonFirst = "PleaseSelectAReasonFirst";
		public const string	PleaseSelectASupplierFirst = "PleaseSelectASupplierFirst";
		public const string	PleaseSelectAValidWorkCenterFirst = "PleaseSelectAValidWorkCenterFirst";
		public const string	PleaseTypeAValidEmployeeIDFirst = "PleaseTypeAValidEmployeeIDFirst";
		public const string	PleaseTypeAValidOperationIDFirst = "PleaseTypeAValidOperationIDFirst";
        /// <summary>
        /// PPSApplicationName and PROApplicationName differ only in their three-letter prefix, and
        /// each is its own key.
        /// </summary>
        public const string PPSApplicationName = "PPSApplicationName";
        public const string Predefined = "Predefined";
		public const string Preissued = "Preissued";
		public const string PROApplicationName = "PROApplicationName";
		public const string Processed = "Processed";
		public const string Product = "Product";
		public const string ProductBatchNumbers = "ProductBatchNumbers";
		public const string	ProductionDataCollector = "ProductionDataCollector";
		public const string	ProductionOrder = "ProductionOrder";
		public const string	ProductSerialNumbers = "ProductSerialNumbers";
		public const string	Project = "Project";
		public const string	ProjectPicker = "ProjectPicker";
		public const string	PTMLogDate = "PTMLogDate";
		public const string	PTMLogTimes = "PTMLogTimes";


		public const string	QualityControlling = "QualityControlling";
		public const string	Quantity = "Quantity";
		public const string	QuantityCanNotBeChanged = "QuantityCanNotBeChanged";
		public const string	QuantityExceedsBookedQuantity = "QuantityExceedsBookedQuantity";
		/// <summary>
		/// QuantityMustBeNonNegative and the longer
		/// QuantityMustBeNonNegativeAndNotGreaterThanAvailableQuantity are distinct keys; choosing
		/// between them is left to the caller.
		/// </summary>
		public const string QuantityMustBeNonNegative = "QuantityMustBeNonNegative";
		public const string	QuantityMustBeNonNegativeAndNotGreaterThanAvailableQuantity = "QuantityMustBeNonNegativeAndNotGreaterThanAvailableQuantity";
		public const string QuantityOfPlanned = "QuantityOfPlanned";
		public const string	QuantityOpenAndPlanned = "QuantityOpenAndPlanned";


		public const string	Reason = "Reason";
		public const string	ReasonIsMandatoryOnLogout = "ReasonIsMandatoryOnLogout";
		public const string	Refresh = "Refresh";
		public const string	Reject = "Reject";
		public const string	Rejected = "Rejected";
		public const string	RejectedQuantity = "RejectedQuantity";
		public const string RejectedQuantityInfo = "RejectedQuantityInfo";
		public const string	RejectedQuantityMustBeNonNegative = "RejectedQuantityMustBeNonNegative";
		public const string	RejectedWarehouse = "RejectedWarehouse";
		public const string	Reload = "Reload";
		public const string	Repairable = "Repairable";
		public const string	RunningJobs = "RunningJobs";
		public const string	RunningJobsQuantityInfo = "RunningJobsQuantityInfo";


		public const string Search = "Search";
		public const string Select = "Select";
		public const string SelectedPDCBookingIsNotModifiable = "SelectedPDCBookingIsNotModifiable";
		public const string SendLogToSupport = "SendLogToSupport";
		public const string SerialBatch = "SerialBatch";
		public const string	SerialBatchNumberMustHaveSameWarehouse = "SerialBatchNumberMustHaveSameWarehouse";
		public const string	SerialBatchNumbers = "SerialBatchNumbers";
		public const string	SerialBatchQuantityError = "SerialBatchQuantityError";
		public const string	SerialNumber = "SerialNumber";
		public const string	SerialNumberRemoved = "SerialNumberRemoved";
		public const string	ServerURL = "ServerURL";
		public const string	ServerVersionInfo = "ServerVersionInfo";
		public const string	SessionExpired = "SessionExpired";
		/// <summary>
		/// Set and SetValue are separate strings even though one is a prefix of the other; a prefix
		/// match would treat them wrongly, and only full equality tells them apart.
		/// </summary>
		public const string	Set = "Set";
		public const string	Setup = "Setup";
		public const string	SetupBookingsAreNotAllowed = "SetupBookingsAreNotAllowed";
		public const string	SetValue = "SetValue";
		public const string	SimpleJob = "SimpleJob";
		public const string	SimpleJobCompletion = "SimpleJobCompletion";
		public const string	SmallFontDescription = "SmallFontDescription";
		public const string	SmallFontName = "SmallFontName";
		public const string	SSCC = "SSCC";
		public const string	Start = "Start";
		public const string	Started = "Started";
		public const string	StartJob = "StartJob";
		public const string	StartJobConfirmation = "StartJobConfirmation";
		public const string	StartSetup = "StartSetup";
		public const string	StartSetupIsRequiredBeforeStartingJob = "StartSetupIsRequiredBeforeStartingJob";
		public const string	StartTask = "StartTask";
		public const string	StartTravel = "StartTravel";
		public const string	Stock = "Stock";
		public const string	Stop = "Stop";


		/// <summary>
		/// These entries still follow the S block alphabetically, despite the blank lines before
		/// them. Blank lines and the mix of tab and space alignment in this file have no effect on
		/// any constant.
		/// </summary>
		public const string SuccessfullLogin = "SuccessfullLogin";
		public const string SuccessfullLogout = "SuccessfullLogout";
		public const string Summary = "Summary";
		public const string	Supplier = "Supplier";


		public const string	ThereAreOpenPDCBookings = "ThereAreOpenPDCBookings";
		public const string ThisDay = "ThisDay";
		public const string ThisFunctionIsNotAvailableForSerialBatchItems = "ThisFunctionIsNotAvailableForSerialBatchItems";
		public const string	ThisIsTheTopMostActivity = "ThisIsTheTopMostActivity";
		public const string	ThisMaterialIsNotASerialNeitherABatchItem = "ThisMaterialIsNotASerialNeitherABatchItem";
		public const string	ThisOperationHasBeenAlreadyClosed = "ThisOperationHasBeenAlreadyClosed";
		public const string	ThisProductIsNotASerialNeitherABatchItem = "ThisProductIsNotASerialNeitherABatchItem";
		public const string	ThisWillCancelAllOfYourWork = "ThisWillCancelAllOfYourWork";
		public const string	TimeExpireLogout = "TimeExpireLogout";
		public const string	To = "To";
		public const string	Today = "Today";
		public const string	TooManyActiveOperationsBreakAnActiveOperationToOpenANewOne = "TooManyActiveOperationsBreakAnActiveOperationToOpenANewOne";
		public const string	Travel = "Travel";
		public const string TreePicker = "TreePicker";


		public const string	Unapproved = "Unapproved";
		public const string	UoM = "UoM";
		public const string Update = "Update";


		public const string	Value = "Value";
		public const string	View = "View";


		public const string Warehouse = "Warehouse";
		public const string WarehouseItem = "WarehouseItem";
		public const string WarehouseItems = "WarehouseItems";
        public const string WarehouseUI = "WarehouseUI";
        public const string	Warning = "Warning";
		public const string	WorkCenter = "WorkCenter";
		/// <summary>
		/// The Workcenter… keys use a lowercase "c", while WorkCenter and DefaultWorkCenter use a
		/// capital "C". The values copy that casing, so "WorkCenterJournal" would not equal this
		/// key.
		/// </summary>
		public const string	WorkcenterJournal = "WorkcenterJournal";
		public const string	WorkcenterJournalEntry = "WorkcenterJournalEntry";
		public const string	WorkcenterJournalList = "WorkcenterJournalList";
		public const string	WorkcenterTicketEntry = "WorkcenterTicketEntry";
		public const string	WorkcenterTicketList = "WorkcenterTicketList";
		public const string	WorkcenterTickets = "WorkcenterTickets";
		public const string	WorkerPicked = "WorkerPicked";
		public const string	WorkshopMonitor = "WorkshopMonitor";
		public const string	WorkType = "WorkType";


		public const string	Yes = "Yes";
		public const string	YouAreNotAllowedToBookOperationThisWorkCenter = "YouAreNotAllowedToBookOperationThisWorkCenter";
		public const string	YouCanNotDeleteThisMaterialBooking = "YouCanNotDeleteThisMaterialBooking";
		public const string	YouDoNotHaveRightsToModifyThisEntry = "YouDoNotHaveRightsToModifyThisEntry";
		public const string	YouHaveAlreadyStartedThisJobOnThisWorkCenter = "YouHaveAlreadyStartedThisJobOnThisWorkCenter";
		public const string	YouHaveJustFinishedSetup = "YouHaveJustFinishedSetup";
		/// <summary>
		/// The YouShouldPick… family has nine keys. All of them except
		/// YouShouldPickAStartJobBooking end in "First", so code that builds such a name from parts
		/// cannot assume that suffix.
		/// </summary>
		public const string	YouShouldPickABatchAttributeFirst = "YouShouldPickABatchAttributeFirst";
		public const string YouShouldPickABatchNumberFirst = "YouShouldPickABatchNumberFirst";
		public const string	YouShouldPickAnActivityFirst = "YouShouldPickAnActivityFirst";
		public const string	YouShouldPickAnItemFirst = "YouShouldPickAnItemFirst";
		public const string	YouShouldPickAParameterFirst = "YouShouldPickAParameterFirst";
		public const string	YouShouldPickAPDCBookingFirst = "YouShouldPickAPDCBookingFirst";
		public const string	YouShouldPickAProjectFirst = "YouShouldPickAProjectFirst";
		public const string	YouShouldPickASerialNumberFirst = "YouShouldPickASerialNumberFirst";
		/// <summary>
		/// This is the only YouShouldPick key without the "First" suffix; callers must use it
		/// exactly as spelled here.
		/// </summary>
		public const string	YouShouldPickAStartJobBooking = "YouShouldPickAStartJobBooking";


	}
}
