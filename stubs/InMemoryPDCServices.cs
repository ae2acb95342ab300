// Stand-in for the PDC server: a plain, in-memory IPDCServices. Reads answer from the data its creator sets in the
// public members below; writes are kept there and later reads see them. Every answer is a copy, as from a real server.
// The four licence checks always refuse.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using BLServicesBaseInterfaces;
using BxServiceCommon.Data;
using BXPPSMobilePDCData;
using BXPPSMobilePDCServices;

namespace PeltaLio.Stubs
{
	public class InMemoryPDCServices : IPDCServices
	{
		public Configuration Configuration = new Configuration();
		public AdminInfo AdminInfo = new AdminInfo();
		public ExtendedTerminalConfiguration ExtendedTerminalConfiguration = new ExtendedTerminalConfiguration();
		public CustomizationData CustomizationData = new CustomizationData();
		public List<Employee> Employees = new List<Employee>();
		public List<WorkCenter> WorkCenters = new List<WorkCenter>();
		/// <summary>Work center codes by operation feature (the work centers that can run it).</summary>
		public Dictionary<string, List<string>> WorkCentersByFeature = new Dictionary<string, List<string>>();
		public List<Operation> Operations = new List<Operation>();
		/// <summary>Codes of operations that are closed and finished.</summary>
		public List<string> ClosedOperations = new List<string>();
		/// <summary>Planned materials and products by operation code (Operation.Code).</summary>
		public Dictionary<string, List<PDCMaterial>> PlannedMaterials = new Dictionary<string, List<PDCMaterial>>();
		public Dictionary<string, List<PDCProduct>> PlannedProducts = new Dictionary<string, List<PDCProduct>>();
		public List<Item> Items = new List<Item>();
		/// <summary>Serial and batch numbers by item code.</summary>
		public Dictionary<string, List<SerialBatchItem>> SerialBatchNumbers = new Dictionary<string, List<SerialBatchItem>>();
		/// <summary>Batch attributes by "item code|batch number".</summary>
		public Dictionary<string, List<BatchAttribute>> BatchAttributes = new Dictionary<string, List<BatchAttribute>>();
		public List<BinLocation> BinLocations = new List<BinLocation>();
		/// <summary>Available quantities by "item code|warehouse code|bin location code".</summary>
		public Dictionary<string, decimal> BinQuantities = new Dictionary<string, decimal>();
		/// <summary>SSCCs by storage location code; GenerateSSCC adds to the "" entry.</summary>
		public Dictionary<string, List<SerialShippingContainer>> SSCCs = new Dictionary<string, List<SerialShippingContainer>>();
		public List<Reason> Reasons = new List<Reason>();
		/// <summary>The running operations of each employee, by employee number.</summary>
		public Dictionary<int, List<Operation>> RunningOperations = new Dictionary<int, List<Operation>>();
		public List<Operation> ProductionMonitorOperations = new List<Operation>();
		public List<OperationToQC> OperationsToQC = new List<OperationToQC>();
		/// <summary>QC parameters, employees and suppliers by operation code; deliveries by "operation code|supplier code".</summary>
		public Dictionary<string, List<OperationParameter>> OperationParameters = new Dictionary<string, List<OperationParameter>>();
		public Dictionary<string, List<Employee>> OperationEmployees = new Dictionary<string, List<Employee>>();
		public Dictionary<string, List<BusinessPartner>> OperationSuppliers = new Dictionary<string, List<BusinessPartner>>();
		public Dictionary<string, List<Delivery>> Deliveries = new Dictionary<string, List<Delivery>>();
		public List<WCJReason> WCJReasons = new List<WCJReason>();
		public List<WCTTicketType> WCTTicketTypes = new List<WCTTicketType>();
		public Dictionary<int, List<PTMLog>> PTMLogs = new Dictionary<int, List<PTMLog>>();
		/// <summary>Personal duration factors by production order operation ID.</summary>
		public Dictionary<string, decimal> PersonalDurationFactors = new Dictionary<string, decimal>();
		/// <summary>The answer of each user-query check, by method name; a check with none set passes.</summary>
		public Dictionary<string, Response> UserQueryResponses = new Dictionary<string, Response>();

		// what the client wrote
		public List<PDCBooking> PDCBookings = new List<PDCBooking>();
		public List<PDCBooking> Approvals = new List<PDCBooking>();
		public List<PTMRecord> PTMRecords = new List<PTMRecord>();
		public List<WCJItem> WCJItems = new List<WCJItem>();
		public List<WCTItem> WCTItems = new List<WCTItem>();
		public List<QCJournalHead> QCJournals = new List<QCJournalHead>();

