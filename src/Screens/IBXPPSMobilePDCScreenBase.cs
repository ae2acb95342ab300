/*
 * Shared screen base that adds time-out, close and a type query to both service interfaces.
 */
using AppLogicBaseCustomization;
using AppLogicBaseInterfaces;

namespace PeltaLio.Screens
{
    public interface IBXPPSMobilePDCScreenBase : IMScreenServices,IMScreenCustomizationServices
    {
        void OnTimeOut();
        void Close();
        System.Type GetType();
    }
}
