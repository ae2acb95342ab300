/*
 * Runs the batch-number picker for one material line. It binds the candidate batches in
 * AL.SerialBatchItems, each with its own SelectedQuantity, next to the batches already booked on
 * AL.SerialBatchPickerCurrentMaterial. The user scans or selects a batch, which sets
 * AL.SelectedSerialBatchItem, and then adds to or overwrites that batch's quantity through
 * RefreshQuantity. On confirm the selections are validated against the material's quantity and
 * merged into its SerialBatchNumbers list. Every handler that can fail passes the exception to
 * UI.HandleException, so nothing escapes to the screen.
 */
using AppLogicBaseCustomization;
using BXPPSMobilePDCData;
using System;
using System.Collections.Generic;
using PeltaLio.Screens;

namespace PeltaLio.Events
{
	public class MaterialBatchNumberPickerEvents : EventsBase, EventInterfaces.IMaterialBatchNumberPickerEvents
	{
		/// <summary>
		/// Casts the base screen to the batch-picker interface; the constructor only accepts that
		/// interface, so the cast matches what was passed in.
		/// </summary>
		protected PeltaLio.Screens.IMaterialBatchNumberPickerScreen Screen
		{
			get { return (PeltaLio.Screens.IMaterialBatchNumberPickerScreen)base.Screen; }
		} 

		public MaterialBatchNumberPickerEvents(PeltaLio.Screens.IMaterialBatchNumberPickerScreen screen) : base(screen) { }

		/// <summary>
		/// Exposed to the screen as "SelectedItem"; OnSelectBatchNumber keeps it in step with
		/// AL.SelectedSerialBatchItem.
		/// </summary>
		[CustomExposedProperty("SelectedItem")]
		private SerialBatchItem SelectedBatch { get; set; }

		public override void OnLoad()
		{
			try
			{
				base.OnLoad();
				// Shows the summed selected quantity of all candidates against the material's
				// required quantity.
				Screen.UpdateQuantityFields(SelectedBatchItemsQuantity, AL.SerialBatchPickerCurrentMaterial.Quantity, AL.SerialBatchPickerCurrentMaterial.InventoryUoM);
				Screen.ScreenState = AL.GetScreenStateForCurrentPDCbooking();
				// The list gets both the candidate batches and the batches already booked on the
				// material.
				Screen.SetListDataSource(AL.SerialBatchItems, AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers);
				Screen.SetInformationTextBoxes(AL.SerialBatchPickerCurrentMaterial);
				// In view mode the controls are disabled, and OnProcessSelectedNumbers then skips
				// validation and all writes.
				if (AL.CurrentPDCBookingBookingMode == BookingMode.View) Screen.DisableControlsInViewMode();
			}
			catch (Exception ex) { UI.HandleException(ex); }
		}

		public override void OnUnload()
		{
            try { base.OnUnload(); }
            catch (Exception ex) { UI.HandleException(ex); }
		}

		public void OnProcessSelectedNumbers()
		{
			try
			{
				// A required quantity of 0 means no target. Example: required 10 and selected 7 is
				// an error; selected 12 is a warning that continues under permission 1, an error
				// that stops under permission 0, and silent under any other value.
				if (AL.CurrentPDCBookingBookingMode != BookingMode.View)
				{
					// Check inputs now
					if (SelectedBatchItemsQuantity < AL.SerialBatchPickerCurrentMaterial.Quantity &&
						AL.SerialBatchPickerCurrentMaterial.Quantity != 0)
					{
						ShowErrorMessage("SerialBatchQuantityError", AL.SerialBatchPickerCurrentMaterial.ItemCode);
						return;
					}

					if (SelectedBatchItemsQuantity > AL.SerialBatchPickerCurrentMaterial.Quantity && AL.SerialBatchPickerCurrentMaterial.Quantity != 0)
					{
						if (AL.Configuration.PDCOverbookingPermission == 1)
						{
							ShowWarningMessage("QuantityExceedsBookedQuantity", AL.SerialBatchPickerCurrentMaterial.ItemCode);
						}
						else if (AL.Configuration.PDCOverbookingPermission == 0)
						{
							ShowErrorMessage("QuantityExceedsBookedQuantity", AL.SerialBatchPickerCurrentMaterial.ItemCode);
							return;
						}
					}

					// With no target, the selected total becomes the quantity; for example, 0 with
					// 5 selected becomes 5.
					if (AL.SerialBatchPickerCurrentMaterial.Quantity == 0)
						AL.SerialBatchPickerCurrentMaterial.Quantity = SelectedBatchItemsQuantity;

					// deletedBatches starts as a copy of every booked entry. Each candidate with a
					// positive quantity either updates its booked entry and takes it off
					// deletedBatches, or is appended as a new entry. Example: booked A(3), B(2)
					// and selected A=4, C=1 gives A(4), C(1), and B is removed.
					var deletedBatches = new List<PDCSerialBatch>(AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers);
					var existingBatches = new Dictionary<string, PDCSerialBatch>();
					foreach (var existingBatch in AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers)
					{
						// Dictionary.Add throws on a repeated SerialBatchNumber; the handler
						// catches it and the screen stays open.
						existingBatches.Add(existingBatch.SerialBatchNumber, existingBatch);
					}
					foreach (var batch in AL.SerialBatchItems)
					{
						if (batch.SelectedQuantity > 0)
						{
							if (existingBatches.ContainsKey(batch.Number))
							{
								deletedBatches.Remove(existingBatches[batch.Number]);
								existingBatches[batch.Number].Quantity = batch.SelectedQuantity;
							}
							else
								AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers.Add(new PDCSerialBatch { Code="", Name="", IsNew = true, IsQuantityRejected = false, Quantity = batch.SelectedQuantity, IsSerial = false, SerialBatchNumber = batch.Number });
						}								
					}
					// Removal runs after the loop because changing SerialBatchNumbers while
					// enumerating it would throw.
					foreach (var item in deletedBatches)
					{
						AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers.Remove(item);
					}
				}

				// Runs in every booking mode, after any merge, just before the screen closes.
				AL.CollectPDCBinLocationsForCurrentMaterial();
				Screen.CloseScreen();
			}
			catch (Exception ex) { UI.HandleException(ex); }
		}

