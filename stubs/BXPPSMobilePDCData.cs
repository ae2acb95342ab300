// Stand-in for the outside assembly BXPPSMobilePDCData: plain data types with only the members PeltaLio uses.
using System;
using System.Collections.Generic;

namespace BXPPSMobilePDCData
{
	public class BatchAttribute
	{
		public string AttributeName { get; set; }
		public string Code { get; set; }
		public DateTime DateTimeValue { get; set; }
		public double DoubleValue { get; set; }
		public bool HasValue { get; set; }
		public int IntValue { get; set; }
		public bool IsBatchUDF { get; set; }
		public bool IsRequired { get; set; }
		public bool IsSAPAttribute { get; set; }
		public bool IsWMSAttribute { get; set; }
		public string ItemCode { get; set; }
		public string Name { get; set; }
		public string PDCBookingCode { get; set; }
		public string SAPAttributeFieldName { get; set; }
		public string SerialBatchNumber { get; set; }
		public string StringValue { get; set; }
		public string UI_DisplayedAttributeValue { get; set; }
		public List<BatchAttributeValidValue> ValidValues { get; set; } = new List<BatchAttributeValidValue>();
		public string WMSAttributeCode { get; set; }
		public BatchAttributeTypeWMSConvertor WMSAttributeConvertor { get; set; }
	}

	public enum BatchAttributeTypeWMSConvertor { Date, Decimal, Integer, List, None, String }

	public class BatchAttributeValidValue
	{
		public string Key { get; set; }
		public string Value { get; set; }
	}

	public class BinLocation : ISimpleChooserItem
	{
		public string BinLocationCode { get; set; }
		public int InternalNumber { get; set; }
		public string WarehouseCode { get; set; }
		public string UICode { get { return BinLocationCode; } }
		public string UIName { get { return WarehouseCode; } }
	}

	public class BusinessPartner : ISimpleChooserItem
	{
		public string Code { get; set; }
		public string Name { get; set; }
		public string UICode { get { return Code; } }
		public string UIName { get { return Name; } }
	}

	public class Configuration
	{
		public string EmployeeCodeField { get; set; }
		public bool EnablePDCBatchAttributes { get; set; }
		public bool EnforcePlannedSetups { get; set; }
		public int GlobalIdleTimeout { get; set; }
		public int GlobalScreenTimeout { get; set; }
		public bool IsPartialBookAndStayEnabled { get; set; }
		public bool LegacyModeEnabled { get; set; }
		public bool LoginTextIsPasswordProtected { get; set; }
		public bool NoRealTimeBooking { get; set; }
		public bool PDCCanInsertNewMaterialsIntoPOs { get; set; }
		public bool PDCEnabled { get; set; }
		public bool PDCForceEnterMaterialSerialBatchQuantities { get; set; }
		public bool PDCForceEnterProductSerialBatchQuantities { get; set; }
		public bool PDCLogoutAfterBooking { get; set; }
		public int PDCOverbookingPermission { get; set; }
		public bool PDCPreFillBinLocationAvailableQuantities { get; set; }
		public bool PDCPreFillPlannedByProductQuantities { get; set; }
		public bool PDCPreFillPlannedMaterialQuantities { get; set; }
		public bool PDCSkipByProductQuantitiesScreen { get; set; }
		public bool PDCSkipMaterialQuantitiesScreen { get; set; }
		public bool PDCSkipMaterialSerialBatchQuantitiesScreen { get; set; }
		public bool PDCSkipProductSerialBatchQuantitiesScreen { get; set; }
		public int PTMAutomaticEntryCorrectionDuration { get; set; }
		public int PTMAutomaticEntryCorrectionInterval { get; set; }
		public bool PTMDisableLeaveOnPendingOperations { get; set; }
		public bool PTMEnableAutomaticEntryCorrection { get; set; }
		public bool PTMEnabled { get; set; }
		public bool PTMEnforceInOutBookings { get; set; }
		public bool PTMReasonMandatoryOnLogout { get; set; }
		public bool QCEnabled { get; set; }
		public bool SetupBookingsEnabled { get; set; }
		public bool UpdateablePDCBatchAttributes { get; set; }
		public bool WCJEnabled { get; set; }
		public bool WCTEnabled { get; set; }
		public bool WMEnabled { get; set; }
	}

