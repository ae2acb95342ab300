/*
 * Backs a screen where the completed quantity of the product held in
 * AL.SerialBatchPickerCurrentProduct is split across bin locations, so that product must be set
 * before the screen loads. Scanning a bin code either overwrites the quantity of a matching entry
 * in the product's BinLocations or adds a new entry with the scanned quantity. Selecting an entry
 * and then changing the quantity edits it. AL.SelectedPDCBinLocation is the Delete target and
 * SelectedBinLocation the target of quantity edits. Confirming requires the entries to total
 * CompletedQuantity outside view mode and to share one warehouse; no available-stock lookup or
 * overbooking check happens here.
 */
using System;
using System.Linq;
using AppLogicBaseCustomization;
using AppLogicBaseInterfaces;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using BXPPSMobilePDCData;
using BXPPSMobilePDCServices;
using BxServiceCommon.Data;

namespace PeltaLio.Events
{
	public class ProductBinLocationPickerAdvEvents : EventsBase, IProductBinLocationPickerAdvEvents
	{
		protected IProductBinLocationPickerAdvScreen Screen
		{
			get { return (IProductBinLocationPickerAdvScreen)base.Screen; }
		}

		public ProductBinLocationPickerAdvEvents(IProductBinLocationPickerAdvScreen screen)
			: base(screen)
		{
		}

		[CustomExposedProperty("SelectedItem")]
		private PDCBinLocation SelectedBinLocation { get; set; }

		#region Overrides

		public override void OnLoad()
		{
			try
			{
				base.OnLoad();

				Screen.UpdateQuantityFields(0, (int)AL.SerialBatchPickerCurrentProduct.CompletedQuantity, AL.SerialBatchPickerCurrentProduct.InventoryUoM);

				Screen.ScreenState = AL.GetScreenStateForCurrentPDCbooking();

				if (AL.CurrentPDCBookingBookingMode == BookingMode.View)
					Screen.DisableControlsInViewMode();

				Screen.SetListDataSource(AL.SerialBatchPickerCurrentProduct.BinLocations);
				Screen.SetInformationTextBoxes(AL.SerialBatchPickerCurrentProduct, AL.CurrentPDCBooking);

				Screen.SetBinLocation(AL.SerialBatchPickerCurrentProduct.BinLocationName);
				// Replaces the zero picked total shown at the start of loading with the sum
				// already held in BinLocations.
				UpdateQuantityFields();
			}
			catch (Exception ex)
			{
				UI.HandleException(ex);
			}
		}

		public override void OnUnload()
		{
			try
			{
				base.OnUnload();
			}
			catch (Exception ex)
			{
				UI.HandleException(ex);
			}
		}

		#endregion Overrides

		public void OnCancelPressed()
		{
			try
			{				
				Screen.CloseScreen();
			}
			catch (Exception ex)
			{
				UI.HandleException(ex);
			}
		}

		public void OnProcessSelectedBinLocations()
		{
			try
			{
				if (AL.CurrentPDCBookingBookingMode != BookingMode.View)
				{
					// Outside view mode the entries must add up exactly to CompletedQuantity: 8
					// against bins of 5 and 2 gives 7, so the error is shown and the screen stays
					// open. View mode skips this check but still checks warehouses.
					if (AL.SerialBatchPickerCurrentProduct.CompletedQuantity != AL.SerialBatchPickerCurrentProduct.BinLocations.Sum(s => s.Quantity))
					{
						ShowErrorMessage("NonSerialBatchQuantityError", AL.SerialBatchPickerCurrentProduct.ProductCode);
						return;
					}
				}

				// A false result keeps the screen open.
				if (!AL.CheckBinLocationsHaveSameWarehouse(AL.SerialBatchPickerCurrentProduct.BinLocations))
					return;

				Screen.CloseScreen();
			}
			catch (Exception ex)
			{
				UI.HandleException(ex);
			}
		}

		public void OnDeletePressed()
		{
			try
			{
				if (AL.SelectedPDCBinLocation == null)
				{
					ShowErrorMessage("YouShouldPickAnItemFirst");
					return;
				}

				Screen.RemoveBinLocationItem(AL.SelectedPDCBinLocation);
				UpdateQuantityFields();
			}
			catch (Exception ex)
			{
				UI.HandleException(ex);
			}
		}