		private int myLastCode;

		private static T Copy<T>(T value)
		{
			return value == null ? value : JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(value));
		}

		private static List<T> Get<T>(Dictionary<string, List<T>> table, string key)
		{
			List<T> list;
			return Copy(key != null && table.TryGetValue(key, out list) ? list : new List<T>());
		}

		private string NewCode()
		{
			return (++myLastCode).ToString();
		}

		private Response Check(string name)
		{
			Response response;
			return Copy(UserQueryResponses.TryGetValue(name, out response) ? response : new Response { Result = true });
		}

		private void RefuseLicense(string module)
		{
			throw new InvalidOperationException("No valid " + module + " licence on this server.");
		}

		public void CheckPDCLicense(BLRequestContext ctx, string p1) { RefuseLicense("PDC"); }
		public void CheckPTMLicense(BLRequestContext ctx, string p1) { RefuseLicense("PTM"); }
		public void CheckQCLicense(BLRequestContext ctx, string p1) { RefuseLicense("QC"); }
		public void CheckWCLicense(BLRequestContext ctx, string p1) { RefuseLicense("WC"); }

		public Configuration GetConfiguration(BLRequestContext ctx) { return Copy(Configuration); }
		public AdminInfo GetStartUpConfiguration(BLRequestContext ctx) { return Copy(AdminInfo); }
		public ExtendedTerminalConfiguration GetExtendedTerminalConfiguration(BLRequestContext ctx, int empNumber, string terminalID) { return Copy(ExtendedTerminalConfiguration); }
		public CustomizationData GetCustomizationData(BLRequestContext ctx) { return CustomizationData; }
		public UserQueryResults Customization_ExecuteUserQuery(BLRequestContext ctx, UserQueryRequest uqparams) { return new UserQueryResults(); }
		public UserPrintingResults UserPrinting(BLRequestContext ctx, UserPrintingRequest printData) { return new UserPrintingResults(); }
		public DateTime? GetServerTime(BLRequestContext ctx) { return DateTime.Now; }
		public object Quit(BLRequestContext ctx) { return null; }

		public Response ExecuteUserIdentificationUserQuery(BLRequestContext ctx, int queryType, int empNumber, string terminalID) { return Check("ExecuteUserIdentificationUserQuery"); }
		public Response ExecuteProductionOrderOperationSelectionUserQuery(BLRequestContext ctx, int queryType, int empNumber, string user1TextOperation, string user1TextPDC, string terminalID) { return Check("ExecuteProductionOrderOperationSelectionUserQuery"); }
		public Response ExecuteJobCompletionDefaultValueUserQuery(BLRequestContext ctx, int empNumber, string terminalID) { return Check("ExecuteJobCompletionDefaultValueUserQuery"); }
		public Response StartNewOperationUserQuery(BLRequestContext ctx, int queryType, int empNumber, string scannedOperationID, bool signal, string terminalID) { return Check("StartNewOperationUserQuery"); }
		public Response JobQuantitiesUserQuery(BLRequestContext ctx, int queryType, int empNumber, string productionOrderOperationID, decimal quantity, decimal rejectedQuantity, PDCPostingCodes postingCode, int p7, string workCenterCode, string terminalID) { return Check("JobQuantitiesUserQuery"); }

		public Employee GetEmployeeDetails(BLRequestContext ctx, string employeeID)
		{
			return Copy(Employees.FirstOrDefault(e => e.EmpNumber.ToString() == employeeID));
		}

		public List<Employee> GetAllPDCemployees(BLRequestContext ctx) { return Copy(Employees.Where(e => e.CanUsePDCTerminal).ToList()); }

		public List<Employee> QueryAllEmployeesForOperation(BLRequestContext ctx, string operationID) { return Get(OperationEmployees, operationID); }

		public Employee GetEmployeeDetailsForOperation(BLRequestContext ctx, string employeeID, string operationID)
		{
			return QueryAllEmployeesForOperation(ctx, operationID).FirstOrDefault(e => e.EmpNumber.ToString() == employeeID);
		}

		public List<WorkCenter> GetAllWorkCenters(BLRequestContext ctx) { return Copy(WorkCenters); }

		public WorkCenter GetWorkCenterByWorkCenterCode(BLRequestContext ctx, string workCenterCode)
		{
			return Copy(WorkCenters.FirstOrDefault(w => w.Code == workCenterCode));
		}

