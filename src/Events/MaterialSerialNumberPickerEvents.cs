/*
 * Runs the serial-number picker for one material line, where each entry in AL.SerialBatchItems
 * counts as one unit, so the list count is the selected quantity. A scan first searches that list
 * case-insensitively. If nothing matches, it asks PDCService for the serial under the material's
 * item code and warehouse and appends the result. Delete removes the item held in
 * AL.SelectedSerialBatchItem. On confirm the count must equal the required quantity unless that is
 * 0, and then the booked serial entries are synced with the list.
 */
using AppLogicBaseCustomization;
using BXPPSMobilePDCData;
using System;
using System.Collections.Generic;
using PeltaLio.Screens;

namespace PeltaLio.Events
{
	public class MaterialSerialNumberPickerEvents : EventsBase, EventInterfaces.IMaterialSerialNumberPickerEvents
	{
		protected PeltaLio.Screens.IMaterialSerialNumberPickerScreen Screen
		{
			get { return (PeltaLio.Screens.IMaterialSerialNumberPickerScreen)base.Screen; }
		} 

		public MaterialSerialNumberPickerEvents(PeltaLio.Screens.IMaterialSerialNumberPickerScreen screen) : base(screen) { }

		[CustomExposedProperty("SelectedItem")]
		private SerialBatchItem SelectedSerial { get; set; }

		public override void OnLoad()
		{
			try
			{
				base.OnLoad();
				// The required quantity is cast to int for display, so 2.5 is shown as 2.
				Screen.UpdateQuantityFields(AL.SerialBatchItems.Count, (int) AL.SerialBatchPickerCurrentMaterial.Quantity, AL.SerialBatchPickerCurrentMaterial.InventoryUoM);
				Screen.ScreenState = AL.GetScreenStateForCurrentPDCbooking();
				// View mode disables the controls before the list is bound; confirm then writes
				// nothing.
				if (AL.CurrentPDCBookingBookingMode == BookingMode.View) Screen.DisableControlsInViewMode();
				Screen.SetListDataSource(AL.SerialBatchItems);
				Screen.SetInformationTextBoxes(AL.SerialBatchPickerCurrentMaterial);
			}
			catch (Exception ex) { UI.HandleException(ex); }
		}

		public override void OnUnload()
		{
            try { base.OnUnload(); }
            catch (Exception ex) { UI.HandleException(ex); }
		}

		public void OnCancelPressed()
		{
			try { Screen.CloseScreen(); }
			catch (Exception ex) { UI.HandleException(ex); }
		}

		public void OnSerialNumberScanned(string serialNumber)
		{
			try
			{
				// An empty scan is ignored with no message.
				if (string.IsNullOrEmpty(serialNumber))
					return;

				// search this item into items selected so it is faster & search insensitive
				foreach (var serialBatchItem in AL.SerialBatchItems)
				{
					// Re-scanning a serial already in the list only selects it, so the same serial
					// is never added twice this way.
					if (serialBatchItem.Number.Equals(serialNumber, StringComparison.OrdinalIgnoreCase))
					{
						Screen.SelectSerialBatchItem(serialBatchItem);
						Screen.ClearSerialNumberField();
						Screen.FocusOnSerialNumberField();
						return;
					}
				}

				// if it does not exist, search the item in the database
				using (var pdcService = new PDCService())
				{
					// A serial found in the database is appended, which raises the count toward
					// the required quantity; the service is disposed when the using block ends.
					var serialItem = pdcService.Instance.GetSerialNumberForItem(BLRequestCtx, AL.SerialBatchPickerCurrentMaterial.ItemCode, serialNumber, AL.SerialBatchPickerCurrentMaterial.WarehouseCode);
					if (serialItem == null)
					{
						ShowErrorMessage("NoSerialNumberFoundForNumber", serialNumber);
					}
					else
					{
						AL.SerialBatchItems.Add(serialItem);
						Screen.SelectSerialBatchItem(serialItem);
					}
					// Clearing, refocusing and refreshing the count happen whether or not the
					// serial was found.
					Screen.ClearSerialNumberField();
					Screen.FocusOnSerialNumberField();
					Screen.UpdateQuantityFields(AL.SerialBatchItems.Count, (int) AL.SerialBatchPickerCurrentMaterial.Quantity, AL.SerialBatchPickerCurrentMaterial.InventoryUoM);
				}
			}
			catch (Exception ex) { UI.HandleException(ex); }
		}