	public class Delivery : ISimpleChooserItem
	{
		public int DocEntry { get; set; }
		public string UICode { get { return DocEntry.ToString(); } }
		public string UIName { get { return DocEntry.ToString(); } }
	}

	public class Employee : ISimpleChooserItem
	{
		public bool CanApproveJobs { get; set; }
		public bool CanUsePDCTerminal { get; set; }
		public bool CanUsePTMTerminal { get; set; }
		public bool CanUseQCTerminal { get; set; }
		public bool CanUseWMTerminal { get; set; }
		public int EmpNumber { get; set; }
		public string FirstName { get; set; }
		public bool IsWorkcenterAdmin { get; set; }
		public string LastName { get; set; }
		public int MaximumParallelOperations { get; set; }
		public string UICode { get { return EmpNumber.ToString(); } }
		public string UIName { get { return FirstName + " " + LastName; } }
	}

	public class ExtendedTerminalConfiguration
	{
		public string BinLocationName { get; set; }
		public bool BinLocationSelectFromList { get; set; }
		public bool CommentVisible { get; set; }
		public bool IsCompletedEditable { get; set; }
		public bool ManualJobDuration { get; set; }
		public bool OperationSelectFromList { get; set; }
		public bool OutsourcedOperations { get; set; }
		public bool RejectedQuantity { get; set; }
		public bool SimpleJobCompletion { get; set; }
		public bool SimpleJobCompletionOnly { get; set; }
		public string WorkCenter { get; set; }
		public bool WorkCenterModification { get; set; }
		public bool ZeroByProductQuantity { get; set; }
	}

	public interface ISimpleChooserItem
	{
		string UICode { get; }
		string UIName { get; }
	}

	public class Item
	{
		public string Code { get; set; }
		public string DefaultWarehouseCode { get; set; }
		public bool IsSerial { get; set; }
		public string Name { get; set; }
		public string UoM { get; set; }
		public bool isBatch { get; set; }
	}

	public class Operation
	{
		public string Code { get; set; }
		public string Feature { get; set; }
		public bool IsOutsourced { get; set; }
		public bool IsPDCEnabled { get; set; }
		public bool IsPMXManagedWarehouse { get; set; }
		public decimal JobTimeInSeconds { get; set; }
		public PDCPostingCodes LastPDCBookingCode { get; set; }
		public string LastPDCBookingComment { get; set; }
		public DateTime LastPDCBookingDate { get; set; }
		public string LastPDCBookingID { get; set; }
		public TimeSpan LastPDCBookingTime { get; set; }
		public string LastPDCBookingWorkCenter { get; set; }
		public string MainProductCode { get; set; }
		public string MainProductName { get; set; }
		public string MainProductUoM { get; set; }
		public decimal OpenQuantity { get; set; }
		public string OperationCode { get; set; }
		public string OperationName { get; set; }
		public string PreferredWorkCenter { get; set; }
		public string ProdOrderOutputLocationCode { get; set; }
		public int ProductionOrderDocEntry { get; set; }
		public string ProductionOrderDocNum { get; set; }
		public string ScannedOperationID { get; set; }
		public decimal SetupTimeInSeconds { get; set; }
	}

	public class OperationParameter
	{
		public bool IsProcessed { get; set; }
		public bool Mandatory { get; set; }
		public OperationParameterType Type { get; set; }
		public List<OperationParameterValidValue> ValidValues { get; set; } = new List<OperationParameterValidValue>();
		public string Value { get; set; }
	}

	public enum OperationParameterType {  }

	public class OperationParameterValidValue
	{
	}

	public class OperationToQC
	{
		public int DeliveryDocNum { get; set; }
		public int EmployeeId { get; set; }
		public bool IsInhouse { get; set; }
		public int ProductionOrderDocEntry { get; set; }
		public string ProductionOrderOperationLineNum { get; set; }
		public string SupplierCode { get; set; }
		public string WorkCenterCode { get; set; }
	}