		public List<WorkCenter> GetAvailableWorkCentersForOperation(BLRequestContext ctx, string feature)
		{
			List<string> codes;
			if (feature == null || !WorkCentersByFeature.TryGetValue(feature, out codes))
				return new List<WorkCenter>();
			return Copy(WorkCenters.Where(w => codes.Contains(w.Code)).ToList());
		}

		public List<WorkCenter> GetAvailableWorkCentersForOperationQC(BLRequestContext ctx, string feature) { return GetAvailableWorkCentersForOperation(ctx, feature); }

		public WorkCenter GetWorkCenterByWorkCenterCodeAndFeature(BLRequestContext ctx, string workCenterCode, string feature)
		{
			return GetAvailableWorkCentersForOperation(ctx, feature).FirstOrDefault(w => w.Code == workCenterCode);
		}

		public Operation GetOperationByID(BLRequestContext ctx, string operationID)
		{
			return Copy(Operations.FirstOrDefault(o => o.ScannedOperationID == operationID || o.Code == operationID));
		}

		public Operation GetOperationByIDQC(BLRequestContext ctx, string operationID) { return GetOperationByID(ctx, operationID); }

		public bool? CheckOperationWasClosedAndFinished(BLRequestContext ctx, string scannedOperationID)
		{
			return Operations.Any(o => o.ScannedOperationID == scannedOperationID && ClosedOperations.Contains(o.Code));
		}

		public List<Operation> GetActivePendingOperations(BLRequestContext ctx, int empNumber)
		{
			List<Operation> list;
			return Copy(RunningOperations.TryGetValue(empNumber, out list) ? list : new List<Operation>());
		}

		public bool? CheckOperationIsAlreadyStartedByEmployeeOnWorkCenter(BLRequestContext ctx, string scannedOperationID, int empNumber, string workCenterCode)
		{
			return GetActivePendingOperations(ctx, empNumber).Any(o => o.ScannedOperationID == scannedOperationID && o.LastPDCBookingWorkCenter == workCenterCode);
		}

		private IEnumerable<PDCBooking> BookingsOf(string operationCode, string workCenterCode)
		{
			return PDCBookings.Where(b => b.ProductionOrderOperationID == operationCode && b.WorkCenterCode == workCenterCode);
		}

		public bool? PDCBookingHasSetup(BLRequestContext ctx, string operationCode, string workCenterCode)
		{
			return BookingsOf(operationCode, workCenterCode).Any(b => b.PDCBookingCode == PDCPostingCodes.StartSetup);
		}

		public bool? PDCBookingHasSetupOpen(BLRequestContext ctx, string operationCode, string workCenterCode)
		{
			var setups = BookingsOf(operationCode, workCenterCode).Where(b => b.PDCBookingCode == PDCPostingCodes.StartSetup || b.PDCBookingCode == PDCPostingCodes.CompleteSetup).ToList();
			return setups.Count > 0 && setups.Last().PDCBookingCode == PDCPostingCodes.StartSetup;
		}

		public List<PDCMaterial> GetMaterialsForOperation(BLRequestContext ctx, string operationID, string workCenterCode, PDCPostingCodes postingCode, decimal completedQuantity, decimal rejectedQuantity)
		{
			return Get(PlannedMaterials, operationID);
		}

		public List<PDCProduct> GetProductsForOperation(BLRequestContext ctx, string operationID, string workCenterCode, PDCPostingCodes postingCode, decimal completedQuantity, decimal rejectedQuantity)
		{
			return Get(PlannedProducts, operationID);
		}

		public List<KeyValuePair<string, decimal>> QueryPersonalDurationFactors(BLRequestContext ctx, int p1, int empNumber, string productionOrderOperationIDs, string workCenterCodes, string completedQuantities, string rejectedQuantities, string terminalID)
		{
			return productionOrderOperationIDs.Split(',').Where(id => PersonalDurationFactors.ContainsKey(id))
				.Select(id => new KeyValuePair<string, decimal>(id, PersonalDurationFactors[id])).ToList();
		}

		public StringValueResult CreatePDCBookings(BLRequestContext ctx, List<PDCBooking> pdcBookings)
		{
			var codes = new List<string>();
			foreach (PDCBooking booking in pdcBookings)
			{
				PDCBooking kept = Copy(booking);
				kept.Code = NewCode();
				kept.IsNew = false;
				PDCBookings.Add(kept);
				codes.Add(kept.Code);
			}
			return new StringValueResult { Value = string.Join(",", codes) };
		}

