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
		void ApproveOrRejectPDCbooking(BLRequestContext ctx, PDCBooking currentPDCBooking);
		BreakActiveOperationsResult BreakActiveOperations(BLRequestContext ctx, int empNumber);
		bool? CheckOperationIsAlreadyStartedByEmployeeOnWorkCenter(BLRequestContext ctx, string scannedOperationID, int empNumber, string workCenterCode);
		bool? CheckOperationWasClosedAndFinished(BLRequestContext ctx, string scannedOperationID);
		void CheckPDCLicense(BLRequestContext ctx, string p1);
		void CheckPTMLicense(BLRequestContext ctx, string p1);
		void CheckQCLicense(BLRequestContext ctx, string p1);
		void CheckWCLicense(BLRequestContext ctx, string p1);
		void CreateOrUpdateWCJItem(BLRequestContext ctx, WCJItem selectedWorkCenterJournalEntry);
		object CreateOrUpdateWCTItem(BLRequestContext ctx, WCTItem selectedWorkCenterTicket);
		StringValueResult CreatePDCBookings(BLRequestContext ctx, List<PDCBooking> pdcBookings);
		UserQueryResults Customization_ExecuteUserQuery(BLRequestContext ctx, UserQueryRequest uqparams);
		Response ExecuteJobCompletionDefaultValueUserQuery(BLRequestContext ctx, int empNumber, string getTerminalID);
		Response ExecuteProductionOrderOperationSelectionUserQuery(BLRequestContext ctx, int p1, int empNumber, string p3, string p4, string getTerminalID);
		Response ExecuteUserIdentificationUserQuery(BLRequestContext ctx, int p1, int empNumber, string getTerminalID);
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
		Delivery GetDeliveryByNumberSupplierCodeAndOperationID(BLRequestContext ctx, int deliveryDocNum, string code, string code2);
		Employee GetEmployeeDetails(BLRequestContext ctx, string employeeID);
		Employee GetEmployeeDetailsForOperation(BLRequestContext ctx, string toString, string code);
		PTMRecord GetEmployeeLastPTMRecord(BLRequestContext ctx, int empNumber);
		ExtendedTerminalConfiguration GetExtendedTerminalConfiguration(BLRequestContext ctx, int p1, string getTerminalID);
		Item GetItemByItemCode(BLRequestContext ctx, string itemCode);
		List<PDCMaterial> GetMaterialsForOperation(BLRequestContext ctx, string code, string workCenterCode, PDCPostingCodes currentPDCBookingPostingCode, decimal completedQuantity, decimal rejectedQuantity);
		Operation GetOperationByID(BLRequestContext ctx, string operationID);
		Operation GetOperationByIDQC(BLRequestContext ctx, string productionOrderOperationLineNum);
		List<PDCProduct> GetProductsForOperation(BLRequestContext ctx, string code, string workCenterCode, PDCPostingCodes currentPDCBookingPostingCode, decimal completedQuantity, decimal rejectedQuantity);
		Reason GetReason(BLRequestContext ctx, string reasonCode);
		SerialBatchItem GetSerialNumberForItem(BLRequestContext ctx, string itemCode, string serialNumber);
		SerialBatchItem GetSerialNumberForItem(BLRequestContext ctx, string itemCode, string serialBatchNumber, string warehouseCode);
		DateTime? GetServerTime(BLRequestContext ctx);
		List<SerialShippingContainer> GetSSCCByStorageLocationCode(BLRequestContext ctx, string p1);
		AdminInfo GetStartUpConfiguration(BLRequestContext ctx);
		BusinessPartner GetSupplierBySupplierCodeAndOperationID(BLRequestContext ctx, string supplierCode, string code);
		WorkCenter GetWorkCenterByWorkCenterCode(BLRequestContext ctx, string workCenterCode);
		WorkCenter GetWorkCenterByWorkCenterCodeAndFeature(BLRequestContext ctx, string workCenterCode, string feature);
		Response JobQuantitiesUserQuery(BLRequestContext ctx, int p1, int empNumber, string productionOrderOperationID, decimal quantity, decimal rejectedQuantity, PDCPostingCodes pDCBookingCode, int p7, string workCenterCode, string getTerminalID);
		bool? PDCBookingHasSetup(BLRequestContext ctx, string operationCode, string workCenterCode);
		bool? PDCBookingHasSetupOpen(BLRequestContext ctx, string operationCode, string workCenterCode);
		void PerfomLoginOrLogout(BLRequestContext ctx, PTMRecord pr);
		void PostQCParameterJournals(BLRequestContext ctx, QCJournalHead qcJournal);
		List<Delivery> QueryAllDeliveriesForOperationAndSupplier(BLRequestContext ctx, string code, string code2);
		List<Employee> QueryAllEmployeesForOperation(BLRequestContext ctx, string code);
		List<Reason> QueryAllReasons(BLRequestContext ctx);
		List<BusinessPartner> QueryAllSuppliersForOperation(BLRequestContext ctx, string code);
		List<BatchAttribute> QueryBatchAttributesForItemAndBatch(BLRequestContext ctx, string productCode, string serialBatchNumber);
		List<OperationParameter> QueryOperationParameters(BLRequestContext ctx, string code);
		List<Operation> QueryOperationsForProductionMonitor(BLRequestContext ctx);
		List<OperationToQC> QueryOperationsToQC(BLRequestContext ctx);
		List<PDCBooking> QueryPDCBookingsByManyParameters(BLRequestContext ctx, string code, string code2, int empNumber, DateTime screenDateFrom, DateTime screenDateTo, bool screenUnapproved, bool screenApproved, bool screenRejected, bool screenProcessed, bool screenError, int screenProductionOrder);
		List<KeyValuePair<string, decimal>> QueryPersonalDurationFactors(BLRequestContext ctx, int p1, int empNumber, string productionorderdocentries, string workcentercodes, string completedquantities, string rejectedquantities, string getTerminalID);
		List<PTMLog> QueryPTMLog(BLRequestContext ctx, int empNumber);
		List<WCJItem> QueryWCJItems(BLRequestContext ctx);
		List<WCJReason> QueryWCJReasons(BLRequestContext ctx, string p1);
		List<WCTItem> QueryWCTItems(BLRequestContext ctx);
		List<WCTTicketType> QueryWCTTickets(BLRequestContext ctx, string p1);
		object Quit(BLRequestContext ctx);
		Response StartNewOperationUserQuery(BLRequestContext ctx, int p1, int empNumber, string scannedOperationID, bool signal, string terminalID);
		UserPrintingResults UserPrinting(BLRequestContext ctx, UserPrintingRequest printData);
		SerialShippingContainer ValidateExistingSSCC(BLRequestContext ctx, string sscc);
	}
}