		public void OnProcessSelectedNumbers()
		{
			try
			{
				if (AL.CurrentPDCBookingBookingMode != BookingMode.View)
				{
					// Check inputs now
					if (AL.SerialBatchPickerCurrentMaterial.Quantity != AL.SerialBatchItems.Count &&
						AL.SerialBatchPickerCurrentMaterial.Quantity != 0)
					{
						// The count must match exactly in both directions: required 3 with 2 or 4
						// scanned is an error. A required quantity of 0 accepts any count.
						ShowErrorMessage("SerialBatchQuantityError", AL.SerialBatchPickerCurrentMaterial.ItemCode);
						return;
					}

					if (AL.SerialBatchPickerCurrentMaterial.Quantity == 0)
						AL.SerialBatchPickerCurrentMaterial.Quantity = AL.SerialBatchItems.Count;

					// Every listed serial is kept or added with Quantity 1 and IsSerial true, and
					// booked serials missing from the list are removed. Example: booked S1, S2
					// with list S2, S3 gives S2, S3.
					var deletedSerials = new List<PDCSerialBatch>(AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers);
					var existingSerials = new Dictionary<string, PDCSerialBatch>();
					foreach (var existingSerial in AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers)
					{
						// A repeated booked serial number makes Dictionary.Add throw, and the
						// handler reports it.
						existingSerials.Add(existingSerial.SerialBatchNumber, existingSerial);
					}
					foreach (var batch in AL.SerialBatchItems)
					{
						if (existingSerials.ContainsKey(batch.Number))
							deletedSerials.Remove(existingSerials[batch.Number]);
						else
							AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers.Add(new PDCSerialBatch { Code = "", Name = "", IsNew = true, IsQuantityRejected = false, Quantity = 1, IsSerial = true, SerialBatchNumber = batch.Number });
					}
					foreach (var item in deletedSerials)
					{
						AL.SerialBatchPickerCurrentMaterial.SerialBatchNumbers.Remove(item);
					}
				}
				Screen.CloseScreen();
			}
			catch (Exception ex) { UI.HandleException(ex); }
		}

		public void OnSelectSerialNumber(SerialBatchItem serialBatchItem)
		{
			try
			{
				// OnDeletePressed removes the serial held in AL.SelectedSerialBatchItem.
				AL.SelectedSerialBatchItem = serialBatchItem;
				SelectedSerial = serialBatchItem;
			}
			catch (Exception ex) { UI.HandleException(ex); }
		}

		public void OnDeletePressed()
		{
			try
			{
				// With nothing selected, an error is shown; the count is still refreshed below.
				if (AL.SelectedSerialBatchItem == null)
				{
					ShowErrorMessage("YouShouldPickASerialNumberFirst");
				}
				else
				{
					AL.SerialBatchItems.Remove(AL.SelectedSerialBatchItem);
					// The screen selection moves to the first remaining serial, or to none when
					// the list is empty.
					Screen.SelectSerialBatchItem(AL.SerialBatchItems.Count == 0 ? null : AL.SerialBatchItems[0]);
				}
				Screen.UpdateQuantityFields(AL.SerialBatchItems.Count, (int) AL.SerialBatchPickerCurrentMaterial.Quantity, AL.SerialBatchPickerCurrentMaterial.InventoryUoM);
			}
			catch (Exception ex) { UI.HandleException(ex); }
		}
	}
}