		public void ApproveOrRejectPDCbooking(BLRequestContext ctx, PDCBooking pdcBooking)
		{
			PDCBooking kept = Copy(pdcBooking);
			Approvals.Add(kept);
			int i = PDCBookings.FindIndex(b => b.Code == kept.Code);
			if (i >= 0)
				PDCBookings[i] = kept;
		}

		public List<PDCBooking> QueryPDCBookingsByManyParameters(BLRequestContext ctx, string operationID, string workCenterCode, int empNumber, DateTime dateFrom, DateTime dateTo, bool unapproved, bool approved, bool rejected, bool processed, bool error, int productionOrder)
		{
			return Copy(PDCBookings.Where(b =>
				(string.IsNullOrEmpty(operationID) || b.ProductionOrderOperationID == operationID)
				&& (string.IsNullOrEmpty(workCenterCode) || b.WorkCenterCode == workCenterCode)
				&& (empNumber == 0 || b.EmployeeID == empNumber)
				&& b.Date.Date >= dateFrom.Date && b.Date.Date <= dateTo.Date
				&& (productionOrder == 0 || b.ProductionOrderDocEntry == productionOrder)
				&& ((processed && b.Processed)
					|| (!b.Processed && ((approved && b.ApprovalAccepted) || (rejected && b.ApprovalRejected)
						|| (unapproved && !b.ApprovalAccepted && !b.ApprovalRejected))))).ToList());
		}

		public Item GetItemByItemCode(BLRequestContext ctx, string itemCode) { return Copy(Items.FirstOrDefault(i => i.Code == itemCode)); }

		public List<SerialBatchItem> GetBatchNumbersForItem(BLRequestContext ctx, string itemCode, string currentWarehouse)
		{
			return Get(SerialBatchNumbers, itemCode).Where(s => currentWarehouse == null || s.Warehouse == currentWarehouse).ToList();
		}

		public SerialBatchItem GetSerialNumberForItem(BLRequestContext ctx, string itemCode, string serialNumber)
		{
			return Get(SerialBatchNumbers, itemCode).FirstOrDefault(s => s.Number == serialNumber);
		}

		public SerialBatchItem GetSerialNumberForItem(BLRequestContext ctx, string itemCode, string serialBatchNumber, string warehouseCode)
		{
			return GetBatchNumbersForItem(ctx, itemCode, warehouseCode).FirstOrDefault(s => s.Number == serialBatchNumber);
		}

		public List<BatchAttribute> QueryBatchAttributesForItemAndBatch(BLRequestContext ctx, string itemCode, string serialBatchNumber)
		{
			return Get(BatchAttributes, itemCode + "|" + serialBatchNumber);
		}

		public List<BinLocation> GetBinLocationsByWareHouseCode(BLRequestContext ctx, string warehouseCode)
		{
			return Copy(BinLocations.Where(b => warehouseCode == null || b.WarehouseCode == warehouseCode).ToList());
		}

		public decimal? GetBinLocationAvailableQuantityByCode(BLRequestContext ctx, string itemCode, string warehouseCode, string binLocation)
		{
			decimal quantity;
			return BinQuantities.TryGetValue(itemCode + "|" + warehouseCode + "|" + binLocation, out quantity) ? quantity : 0m;
		}

		public List<SerialShippingContainer> GetSSCCByStorageLocationCode(BLRequestContext ctx, string storageLocationCode)
		{
			return storageLocationCode == null ? Copy(SSCCs.Values.SelectMany(s => s).ToList()) : Get(SSCCs, storageLocationCode);
		}

		public SerialShippingContainer GenerateSSCC(BLRequestContext ctx)
		{
			int luid = SSCCs.Values.SelectMany(s => s).Select(s => s.LUID).DefaultIfEmpty(0).Max() + 1;
			var sscc = new SerialShippingContainer { LUID = luid, SSCC = luid.ToString("D18") };
			if (!SSCCs.ContainsKey(""))
				SSCCs[""] = new List<SerialShippingContainer>();
			SSCCs[""].Add(sscc);
			return Copy(sscc);
		}

		public SerialShippingContainer ValidateExistingSSCC(BLRequestContext ctx, string sscc)
		{
			return GetSSCCByStorageLocationCode(ctx, null).FirstOrDefault(s => s.SSCC == sscc);
		}