	public class PDCBinLocation
	{
		public int BinLocation { get; set; }
		public string BinLocationName { get; set; }
		public string Code { get; set; }
		public bool IsQuantityRejected { get; set; }
		public string Name { get; set; }
		public decimal Quantity { get; set; }
		public decimal UI_AvailableQuantity { get; set; }
	}

	public class PDCBooking
	{
		public bool ApprovalAccepted { get; set; }
		public bool ApprovalRejected { get; set; }
		public int BinLocation { get; set; }
		public string BinLocationName { get; set; }
		public List<PDCProduct> ByProducts { get; set; } = new List<PDCProduct>();
		public string Code { get; set; }
		public string Comment { get; set; }
		public decimal CompletedQuantity { get; set; }
		public DateTime Date { get; set; }
		public int EmployeeID { get; set; }
		public bool IsJobCompleted { get; set; }
		public bool IsModifiable { get; set; }
		public bool IsNew { get; set; }
		public bool IsPROHourPDCBooking { get; set; }
		public bool IsPmxManagedWarehouse { get; set; }
		public decimal MachineDuration { get; set; }
		public PDCProduct MainProduct { get; set; }
		public List<PDCMaterial> Materials { get; set; } = new List<PDCMaterial>();
		public string Name { get; set; }
		public bool NeedsApprove { get; set; }
		public string OperationCode { get; set; }
		public string OperationName { get; set; }
		public PDCPostingCodes PDCBookingCode { get; set; }
		public decimal PersonDuration { get; set; }
		public bool Processed { get; set; }
		public string ProductCode { get; set; }
		public string ProductName { get; set; }
		public int ProductionOrderDocEntry { get; set; }
		public string ProductionOrderDocNum { get; set; }
		public string ProductionOrderOperationID { get; set; }
		public decimal RejectedQuantity { get; set; }
		public string ScannedOperationID { get; set; }
		public TimeSpan Time { get; set; }
		public UserFieldValues UserFields { get; set; }
		public string WorkCenterCode { get; set; }
	}

	public class PDCMaterial
	{
		public int BinLocation { get; set; }
		public string BinLocationName { get; set; }
		public List<PDCBinLocation> BinLocations { get; set; } = new List<PDCBinLocation>();
		public string InventoryUoM { get; set; }
		public bool IsBatch { get; set; }
		public bool IsNew { get; set; }
		public bool IsSerial { get; set; }
		public string ItemCode { get; set; }
		public string ItemName { get; set; }
		public int MaterialType { get; set; }
		public decimal PlannedQuantity { get; set; }
		public string ProductionOrderOperationID { get; set; }
		public decimal Quantity { get; set; }
		public decimal QuantityBase { get; set; }
		public List<PDCSerialBatch> SerialBatchNumbers { get; set; } = new List<PDCSerialBatch>();
		public string WarehouseCode { get; set; }
	}

	public enum PDCPostingCodes { StartSetup, CompleteSetup, StartIdle, PartialSetup, PartialBooking, CompleteBooking }

	public class PDCProduct
	{
		public int BinLocation { get; set; }
		public string BinLocationName { get; set; }
		public List<PDCBinLocation> BinLocations { get; set; } = new List<PDCBinLocation>();
		public string Code { get; set; }
		public decimal CompletedQuantity { get; set; }
		public string InventoryUoM { get; set; }
		public bool IsBatch { get; set; }
		public bool IsMainProduct { get; set; }
		public bool IsSerial { get; set; }
		public bool IsUnfinishedProduct { get; set; }
		public int LUID { get; set; }
		public decimal PlannedQuantity { get; set; }
		public string ProductCode { get; set; }
		public int ProductionOrderProductLineID { get; set; }
		public decimal QuantityBase { get; set; }
		public decimal RejectedQuantity { get; set; }
		public string SSCC { get; set; }
		public List<PDCSerialBatch> SerialBatchNumbers { get; set; } = new List<PDCSerialBatch>();
		public string Warehouse { get; set; }
	}

