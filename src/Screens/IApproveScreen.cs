/*
 * Declares what an approval screen must expose to fill, clear and focus operation, employee and
 * work center fields. It also sets the date range, the unapproved flag and employee editability,
 * and binds bookings and employee names to lists. As an IChooserParent it also receives chooser
 * results.
 */
using System;
using System.Collections.Generic;

namespace PeltaLio.Screens
{
    /// <summary>
    /// IMScreenServices and IMScreenCustomizationServices are listed again even though
    /// IBXPPSMobilePDCScreenBase already inherits both. Repeating them adds no members.
    /// </summary>
    public interface IApproveScreen : IBXPPSMobilePDCScreenBase, AppLogicBaseInterfaces.IMScreenServices, AppLogicBaseCustomization.IMScreenCustomizationServices, IChooserParent
    {
        void ClearOperationField();

        void FocusOnOperationField();

        void FillOperation(BXPPSMobilePDCData.Operation operation);

        void ClearEmployeeField();

        void FocusOnEmployeeField();

        void FillEmployee(BXPPSMobilePDCData.Employee employee);

        void ClearWorkCenterField();

        void FocusOnWorkCenterField();

        void FillWorkCenter(BXPPSMobilePDCData.WorkCenter workCenter);

        void SetPDCBookingDataSource(List<BXPPSMobilePDCData.PDCBooking> pdcBookings);

        void CloseScreen();

        void SetDateFromField(DateTime dateFrom);

        void SetDateToField(DateTime dateTo);

        void SetUnapprovedField(bool value);

        /// <summary>
        /// The parameter is named enabled, but the method controls whether the employee field can
        /// be edited.
        /// </summary>
        void SetEmployeeFieldEditable(bool enabled);

        void SetEmployeeNames(List<BXPPSMobilePDCData.Employee> employees);
    }
}