		public List<Reason> QueryAllReasons(BLRequestContext ctx) { return Copy(Reasons); }

		public Reason GetReason(BLRequestContext ctx, string reasonCode) { return Copy(Reasons.FirstOrDefault(r => r.Code == reasonCode)); }

		public PTMRecord GetEmployeeLastPTMRecord(BLRequestContext ctx, int empNumber)
		{
			return Copy(PTMRecords.Where(r => r.EmployeeID == empNumber).OrderBy(r => r.Date + r.Time).LastOrDefault());
		}

		public void PerfomLoginOrLogout(BLRequestContext ctx, PTMRecord ptmRecord) { PTMRecords.Add(Copy(ptmRecord)); }

		public BreakActiveOperationsResult BreakActiveOperations(BLRequestContext ctx, int empNumber)
		{
			List<Operation> running;
			int broken = RunningOperations.TryGetValue(empNumber, out running) ? running.Count : 0;
			RunningOperations.Remove(empNumber);
			return new BreakActiveOperationsResult { BrokenOperations = broken };
		}

		public List<PTMLog> QueryPTMLog(BLRequestContext ctx, int empNumber)
		{
			List<PTMLog> log;
			return Copy(PTMLogs.TryGetValue(empNumber, out log) ? log : new List<PTMLog>());
		}

		public List<Operation> QueryOperationsForProductionMonitor(BLRequestContext ctx) { return Copy(ProductionMonitorOperations); }

		public List<OperationToQC> QueryOperationsToQC(BLRequestContext ctx) { return Copy(OperationsToQC); }

		public List<OperationParameter> QueryOperationParameters(BLRequestContext ctx, string operationID) { return Get(OperationParameters, operationID); }

		public List<BusinessPartner> QueryAllSuppliersForOperation(BLRequestContext ctx, string operationID) { return Get(OperationSuppliers, operationID); }

		public BusinessPartner GetSupplierBySupplierCodeAndOperationID(BLRequestContext ctx, string supplierCode, string operationID)
		{
			return QueryAllSuppliersForOperation(ctx, operationID).FirstOrDefault(s => s.Code == supplierCode);
		}

		public List<Delivery> QueryAllDeliveriesForOperationAndSupplier(BLRequestContext ctx, string operationID, string supplierCode) { return Get(Deliveries, operationID + "|" + supplierCode); }

		public Delivery GetDeliveryByNumberSupplierCodeAndOperationID(BLRequestContext ctx, int deliveryDocNum, string operationID, string supplierCode)
		{
			return QueryAllDeliveriesForOperationAndSupplier(ctx, operationID, supplierCode).FirstOrDefault(d => d.DocEntry == deliveryDocNum);
		}

		public void PostQCParameterJournals(BLRequestContext ctx, QCJournalHead qcJournal) { QCJournals.Add(Copy(qcJournal)); }

		public decimal? GetCheckedQuantityOfOperation(BLRequestContext ctx, string operationCode, QCResult result)
		{
			return QCJournals.Where(j => j.OperationID == operationCode && j.Result == result).Sum(j => j.Quantity);
		}

		public List<WCJItem> QueryWCJItems(BLRequestContext ctx) { return Copy(WCJItems); }
		public List<WCJReason> QueryWCJReasons(BLRequestContext ctx, string p1) { return Copy(WCJReasons); }
		public List<WCTItem> QueryWCTItems(BLRequestContext ctx) { return Copy(WCTItems); }
		public List<WCTTicketType> QueryWCTTickets(BLRequestContext ctx, string p1) { return Copy(WCTTicketTypes); }

		public void CreateOrUpdateWCJItem(BLRequestContext ctx, WCJItem wcjItem)
		{
			WCJItem kept = Copy(wcjItem);
			int i = kept.Code == null ? -1 : WCJItems.FindIndex(w => w.Code == kept.Code);
			if (i >= 0)
				WCJItems[i] = kept;
			else
			{
				kept.Code = NewCode();
				WCJItems.Add(kept);
			}
		}

		public object CreateOrUpdateWCTItem(BLRequestContext ctx, WCTItem wctItem)
		{
			WCTItem kept = Copy(wctItem);
			int i = kept.Code == null ? -1 : WCTItems.FindIndex(w => w.Code == kept.Code);
			if (i >= 0)
				WCTItems[i] = kept;
			else
			{
				kept.Code = NewCode();
				WCTItems.Add(kept);
			}
			return kept.Code;
		}
	}
}
