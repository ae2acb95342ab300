/*
 * Drives the materials list of the current PDC booking, AL.CurrentPDCBooking.Materials, around one
 * focused material kept in SelectedMaterial. Quantity and bin location scans both funnel through
 * OnUpdateSelectedItem into RefreshSelectedItem, which writes them onto that material and
 * refreshes the screen. Scanning an item code focuses a matching material or, when configuration
 * allows, adds a new one looked up through PDCService. The serial/batch and bin location buttons
 * hand the focused material object to a picker screen through AL.SerialBatchPickerCurrentMaterial.
 * Done validates serial and batch quantities, then either books at once or opens the confirmation
 * screen.
 */
using System;
using System.Collections.Generic;
using AppLogicBaseCustomization;
using AppLogicBaseInterfaces;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using BXPPSMobilePDCData;
using BXPPSMobilePDCServices;
using BxServiceCommon.Data;

namespace PeltaLio.Events
{
	public class MaterialsAdvEvents : EventsBase, IMaterialsAdvEvents
	{
		protected IMaterialsAdvScreen Screen
		{
			get { return (IMaterialsAdvScreen)base.Screen; }
		}

		[CustomExposedProperty("SelectedItem")]
		private PDCMaterial SelectedMaterial { get; set; }

		public MaterialsAdvEvents(IMaterialsAdvScreen screen)
			: base(screen)
		{
		}

		#region Overrides

		public override void OnLoad()
		{
			try
			{
				base.OnLoad();

				Screen.ScreenState = AL.GetScreenStateForCurrentPDCbooking();

				if (AL.CurrentPDCBookingBookingMode == BookingMode.View)
					Screen.DisableControlsInViewMode();

				// The list is bound together with AL.SelectedBinLocation, which also serves as the
				// fallback bin in GetBinLocationByCode.
				Screen.SetListDataSource(AL.CurrentPDCBooking.Materials, AL.SelectedBinLocation);
				Screen.SetInformationTextBoxes(AL.CurrentPDCBooking);

				if (AL.SelectedBinLocation != null)
					Screen.SetBinLocation(AL.SelectedBinLocation.BinLocationCode);

				// The same setting makes OnSerialBatchPressed stop after its checks, so the button
				// state and the handler agree.
				Screen.SetSerialBatchButtonEnabled(!AL.Configuration.PDCSkipMaterialSerialBatchQuantitiesScreen);

				// The bin location field is disabled when AL reports a PMX-managed warehouse.
				Screen.SetBinLocationEnabled(!AL.IsPMXManagedWarehouse);
			}
			catch (Exception ex)
			{
				UI.HandleException(ex);
			}
		}

