/*
 * Backs a screen where the quantity of the material held in AL.SerialBatchPickerCurrentMaterial is
 * split across bin locations, so that material must be set before the screen loads, as
 * MaterialsAdvEvents.OnBinLocationButtonPressed does. Scanning a bin code either overwrites the
 * quantity of the matching entry in the material's BinLocations or adds a new entry carrying the
 * available quantity from PDCService. Selecting an entry and then changing the quantity edits that
 * entry. AL.SelectedPDCBinLocation marks the entry Delete removes, while SelectedBinLocation marks
 * the one quantity edits go to. Confirming checks the total, overbooking and warehouses before
 * closing.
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
	public class MaterialBinLocationPickerAdvEvents : EventsBase, IMaterialBinLocationPickerAdvEvents
	{
		protected IMaterialBinLocationPickerAdvScreen Screen
		{
			get { return (IMaterialBinLocationPickerAdvScreen)base.Screen; }
		}

		public MaterialBinLocationPickerAdvEvents(IMaterialBinLocationPickerAdvScreen screen)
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

				Screen.UpdateQuantityFields(0, (int)AL.SerialBatchPickerCurrentMaterial.Quantity, AL.SerialBatchPickerCurrentMaterial.InventoryUoM);

				Screen.ScreenState = AL.GetScreenStateForCurrentPDCbooking();

				if (AL.CurrentPDCBookingBookingMode == BookingMode.View)
					Screen.DisableControlsInViewMode();

				Screen.SetListDataSource(AL.SerialBatchPickerCurrentMaterial.BinLocations);
				Screen.SetInformationTextBoxes(AL.SerialBatchPickerCurrentMaterial, AL.CurrentPDCBooking);

				Screen.SetBinLocation(AL.SerialBatchPickerCurrentMaterial.BinLocationName);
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
					// Outside view mode the bin quantities must add up exactly to the material
					// quantity: 10 against bins of 4 and 5 gives 9, so the error is shown and the
					// screen stays open. In view mode this check is skipped, but the checks below
					// still run.
					if (AL.SerialBatchPickerCurrentMaterial.Quantity != AL.SerialBatchPickerCurrentMaterial.BinLocations.Sum(s => s.Quantity))
					{
						ShowErrorMessage("NonSerialBatchQuantityError", AL.SerialBatchPickerCurrentMaterial.ItemCode);
						return;
					}
				}

				foreach (PDCBinLocation binLocation in AL.SerialBatchPickerCurrentMaterial.BinLocations)
				{
					if (binLocation.Quantity > binLocation.UI_AvailableQuantity)
					{
						// With permission 1 each over-booked bin gets a warning and the loop goes
						// on; with 0 the first one stops confirmation; any other value lets it
						// pass without a message.
						if (AL.Configuration.PDCOverbookingPermission == 1)
						{
							ShowWarningMessage("BookedQuantityExceedsAvailableQuantity", binLocation.BinLocationName);
						}
						else if (AL.Configuration.PDCOverbookingPermission == 0)
						{
							ShowErrorMessage("BookedQuantityExceedsAvailableQuantity", binLocation.BinLocationName);
							return;
						}
					}
				}

				// A false result keeps the screen open.
				if (!AL.CheckBinLocationsHaveSameWarehouse(AL.SerialBatchPickerCurrentMaterial.BinLocations))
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
				// AL.SelectedPDCBinLocation is set by OnSelectBinLocation and by adding a scanned
				// bin, so one of them must happen before Delete.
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
	
				foreach (PDCBinLocation bl in AL.SerialBatchPickerCurrentMaterial.BinLocations)
				{
					// Matching is an exact, case-sensitive string comparison, and the scanned
					// quantity replaces the old one rather than adding to it: scanning A1 with 3
					// when it holds 5 leaves 3. This path returns before the bin field is cleared.
					if (bl.BinLocationName == binLocation)
					{
						bl.Quantity = quantity;
	
						Screen.SelectBinLocation(bl);
						UpdateQuantityFields();

						return;
					}
				}
				decimal availableQty;

				availableQty = 0.0M;

				// Available stock is looked up for this item, its warehouse and the scanned bin,
				// and is stored on the new entry below.
				using (PDCService pdcService = new PDCService())
					availableQty = pdcService.Instance.GetBinLocationAvailableQuantityByCode(BLRequestCtx, AL.SerialBatchPickerCurrentMaterial.ItemCode, AL.SerialBatchPickerCurrentMaterial.WarehouseCode, binLocation).Value;

				PDCBinLocation binLocationPDCEx = new PDCBinLocation();
			
				binLocationPDCEx.BinLocation = dbBinLocation.InternalNumber;
				binLocationPDCEx.BinLocationName = dbBinLocation.BinLocationCode;
				binLocationPDCEx.Name = binLocationPDCEx.Code = "";
				// When prefill is on, the scanned quantity is ignored: with 12 available and 3
				// scanned, the entry gets 12; otherwise it gets 3.
				binLocationPDCEx.Quantity = AL.Configuration.PDCPreFillBinLocationAvailableQuantities ? availableQty : quantity;

				// OnProcessSelectedBinLocations compares each entry's Quantity with this value for
				// its overbooking check.
				binLocationPDCEx.UI_AvailableQuantity = availableQty;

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
			// Both totals are cast to int, which drops fractions: entries of 2.5 and 1.25 show as
			// 3 picked.
			Screen.UpdateQuantityFields(
				(int)AL.SerialBatchPickerCurrentMaterial.BinLocations.Sum(s => s.Quantity),
				(int)AL.SerialBatchPickerCurrentMaterial.Quantity,
				AL.SerialBatchPickerCurrentMaterial.InventoryUoM);
		}

		public void OnBinLocationCFLClicked()
		{
			try
			{
				// Offers every bin location from AL, with the bin field's current text passed in
				// as the current value.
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
				// An empty code falls back to the bin location already stored on the material.
				return AL.GetBinLocationByCode(AL.SerialBatchPickerCurrentMaterial.BinLocationName);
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
				// recomputed at once, so the totals follow every edit.
				SelectedBinLocation.Quantity = qty;

				UpdateQuantityFields();
			}
		}
	}
}
