/*
 * Declares the contract for a screen with operation, delivery and supplier fields, each with
 * clear, focus and fill members, plus closing and taking a list of deliveries for names; a
 * supplier is passed as a BusinessPartner.
 */
using System.Collections.Generic;
using BXPPSMobilePDCData;

namespace PeltaLio.Screens
{
    public interface IQCOutsourcedOperationSelectionScreen : IBXPPSMobilePDCScreenBase, AppLogicBaseInterfaces.IMScreenServices, AppLogicBaseCustomization.IMScreenCustomizationServices, IChooserParent
    {
		void ClearOperationField();
		void FocusOnOperationField();
		void FillOperationField(Operation operation);
		void ClearDeliveryField();
		void FocusOnDeliveryField();
		void FillDeliveryfield(Delivery delivery);
		void ClearSupplierField();
		void FocusOSupplierField();
		void FillSupplierField(BusinessPartner supplier);
		void CloseScreen();
		void SetDeliveryNames(List<Delivery> deliveries);
    }
}
