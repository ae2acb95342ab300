/*
 * Declares the handlers for a product screen that books good and rejected quantities against a bin
 * location and an SSCC. Most members return nothing. The value-returning ones check a bin location
 * code and resolve a bin location or SSCC from text, or supply a default bin location.
 */
using System;

namespace PeltaLio.EventInterfaces
{
    public interface IProductsAdvEvents
    {
        void OnCancelPressed();                  
        void OnDonePressed();        
        void OnFocusedProductChanged(BXPPSMobilePDCData.PDCProduct product);        
        void OnLoad();
        void OnTextProductScanned(string productCode);
        void OnTimeOut();
        void OnUnload();
        /// <summary>
        /// Takes both quantities, the bin location and the SSCC in one call rather than one call
        /// per field.
        /// </summary>
        void OnUpdateSelectedItem(decimal quantity, decimal rejectedQuantity, BXPPSMobilePDCData.BinLocation binLocation, BXPPSMobilePDCData.SerialShippingContainer sscc);
        bool OnBinLocationValidate(string binLocationCode);
        BXPPSMobilePDCData.BinLocation GetBinLocationByCode(string binLocationCode);
        BXPPSMobilePDCData.BinLocation GetDefaultBinLocation();
        void OnBinLocationCFLClicked();
        void OnSerialBatchPressed();
        /// <summary>
        /// The rejected quantity is written with the System.Decimal alias, which is the same type
        /// as decimal.
        /// </summary>
        void OnQuantityScanned(decimal quantity, Decimal rejectedQuantity);
        void OnBinLocationScanned(BXPPSMobilePDCData.BinLocation binLocation);
        void OnBinLocationButtonPressed();
        void ShowMessageInvalidBinLocationScanned(string binLocationCode);
        void OnSSCCCFLClicked();
        void OnSSCCScanned(BXPPSMobilePDCData.SerialShippingContainer sscc);
        BXPPSMobilePDCData.SerialShippingContainer GetSSCCByCode(string sscc);
    }
}
