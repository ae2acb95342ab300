// Stand-in for the outside service interface BXPPSMobilePDCServices.IPDCServices: the calls PeltaLio makes to the server.
using System;
using System.Collections.Generic;
using BLServicesBaseInterfaces;
using BxServiceCommon.Data;
using BXPPSMobilePDCData;

namespace BXPPSMobilePDCServices
{
	public interface IPDCServices
	{
		void ApproveOrRejectPDCbooking(BLRequestContext ctx, PDCBooking pdcBooking);
		BreakActiveOperationsResult BreakActiveOperations(BLRequestContext ctx, int empNumber);
		bool? CheckOperationIsAlreadyStartedByEmployeeOnWorkCenter(BLRequestContext ctx, string scannedOperationID, int empNumber, string workCenterCode);
		bool? CheckOperationWasClosedAndFinished(BLRequestContext ctx, string scannedOperationID);
		void CheckPDCLicense(BLRequestContext ctx, string p1);
		void CheckPTMLicense(BLRequestContext ctx, string p1);
		void CheckQCLicense(BLRequestContext ctx, string p1);
		void CheckWCLicense(BLRequestContext ctx, string p1);
		void CreateOrUpdateWCJItem(BLRequestContext ctx, WCJItem wcjItem);
		object CreateOrUpdateWCTItem(BLRequestContext ctx, WCTItem wctItem);
		StringValueResult CreatePDCBookings(BLRequestContext ctx, List<PDCBooking> pdcBookings);
		UserQueryResults Customization_ExecuteUserQuery(BLRequestContext ctx, UserQueryRequest uqparams);
		Response ExecuteJobCompletionDefaultValueUserQuery(BLRequestContext ctx, int empNumber, string terminalID);
		Response ExecuteProductionOrderOperationSelectionUserQuery(BLRequestContext ctx, int queryType, int empNumber, string user1TextOperation, string user1TextPDC, string terminalID);
		Response ExecuteUserIdentificationUserQuery(BLRequestContext ctx, int queryType, int empNumber, string terminalID);
		SerialShippingContainer GenerateSSCC(BLRequestContext ctx);
		List<Operation> GetActivePendingOperations(BLRequestContext ctx, int empNumber);
		List<Employee> GetAllPDCemployees(BLRequestContext ctx);
		List<WorkCenter> GetAllWorkCenters(BLRequestContext ctx);
		List<WorkCenter> GetAvailableWorkCentersForOperation(BLRequestContext ctx, string feature);
		List<WorkCenter> GetAvailableWorkCentersForOperationQC(BLRequestContext ctx, string feature);
		List<SerialBatchItem> GetBatchNumbersForItem(BLRequestContext ctx, string itemCode, string currentWarehouse);
		decimal? GetBinLocationAvailableQuantityByCode(BLRequestContext ctx, string itemCode, string warehouseCode, string binLocation);
		List<BinLocation> GetBinLocationsByWareHouseCode(BLRequestContext ctx, string warehouseCode);
		decimal? GetCheckedQuantityOfOperation(BLRequestContext ctx, string operationCode, QCResult result);
		Configuration GetConfiguration(BLRequestContext ctx);
		CustomizationData GetCustomizationData(BLRequestContext ctx);
		Delivery GetDeliveryByNumberSupplierCodeAndOperationID(BLRequestContext ctx, int deliveryDocNum, string operationID, string supplierCode);
		Employee GetEmployeeDetails(BLRequestContext ctx, string employeeID);
		Employee GetEmployeeDetailsForOperation(BLRequestContext ctx, string employeeID, string operationID);
		PTMRecord GetEmployeeLastPTMRecord(BLRequestContext ctx, int empNumber);
		ExtendedTerminalConfiguration GetExtendedTerminalConfiguration(BLRequestContext ctx, int empNumber, string terminalID);
		Item GetItemByItemCode(BLRequestContext ctx, string itemCode);
		List<PDCMaterial> GetMaterialsForOperation(BLRequestContext ctx, string operationID, string workCenterCode, PDCPostingCodes postingCode, decimal completedQuantity, decimal rejectedQuantity);
		Operation GetOperationByID(BLRequestContext ctx, string operationID);
		Operation GetOperationByIDQC(BLRequestContext ctx, string operationID);
		List<PDCProduct> GetProductsForOperation(BLRequestContext ctx, string operationID, string workCenterCode, PDCPostingCodes postingCode, decimal completedQuantity, decimal rejectedQuantity);
		Reason GetReason(BLRequestContext ctx, string reasonCode);
		SerialBatchItem GetSerialNumberForItem(BLRequestContext ctx, string itemCode, string serialNumber);
		SerialBatchItem GetSerialNumberForItem(BLRequestContext ctx, string itemCode, string serialBatchNumber, string warehouseCode);
		DateTime? GetServerTime(BLRequestContext ctx);
		List<SerialShippingContainer> GetSSCCByStorageLocationCode(BLRequestContext ctx, string storageLocationCode);
		AdminInfo GetStartUpConfiguration(BLRequestContext ctx);
		BusinessPartner GetSupplierBySupplierCodeAndOperationID(BLRequestContext ctx, string supplierCode, string operationID);
		WorkCenter GetWorkCenterByWorkCenterCode(BLRequestContext ctx, string workCenterCode);
		WorkCenter GetWorkCenterByWorkCenterCodeAndFeature(BLRequestContext ctx, string workCenterCode, string feature);
		Response JobQuantitiesUserQuery(BLRequestContext ctx, int queryType, int empNumber, string productionOrderOperationID, decimal quantity, decimal rejectedQuantity, PDCPostingCodes postingCode, int p7, string workCenterCode, string terminalID);
		bool? PDCBookingHasSetup(BLRequestContext ctx, string operationCode, string workCenterCode);
		bool? PDCBookingHasSetupOpen(BLRequestContext ctx, string operationCode, string workCenterCode);
		void PerfomLoginOrLogout(BLRequestContext ctx, PTMRecord ptmRecord);
		void PostQCParameterJournals(BLRequestContext ctx, QCJournalHead qcJournal);
		List<Delivery> QueryAllDeliveriesForOperationAndSupplier(BLRequestContext ctx, string operationID, string supplierCode);
		List<Employee> QueryAllEmployeesForOperation(BLRequestContext ctx, string operationID);
		List<Reason> QueryAllReasons(BLRequestContext ctx);
		List<BusinessPartner> QueryAllSuppliersForOperation(BLRequestContext ctx, string operationID);
		List<BatchAttribute> QueryBatchAttributesForItemAndBatch(BLRequestContext ctx, string itemCode, string serialBatchNumber);
		List<OperationParameter> QueryOperationParameters(BLRequestContext ctx, string operationID);
		List<Operation> QueryOperationsForProductionMonitor(BLRequestContext ctx);
		List<OperationToQC> QueryOperationsToQC(BLRequestContext ctx);
		List<PDCBooking> QueryPDCBookingsByManyParameters(BLRequestContext ctx, string operationID, string workCenterCode, int empNumber, DateTime dateFrom, DateTime dateTo, bool unapproved, bool approved, bool rejected, bool processed, bool error, int productionOrder);
		List<KeyValuePair<string, decimal>> QueryPersonalDurationFactors(BLRequestContext ctx, int p1, int empNumber, string productionOrderOperationIDs, string workCenterCodes, string completedQuantities, string rejectedQuantities, string terminalID);
		List<PTMLog> QueryPTMLog(BLRequestContext ctx, int empNumber);
		List<WCJItem> QueryWCJItems(BLRequestContext ctx);
		List<WCJReason> QueryWCJReasons(BLRequestContext ctx, string p1);
		List<WCTItem> QueryWCTItems(BLRequestContext ctx);
		List<WCTTicketType> QueryWCTTickets(BLRequestContext ctx, string p1);
		object Quit(BLRequestContext ctx);
		Response StartNewOperationUserQuery(BLRequestContext ctx, int queryType, int empNumber, string scannedOperationID, bool signal, string terminalID);
		UserPrintingResults UserPrinting(BLRequestContext ctx, UserPrintingRequest printData);
		SerialShippingContainer ValidateExistingSSCC(BLRequestContext ctx, string sscc);
	}
}