	public class PDCSerialBatch
	{
		public List<BatchAttribute> BatchAttributes { get; set; } = new List<BatchAttribute>();
		public DateTime BestBeforeDate { get; set; }
		public int BinLocation { get; set; }
		public string BinLocationName { get; set; }
		public string Code { get; set; }
		public bool IsNew { get; set; }
		public bool IsQuantityRejected { get; set; }
		public bool IsSerial { get; set; }
		public string Name { get; set; }
		public decimal Quantity { get; set; }
		public string SSCC { get; set; }
		public string SerialBatchNumber { get; set; }
		public string SerialBatchNumber2 { get; set; }
		public string UI_RejectedString { get; set; }
		public decimal UI_TotalBatchQuantity { get; set; }
		public string UserField1Value { get; set; }
		public string UserField2Value { get; set; }
	}

	public class PTMLog
	{
	}

	public class PTMRecord
	{
		public bool Action { get; set; }
		public DateTime Date { get; set; }
		public int EmployeeID { get; set; }
		public string ReasonCode { get; set; }
		public string ReasonName { get; set; }
		public TimeSpan Time { get; set; }
	}

	public class QCJournalHead
	{
		public int DeliveryDocEntry { get; set; }
		public int EmployeeID { get; set; }
		public int InspectorID { get; set; }
		public bool IsInhouse { get; set; }
		public string OperationCode { get; set; }
		public string OperationID { get; set; }
		public List<OperationParameter> Parameters { get; set; } = new List<OperationParameter>();
		public decimal Quantity { get; set; }
		public QCResult Result { get; set; }
		public string WorkCenterCode { get; set; }
	}

	public enum QCResult { Good, Rejected, Repairable }

	public class Reason : ISimpleChooserItem
	{
		public string Code { get; set; }
		public string Name { get; set; }
		public string UICode { get { return Code; } }
		public string UIName { get { return Name; } }
	}

	public class Response
	{
		public string Error { get; set; }
		public bool Result { get; set; }
		public string Warning { get; set; }
	}

	public class SerialBatchItem
	{
		public decimal AvailableQuantity { get; set; }
		public string BinLocation { get; set; }
		public Dictionary<string, decimal> BinLocationList { get; set; } = new Dictionary<string, decimal>();
		public string Number { get; set; }
		public object Parent { get; set; }
		public decimal SelectedQuantity { get; set; }
		public decimal UI_AvailableQuantity { get; set; }
		public decimal UI_TotalQuantity { get; set; }
		public decimal UI_WholeQuantity { get; set; }
		public string Warehouse { get; set; }
	}

	public class SerialShippingContainer : ISimpleChooserItem
	{
		public int LUID { get; set; }
		public string SSCC { get; set; }
		public string UICode { get { return SSCC; } }
		public string UIName { get { return LUID.ToString(); } }
	}

	public class TransactionHeader
	{
	}

	public class BreakActiveOperationsResult
	{
		public int BrokenOperations { get; set; }
	}

	public class StringValueResult
	{
		public string Value { get; set; }
	}

	public class UserFieldValues
	{
		public List<string> Names { get; set; } = new List<string>();
		public List<object> Values { get; set; } = new List<object>();
	}

	public class WCJItem
	{
		public string Code { get; set; }
		public string Comment { get; set; }
		public DateTime Date { get; set; }
		public string EmployeeFirstName { get; set; }
		public int EmployeeID { get; set; }
		public string EmployeeLastName { get; set; }
		public string EntryTypeCode { get; set; }
		public bool IsClosed { get; set; }
		public string ReasonCode { get; set; }
		public TimeSpan Time { get; set; }
		public string WorkCenterCode { get; set; }
	}

	public class WCJReason
	{
		public string Code { get; set; }
		public string Name { get; set; }
	}

	public class WCTItem
	{
		public string Code { get; set; }
		public string Comment { get; set; }
		public DateTime Date { get; set; }
		public string EmployeeFirstName { get; set; }
		public int EmployeeID { get; set; }
		public string EmployeeLastName { get; set; }
		public string EntryTypeCode { get; set; }
		public bool IsClosed { get; set; }
		public TimeSpan Time { get; set; }
		public string WorkCenterCode { get; set; }
	}

	public class WCTTicketType
	{
		public string Code { get; set; }
	}

	public class WorkCenter : ISimpleChooserItem
	{
		public string BinLocationName { get; set; }
		public string Code { get; set; }
		public string Name { get; set; }
		public string UICode { get { return Code; } }
		public string UIName { get { return Name; } }
	}
}