		public void OnBatchNumberScanned(string batchNumber)
		{
			try
			{
				// An empty scan is ignored with no message.
				if (string.IsNullOrEmpty(batchNumber))
					return;

				// The match is exact and case-sensitive; on a hit, focus moves to the quantity
				// field so the amount can be typed next.
				foreach (var batch in AL.SerialBatchItems)
				{
					if (batch.Number == batchNumber)
					{
						Screen.SelectSerialBatchItem(batch);
						Screen.ClearBatchNumberField();
						Screen.ClearBatchQuantityField();
						Screen.FocusOnBatchQuantityField();
						return;
					}
				}

				// No candidate matched, so the number field is cleared and refocused for a rescan.
				ShowErrorMessage("NoBatchNumberFoundForNumber", batchNumber);
				Screen.ClearBatchNumberField();
				Screen.FocusOnBatchNumberField();
			}
			catch (Exception ex) { UI.HandleException(ex); }
		}

		/// <summary>
		/// Recomputed on every read as the sum of SelectedQuantity over all candidates; an empty
		/// list gives 0.
		/// </summary>
		private decimal SelectedBatchItemsQuantity
		{
			get
			{
				var sum = new decimal();
				foreach(SerialBatchItem batch in AL.SerialBatchItems)
				{
					sum += batch.SelectedQuantity;
				}
				return sum;
			}
		}

		public void OnSelectBatchNumber(SerialBatchItem serialBatchItem)
		{
			try
			{
				// RefreshQuantity reads AL.SelectedSerialBatchItem, so this must run before
				// quantities can change.
				AL.SelectedSerialBatchItem = serialBatchItem;
				SelectedBatch = serialBatchItem;
			}
			catch (Exception ex) { UI.HandleException(ex); }
		}

		public void OnCancelPressed()
		{
			try { Screen.CloseScreen(); }
			catch (Exception ex) { UI.HandleException(ex); }
		}

		/// <summary>
		/// Adds to the selected batch's current quantity.
		/// </summary>
		public void OnAddQuantity(decimal quantity)
		{
			RefreshQuantity(quantity, false);
		}

		/// <summary>
		/// Replaces the selected batch's current quantity.
		/// </summary>
		public void OnUpdateQuantity(decimal quantity)
		{
			RefreshQuantity(quantity, true);
		}

		private void RefreshQuantity(decimal quantity, bool isForUpdate)
		{
			try
			{
				if (AL.SelectedSerialBatchItem == null)
				{
					ShowErrorMessage("YouShouldPickABatchNumberFirst");
					return;
				}

				// Example: with 3 already selected, adding 2 gives 5, while updating with 2 gives
				// 2.
				decimal newQuantity = isForUpdate ? quantity : quantity + AL.SelectedSerialBatchItem.SelectedQuantity;

				// Same permission rule as on confirm, checked per batch against AvailableQuantity.
				if (newQuantity > AL.SelectedSerialBatchItem.AvailableQuantity)
				{
					if (AL.Configuration.PDCOverbookingPermission == 1)
					{
						ShowWarningMessage("BookedQuantityExceedsAvailableQuantity", AL.SelectedSerialBatchItem.Number);
					}
					else if (AL.Configuration.PDCOverbookingPermission == 0)
					{
						ShowErrorMessage("BookedQuantityExceedsAvailableQuantity", AL.SelectedSerialBatchItem.Number);
						return;
					}
				}		

				AL.SelectedSerialBatchItem.SelectedQuantity = newQuantity;

				// The clamp applies after assignment; for example, 3 plus -5 gives -2, which is
				// stored as 0.
				if (AL.SelectedSerialBatchItem.SelectedQuantity < 0)
					AL.SelectedSerialBatchItem.SelectedQuantity = 0;

				// Refreshes the totals and returns focus to the number field for the next scan.
				Screen.UpdateQuantityFields(SelectedBatchItemsQuantity, AL.SerialBatchPickerCurrentMaterial.Quantity, AL.SerialBatchPickerCurrentMaterial.InventoryUoM);
				Screen.ClearBatchQuantityField();
				Screen.FocusOnBatchNumberField();
			}
			catch (Exception ex) { UI.HandleException(ex); }
		}
	}
}