		public void OnBinLocationScanned(string binLocation, decimal quantity)
		{
			if (string.IsNullOrEmpty(binLocation))
				return;

			try
			{
				BinLocation dbBinLocation = AL.GetBinLocationByCode(binLocation);
				// An empty BinLocationCode on the returned object is treated as an unknown code.
				if (string.IsNullOrEmpty(dbBinLocation.BinLocationCode))
				{
					ShowErrorMessage("BinLocationDoesNotExist", binLocation);
					return;
				}

				foreach (PDCBinLocation bl in AL.SerialBatchPickerCurrentProduct.BinLocations)
				{
					// Matching is an exact, case-sensitive string comparison, and the scanned
					// quantity replaces the old one: scanning B2 with 4 when it holds 6 leaves 4.
					// This path returns before the bin field is cleared.
					if (bl.BinLocationName == binLocation)
					{
						bl.Quantity = quantity;
	
						Screen.SelectBinLocation(bl);
						UpdateQuantityFields();

						return;
					}
				}

				PDCBinLocation binLocationPDCEx = new PDCBinLocation();

				binLocationPDCEx.BinLocation = dbBinLocation.InternalNumber;
				binLocationPDCEx.BinLocationName = dbBinLocation.BinLocationCode;
				binLocationPDCEx.Name = binLocationPDCEx.Code = "";
				// New entries always take the scanned quantity; there is no prefill from available
				// stock on this screen.
				binLocationPDCEx.Quantity = quantity;

				// Makes the new entry the target of Delete without going through
				// OnSelectBinLocation, so SelectedBinLocation still points at the previously
				// selected entry.
				AL.SelectedPDCBinLocation = binLocationPDCEx;

				Screen.AddBinLocationItem(binLocationPDCEx);
				UpdateQuantityFields();

				Screen.ClearBinLocationField();
			}
			catch (Exception ex)
			{
				UI.HandleException(ex);
			}
		}

		private void UpdateQuantityFields()
		{
			// Both totals are cast to int, which drops fractions: entries of 1.5 and 1.75 show as
			// 3 picked.
			Screen.UpdateQuantityFields(
				(int)AL.SerialBatchPickerCurrentProduct.BinLocations.Sum(s => s.Quantity),
				(int)AL.SerialBatchPickerCurrentProduct.CompletedQuantity,
				AL.SerialBatchPickerCurrentProduct.InventoryUoM);
		}

		public void OnBinLocationCFLClicked()
		{
			try
			{
				UI.NewSimpleChooserScreen(Screen, AL.GetAllBinLocations(), Screen.GetBinLocation(), SimpleChooserKind.Warehouse, SimpleChooserKind.Warehouse.ToString());
			}
			catch (Exception ex)
			{
				UI.HandleException(ex);
			}
		}

		public BinLocation GetBinLocationByCode(string binLocationCode)
		{
			if (string.IsNullOrEmpty(binLocationCode))
			{
				// An empty code falls back to the bin location already stored on the product.
				return AL.GetBinLocationByCode(AL.SerialBatchPickerCurrentProduct.BinLocationName);
			}
			else
				return AL.GetBinLocationByCode(binLocationCode);
		}

		public bool OnBinLocationValidate(string binLocationCode)
		{
			// Only null is rejected; an empty string passes.
			return binLocationCode != null;
		}

		public void OnSelectBinLocation(PDCBinLocation pdcBinLocation)
		{
			// Sets both selections: the AL one drives Delete, and the local property receives
			// later quantity edits.
			AL.SelectedPDCBinLocation = pdcBinLocation;

			// Here Set the quantity field of the Quantity UI
			// using the Selected PDC Bin Location.
			SelectedBinLocation = pdcBinLocation;
			Screen.SetQuantityField(pdcBinLocation.Quantity);
		}

		public void OnQuantityChanged(decimal qty)
		{
			// Here get the selected bin location object
			// and set the Quantity for later confirmation.
			if (SelectedBinLocation != null)
			{
				// With nothing selected the change is dropped; otherwise the picked total is
				// recomputed at once.
				SelectedBinLocation.Quantity = qty;

				UpdateQuantityFields();
			}
		}
	}
}