		/// <summary>
		/// The picker screens receive the same material objects, so refreshing here shows any
		/// changes they made once this screen is active again.
		/// </summary>
		public void OnActivate()
		{
			Screen.RefreshUIFields();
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

		public void OnUpdateSelectedItem(decimal quantity, BinLocation binLocation)
		{
			RefreshSelectedItem(quantity, binLocation);
		}

		private void RefreshSelectedItem(decimal quantity, BinLocation binLocation)
		{
			try
			{
				// Every path into this method needs a focused material; without one, the item code
				// field is reset and focus returns to it.
				if (SelectedMaterial == null)
				{
					ShowErrorMessage("PleaseSelectAMaterialFirst");
					Screen.ClearItemCodeField();
					Screen.FocusOnItemCodeField();
					return;
				}

				// Do not modify the quantity
				// if the type is -037
				if (SelectedMaterial.MaterialType == 3 &&
					SelectedMaterial.Quantity != quantity)
				{
					// For type 3, only a different quantity triggers the warning, and the old
					// quantity is kept; the bin location below is still applied. Example: quantity
					// 5 with 7 scanned gives a warning and stays 5.
					ShowWarningMessage("QuantityCanNotBeChanged");
				}
				else
					SelectedMaterial.Quantity = quantity;

				// A null bin location clears the assignment to 0 and null rather than leaving the
				// old one in place.
				if (binLocation != null)
				{
					SelectedMaterial.BinLocation = binLocation.InternalNumber;
					SelectedMaterial.BinLocationName = binLocation.BinLocationCode;
				}
				else
				{
					SelectedMaterial.BinLocation = 0;
					SelectedMaterial.BinLocationName = null;
				}

				// Clamps negative input: a scanned -2 is stored as 0.
				if (SelectedMaterial.Quantity < 0)
					SelectedMaterial.Quantity = 0;

				Screen.RefreshUIFields();
				Screen.UpdateMaterialOnScreen();

				// Resets the item code field after each update so the next scan starts empty.
				Screen.ClearItemCodeField();
				Screen.FocusOnItemCodeField();
			}
			catch (Exception ex)
			{
				UI.HandleException(ex);
			}
		}

		/// <summary>
		/// Returns true when the material's serial or batch numbers do not match its quantity, and
		/// in some batch cases shows a message as a side effect. For serials, the quantity is
		/// truncated to int and compared with the count: quantity 3 with two serial numbers returns
		/// true. Materials that are neither serial nor batch never need adjusting.
		/// </summary>
		private bool IsMaterialNeedSerialBatchAdjusting(PDCMaterial material)
		{
			// is the material a serial?
			if (material.IsSerial)
			{
				// if the material is serial then the number of the serial batch numbers must be equal to the quantity
				return (int)material.Quantity != material.SerialBatchNumbers.Count;
			}
			// is the material a batch?
			else if (material.IsBatch)
			{
				decimal serialBatchNumbersQtyTotal = 0;
				foreach (PDCSerialBatch serialBatch in material.SerialBatchNumbers)
				{
					serialBatchNumbersQtyTotal += serialBatch.Quantity;
				}
				
				// Over-allocated batches depend on PDCOverbookingPermission. With batches of 4 and
				// 3 against a quantity of 6, permission 1 warns and returns false, and 0 shows an
				// error and returns true. Any other value falls through to the equality test,
				// which also returns true because 7 differs from 6.
				if(serialBatchNumbersQtyTotal > material.Quantity)
				{
					if (AL.Configuration.PDCOverbookingPermission == 1)
					{
						ShowWarningMessage("QuantityExceedsBookedQuantity", material.ItemCode);
						return false;
					}
					else if (AL.Configuration.PDCOverbookingPermission == 0)
					{
						ShowErrorMessage("QuantityExceedsBookedQuantity", material.ItemCode);
						return true;
					}
				}

				// the entered quantity must be equal to the sum of the quantities of the serial batch numbers.
				return serialBatchNumbersQtyTotal != material.Quantity;
			}
			else
				return false;
		}

		/// <summary>
		/// Prepares AL.SerialBatchPickerCurrentMaterial and a fresh AL.SerialBatchItems list, then
		/// opens the matching picker screen. The material is assigned by reference, so the picker
		/// works on the focused material itself.
		/// </summary>
		private void HandleSerialBatchAdjusting()
		{
			AL.SerialBatchPickerCurrentMaterial = SelectedMaterial;
			
			using (PDCService pdcService = new PDCService())
			{
				if (AL.SerialBatchPickerCurrentMaterial.IsSerial)
				{
					AL.SerialBatchItems = new List<SerialBatchItem>();

					foreach (PDCSerialBatch pdcSerBat in AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers)
					{
						// Makes one service call per recorded serial number. Serials the service
						// does not return are left out of AL.SerialBatchItems, and found ones get
						// their bin location written back onto the booking's serial entry.
						SerialBatchItem		 serialItem = pdcService.Instance.GetSerialNumberForItem(BLRequestCtx, AL.SerialBatchPickerCurrentMaterial.ItemCode,
															pdcSerBat.SerialBatchNumber, AL.SerialBatchPickerCurrentMaterial.WarehouseCode);

						if (serialItem != null) {
							AL.SerialBatchItems.Add(serialItem);

							BinLocation binLocation = AL.GetBinLocationByCode(serialItem.BinLocation);

							pdcSerBat.BinLocation = binLocation.InternalNumber;
							pdcSerBat.BinLocationName = binLocation.BinLocationCode;
						}
					}

					UI.NewMaterialSerialNumberPickerAdvScreen();
				}
				else if (AL.SerialBatchPickerCurrentMaterial.IsBatch)
				{
					AL.SerialBatchItems = new List<SerialBatchItem>();

					// With no batch numbers recorded, the service is not called and the picker
					// opens with an empty list.
					if (AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers.Count > 0)
					{						
						List<SerialBatchItem> batchItems = pdcService.Instance.GetBatchNumbersForItem(BLRequestCtx, AL.SerialBatchPickerCurrentMaterial.ItemCode,
															AL.SerialBatchPickerCurrentMaterial.WarehouseCode);

						Dictionary<string, SerialBatchItem> batchItemMappings = new Dictionary<string, SerialBatchItem>();

						// The mapping is keyed by batch Number, and lookups in it are
						// case-sensitive. A duplicate number makes Add throw, which ends in
						// UI.HandleException through OnSerialBatchPressed.
						foreach (SerialBatchItem batchItem in batchItems)
							batchItemMappings.Add(batchItem.Number, batchItem);

						foreach (PDCSerialBatch pdcSerBat in AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers)
						{
							if(batchItemMappings.ContainsKey(pdcSerBat.SerialBatchNumber))
							{
								SerialBatchItem	batchItem = batchItemMappings[pdcSerBat.SerialBatchNumber];

								// Combines the service's batch data with the bin and quantity
								// already stored on the booking, so earlier picks reappear; batch
								// numbers the service no longer returns are dropped.
								AL.SerialBatchItems.Add(new SerialBatchItem {
									AvailableQuantity = batchItem.AvailableQuantity,
									BinLocation		  = pdcSerBat.BinLocationName, // <-- Important
									BinLocationList	  = batchItem.BinLocationList,
									Number			  = batchItem.Number,
									Parent			  = batchItem.Parent,
									SelectedQuantity  = pdcSerBat.Quantity, // <-- Important
									Warehouse		  = batchItem.Warehouse
								});
							}
						}
					}

					UI.NewMaterialBatchNumberPickerAdvScreen();
				}
			}
		}

		public void OnFocusedMaterialChanged(PDCMaterial material)
		{
			try
			{
				// Keeps the focused material for later scans and shows its quantity and bin
				// location; the item code field is cleared so a new code can be scanned.
				SelectedMaterial = material;

				Screen.ClearItemCodeField();
				Screen.SetQuantityField(material.Quantity);
				Screen.SetBinLocation(material.BinLocationName);
			}
			catch (Exception ex)
			{
				UI.HandleException(ex);
			}
		}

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

		public void OnSerialBatchPressed()
		{
			try
			{
				if (SelectedMaterial == null)
				{
					ShowErrorMessage("PleaseSelectAMaterialFirst");
					Screen.ClearItemCodeField();
					Screen.FocusOnItemCodeField();
					return;
				}

				if (SelectedMaterial.IsBatch == false && SelectedMaterial.IsSerial == false)
				{
					ShowErrorMessage("ThisMaterialIsNotASerialNeitherABatchItem");
					Screen.ClearItemCodeField();
					Screen.FocusOnItemCodeField();
					return;
				}

				// With the setting on, the press ends silently after the checks above.
				if(!AL.Configuration.PDCSkipMaterialSerialBatchQuantitiesScreen)
					HandleSerialBatchAdjusting();
			}
			catch (Exception ex)
			{
				UI.HandleException(ex);
			}
		}

		public void OnDonePressed()
		{
			try
			{
				// Validation runs only when the booking is editable, the serial/batch screen is in
				// use and the force setting is on. It stops at the first material needing
				// adjustment, though warnings for earlier materials may already have been shown.
				if (AL.CurrentPDCBookingBookingMode != BookingMode.View && 
					!AL.Configuration.PDCSkipMaterialSerialBatchQuantitiesScreen &&
					AppLogic.Me.Configuration.PDCForceEnterMaterialSerialBatchQuantities)
				{
					// If the material is serial the number of the serial batch numbers must be equal to its quantity
					// If the material is batch the batch quantity must be equal to the sum of quantities of the serial batch numbers
					foreach (PDCMaterial material in AL.CurrentPDCBooking.Materials)
						if (IsMaterialNeedSerialBatchAdjusting(material))
						{
							ShowErrorMessage("SerialBatchQuantityError", material.ItemCode);
							return;
						}
				}

				// A partial book-and-stay booking is performed here directly; otherwise the
				// confirmation screen takes over.
				if (AL.IsPartialBookAndStay)
				{
					AL.PerformPDCBooking();
				}
				else
					UI.NewJobConfirmationScreen();
			}
			catch (Exception ex)
			{
				UI.HandleException(ex);
			}
		}

		public void OnTextItemScanned(string itemCode)
		{
			try
			{
				// An empty or null code is ignored.
				if (!String.IsNullOrEmpty(itemCode))
				{
					foreach (PDCMaterial material in AL.CurrentPDCBooking.Materials)
					{
						// there is already an item in the list with the scanned ItemCode
						if (material.ItemCode.ToUpper().Equals(itemCode.ToUpper()))
						{
							// Item codes are compared case-insensitively, and the first match is
							// focused without any service call.
							Screen.SelectItem(material);
							return;
						}
					}

					// it is possible insert new item in the list, the check is on the property
					// PDCCanInsertNewMaterialsIntoPOs from CONFIGURATION data
					if (AL.Configuration.PDCCanInsertNewMaterialsIntoPOs)
					{
						// we need check if the scanned code exist in SAP
						using (PDCService pdcService = new PDCService())
						{
							// The item must exist in the backend before it can be added; an
							// unknown code resets the field and shows an error.
							Item item = pdcService.Instance.GetItemByItemCode(BLRequestCtx, itemCode);
		
							if (item == null)
							{
								Screen.ClearItemCodeField();
								Screen.FocusOnItemCodeField();
								ShowErrorMessage("InvalidItemCode", itemCode);
								return;
							}
							else
							{
								// if it exists we need create an object from this type
								// and set the base quantity to 1
								PDCMaterial newMaterial = new PDCMaterial();
								newMaterial.InventoryUoM = item.UoM;
								newMaterial.IsNew = true;
								newMaterial.IsBatch = item.isBatch;
								newMaterial.IsSerial = item.IsSerial;
								newMaterial.ItemCode = item.Code;
								newMaterial.ItemName = item.Name;
								newMaterial.PlannedQuantity = 0;
								newMaterial.Quantity = 0;
								newMaterial.QuantityBase = 1;
								newMaterial.SerialBatchNumbers = new List<PDCSerialBatch>();
								newMaterial.WarehouseCode = item.DefaultWarehouseCode;
								// New materials get type 1, so the type 3 quantity lock in
								// RefreshSelectedItem does not apply to them. Quantity starts at 0
								// and must be scanned afterwards.
								newMaterial.MaterialType = 1;
								newMaterial.ProductionOrderOperationID = AL.CurrentPDCBooking.ProductionOrderOperationID;

								// finally, add it to the list as well select it.
								AL.CurrentPDCBooking.Materials.Add(newMaterial);
								// Adding the material to the booking's list first means Done
								// validates and books it along with the others.
								Screen.RefreshUIFieldsOfMaterial(newMaterial);
								Screen.SelectItem(newMaterial);
							}
						}
					}
					else
					{
						// Without insert permission, any code not already in the booking is
						// rejected.
						Screen.ClearItemCodeField();
						Screen.FocusOnItemCodeField();
						ShowErrorMessage("InvalidItemCode", itemCode);
					}
				}
			}
			catch (Exception ex)
			{
				UI.HandleException(ex);
			}
		}

		public BinLocation GetBinLocationByCode(string binLocationCode)
		{
			// An empty code resolves to AL.SelectedBinLocation, unlike the picker screens, which
			// fall back to the material's own bin.
			if (string.IsNullOrEmpty(binLocationCode))
			{
				return AL.SelectedBinLocation;
			}
			else
				return AL.GetBinLocationByCode(binLocationCode);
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

		public bool OnBinLocationValidate(string binLocationCode)
		{
			if (binLocationCode == null)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Keeps the material's current bin by resolving its BinLocationName again. An empty name
		/// resolves to AL.SelectedBinLocation, so a quantity scan on a material without a bin
		/// assigns that default bin.
		/// </summary>
		public void OnQuantityScanned(decimal quantity)
		{
			// With no material selected, RefreshSelectedItem asks for one.
			OnUpdateSelectedItem(quantity, GetBinLocationByCode(SelectedMaterial?.BinLocationName));
		}

		public void OnBinLocationScanned(BinLocation binLocation)
		{
			// Keeps the current quantity and replaces only the bin; a missing material passes 0,
			// which RefreshSelectedItem then rejects with its error.
			OnUpdateSelectedItem(SelectedMaterial?.Quantity ?? 0, binLocation);
		}

		public void OnBinLocationButtonPressed()
		{
			if (SelectedMaterial == null)
				ShowErrorMessage("PleaseSelectAMaterialFirst");
			else if (!SelectedMaterial.IsBatch && !SelectedMaterial.IsSerial)
			{
				// Only plain materials use the bin location picker, and because the material
				// object is shared, edits to its BinLocations there apply to it directly.
				AL.SerialBatchPickerCurrentMaterial = SelectedMaterial;
				UI.NewMaterialBinLocationPickerAdvScreen();
			}
			else
				ShowInformationMessage("ThisFunctionIsNotAvailableForSerialBatchItems");
		}

		public void ShowMessageInvalidBinLocationScanned(string binLocationCode)
		{
			ShowErrorMessage("BinLocationDoesNotExist", binLocationCode);
		}
	}
}
