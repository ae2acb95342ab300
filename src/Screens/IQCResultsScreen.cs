/*
 * Declares the contract for a results screen that shows an operation with its work center,
 * employee, supplier and delivery, the quantities, and a list of operation parameters.
 */
using System.Collections.Generic;
using BXPPSMobilePDCData;

namespace PeltaLio.Screens
{
    public interface IQCResultsScreen : IBXPPSMobilePDCScreenBase, AppLogicBaseInterfaces.IMScreenServices, AppLogicBaseCustomization.IMScreenCustomizationServices
    {
		void SetOperationField(Operation operation);
		void SetWorkCenterField(WorkCenter workCenter);
		void SetEmployeeField(Employee employee);
		/// <summary>
		/// Takes all three quantities so the screen shows good, rejected and repairable together.
		/// </summary>
		void SetQuantityField(decimal good, decimal rejected, decimal repairable);
		void SetUIFieldsInParameters(List<OperationParameter> parameters);
		void SetListValues(List<OperationParameter> parameters);
		void CloseScreen();
		/// <summary>
		/// Takes a single parameter, unlike SetUIFieldsInParameters and SetListValues, which each
		/// take the whole list.
		/// </summary>
		void RefreshParameter(OperationParameter parameter);
		void SetSupplierField(BusinessPartner supplier);
		void SetDeliveryField(Delivery delivery);
    }
}
