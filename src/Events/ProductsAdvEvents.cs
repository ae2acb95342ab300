/*
 * Drives the output screen of the current PDC booking. It lists the main product first, then
 * by-products ordered by Code. A product is chosen by scan or focus into SelectedProduct, which
 * every edit targets: completed and rejected quantities, bin location and SSCC. Main and
 * unfinished products keep their quantities, while other products take the entered values. Serial
 * or batch products open a picker after HandleSerialBatchAdjusting fills
 * AL.SerialBatchPickerCurrentProduct and AL.SerialBatchItems; other products can open a
 * bin-location picker. Done optionally verifies serial/batch adjustment and then books.
 */
using AppLogicBaseCustomization;
using PeltaLio.Screens;
using BXPPSMobilePDCData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PeltaLio.Events
{
	public class ProductsAdvEvents : EventsBase, EventInterfaces.IProductsAdvEvents
	{
		protected PeltaLio.Screens.IProductsAdvScreen Screen
		{
			get { return (PeltaLio.Screens.IProductsAdvScreen)base.Screen; }
		}

		/// <summary>
		/// Set only by OnFocusedProductChanged; it is null until a product is focused.
		/// </summary>
		[CustomExposedProperty("SelectedItem")]
		private PDCProduct SelectedProduct { get; set; }

		public ProductsAdvEvents(PeltaLio.Screens.IProductsAdvScreen screen) : base(screen) { }

		public override void OnLoad()
		{
			try
			{
				base.OnLoad();
				Screen.ScreenState = AL.GetScreenStateForCurrentPDCbooking();
				if (AL.CurrentPDCBookingBookingMode == BookingMode.View) Screen.DisableControlsInViewMode();
				var products = new List<PDCProduct>();
				if (AL.CurrentPDCBooking.MainProduct != null) products.Add(AL.CurrentPDCBooking.MainProduct);
				// The by-products are added as a sorted copy; a null by-product list leaves only
				// the main product.
				if (AL.CurrentPDCBooking.ByProducts != null) products.AddRange(AL.CurrentPDCBooking.ByProducts.OrderBy(o => o.Code).ToList());
				Screen.SetListDataSource(products, AL.SelectedBinLocation);
				Screen.SetInformationTextBoxes(AL.CurrentPDCBooking);
				if (AL.SelectedBinLocation != null) Screen.SetBinLocation(AL.SelectedBinLocation.BinLocationCode);
				Screen.ShowOrHidePmxFields(AL.IsPMXManagedWarehouse);
				// The serial/batch button is enabled unless configuration skips that screen.
				Screen.SetSerialBatchButtonEnabled(!AL.Configuration.PDCSkipProductSerialBatchQuantitiesScreen);
			}
			catch (Exception ex) { UI.HandleException(ex); }
		}

		public override void OnUnload()
		{
			try { base.OnUnload(); }
			catch (Exception ex) { UI.HandleException(ex); }
		}

		/// <summary>
		/// The quantity, bin-location and SSCC scan handlers all funnel into this method.
		/// </summary>
		public void OnUpdateSelectedItem(decimal quantity, decimal rejectedQuantity, BinLocation binLocation, SerialShippingContainer sscc)
		{
			RefreshSelectedItem(quantity, rejectedQuantity, binLocation, sscc);
		}

		private void RefreshSelectedItem(decimal quantity, decimal rejectedQuantity, BinLocation binLocation, SerialShippingContainer sscc)
		{
			try
			{
				if (SelectedProduct == null)
				{
					ShowErrorMessage("PleaseSelectAProductlFirst");
					Screen.ClearProductCodeField();
					Screen.FocusOnProductCodeField();
					return;
				}

				// Only products that are neither main nor unfinished take the entered quantities.
				if (!SelectedProduct.IsMainProduct && !SelectedProduct.IsUnfinishedProduct)
				{
					SelectedProduct.CompletedQuantity = quantity;
					SelectedProduct.RejectedQuantity = rejectedQuantity;
				}

				// For main and unfinished products a differing entry only warns; the bin location
				// and SSCC below are still applied. By-products never warn, since their values
				// were just assigned.
				if ((SelectedProduct.IsMainProduct || SelectedProduct.IsUnfinishedProduct) && (SelectedProduct.CompletedQuantity != quantity || SelectedProduct.RejectedQuantity != rejectedQuantity))
				{
					ShowWarningMessage("QuantityCanNotBeChanged");
				}

				// A null bin clears the product's bin (0 and null). OnSSCCScanned passes null
				// here, so scanning an SSCC clears the bin, and OnBinLocationScanned likewise
				// clears the SSCC.
				if (binLocation != null)
				{
					SelectedProduct.BinLocation = binLocation.InternalNumber;
					SelectedProduct.BinLocationName = binLocation.BinLocationCode;
				}
				else
				{
					SelectedProduct.BinLocation = 0;
					SelectedProduct.BinLocationName = null;
				}

				if (sscc != null)
				{
					SelectedProduct.LUID = sscc.LUID;
					SelectedProduct.SSCC = sscc.SSCC;
				}
				else
				{
					SelectedProduct.LUID = 0;
					SelectedProduct.SSCC = null;
				}

				// Unfinished products are clamped here too; the rejected quantity is not clamped.
				if (!SelectedProduct.IsMainProduct && SelectedProduct.CompletedQuantity < 0)
					SelectedProduct.CompletedQuantity = 0;

				Screen.RefreshByProductQuantity(SelectedProduct);
				Screen.UpdateProductsOnScreen();
				Screen.ClearProductCodeField();
				Screen.FocusOnProductCodeField();
			}
			catch (Exception ex) { UI.HandleException(ex); }
		}

		public void OnDonePressed()
		{
			try
			{
				// Only when configuration forces it: the first listed product still needing
				// serial/batch adjustment raises an error and stops the booking.
				if (AppLogic.Me.Configuration.PDCForceEnterProductSerialBatchQuantities)
				{
					foreach (var product in Screen.GetListDataSource())
					{
						if (AL.CheckProductsNeedSerialBatchAdjusting(product))
						{
							ShowErrorMessage("SerialBatchQuantityError", product.ProductCode);
							return;
						}
					}
				}
				AL.PerformPDCBookingForMaterials();
			}
			catch (Exception ex) { UI.HandleException(ex); }
		}

		public void OnTextProductScanned(string productCode)
		{
			try
			{
				if (!String.IsNullOrEmpty(productCode))
				{
					// Comparison is case-insensitive through ToUpper; the main product is checked
					// first, so it wins if a by-product shares its code.
					if (AL.CurrentPDCBooking.MainProduct != null && AL.CurrentPDCBooking.MainProduct.ProductCode.ToUpper() == productCode.ToUpper())
					{
						Screen.SelectProduct(AL.CurrentPDCBooking.MainProduct);
						return;
					}

					// A booking without a by-product list has none to match, as in OnLoad.
					foreach (PDCProduct byProduct in AL.CurrentPDCBooking.ByProducts ?? new List<PDCProduct>())
					{
						if (byProduct.ProductCode.ToUpper() == productCode.ToUpper())
						{
							Screen.SelectProduct(byProduct);
							return;
						}
					}

					// No product matched, so the field is cleared and refocused.
					ShowErrorMessage("InvalidProductCode", productCode);
					Screen.ClearProductCodeField();
					Screen.FocusOnProductCodeField();
				}
			}
			catch (Exception ex) { UI.HandleException(ex); }
		}

		public void OnFocusedProductChanged(PDCProduct product)
		{
			try
			{
				// A null product throws on the next lines, and the handler reports it.
				SelectedProduct = product;
				Screen.ClearProductCodeField();
				Screen.SetQuantityField(product.CompletedQuantity);
				Screen.SetRejectedQuantityField(product.RejectedQuantity);

				Screen.SetBinLocation(product.BinLocationName);
				Screen.SetSSCC(product.SSCC);
				// The selected SSCC follows the focused product, so the SSCC chooser opens on it.
				AL.SelectedSSCC = AL.GetSSCCByCode(product.SSCC);
			}
			catch (Exception ex) { UI.HandleException(ex); }
		}

		public void OnCancelPressed()
		{
			try { Screen.CloseScreen(); }
			catch (Exception ex) { UI.HandleException(ex); }
		}

		public bool OnBinLocationValidate(string binLocationCode)
		{
			// Any non-null code, including an empty one, passes; existence is not checked here.
			if (binLocationCode == null)
				return false;

			return true;
		}

		public BinLocation GetBinLocationByCode(string binLocationCode)
		{
			// An empty or null code falls back to the screen's default bin, so a quantity scan on
			// a product without a bin assigns the default.
			return string.IsNullOrEmpty(binLocationCode)
				? AL.SelectedBinLocation
				: AL.GetBinLocationByCode(binLocationCode);
		}


		public void OnBinLocationCFLClicked()
		{
			try
			{
				// Opens a chooser over all bin locations, preselecting the current field value.
				UI.NewSimpleChooserScreen(
					Screen,
					AL.GetAllBinLocations(),
					Screen.GetBinLocation(),
					SimpleChooserKind.Warehouse,
					SimpleChooserKind.Warehouse.ToString());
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
				if (SelectedProduct == null)
				{
					ShowErrorMessage("PleaseSelectAProductlFirst");
					Screen.ClearProductCodeField();
					Screen.FocusOnProductCodeField();
				}
				else if (!SelectedProduct.IsBatch && !SelectedProduct.IsSerial)
				{
					ShowErrorMessage("ThisProductIsNotASerialNeitherABatchItem");
					Screen.ClearProductCodeField();
					Screen.FocusOnProductCodeField();
				}
				else
				{
					// With the skip setting on, the press does nothing further.
					if (!AL.Configuration.PDCSkipProductSerialBatchQuantitiesScreen) HandleSerialBatchAdjusting();
				}
			}
			catch (Exception ex) { UI.HandleException(ex); }
		}

		/// <summary>
		/// This method has no try/catch of its own; OnSerialBatchPressed catches for it.
		/// </summary>
		private void HandleSerialBatchAdjusting()
		{
			// Hold current product
			AL.SerialBatchPickerCurrentProduct = SelectedProduct;

			using (var pdcService = new PDCService())
			{
				// Indications for Serial items here
				if (AL.SerialBatchPickerCurrentProduct.IsSerial)
				{
					// Serial: the list is rebuilt from the product's booked serials; serials the
					// service does not return are skipped, and each found serial's bin is copied
					// onto its booked entry.
					AL.SerialBatchItems = new List<SerialBatchItem>();
					foreach (var serial in AL.SerialBatchPickerCurrentProduct.SerialBatchNumbers)
					{
						var serialItem = pdcService.Instance.GetSerialNumberForItem(BLRequestCtx, AL.SerialBatchPickerCurrentProduct.ProductCode, serial.SerialBatchNumber, AL.SerialBatchPickerCurrentProduct.Warehouse);
						if (serialItem != null)
						{
							AL.SerialBatchItems.Add(serialItem);
							// also take bin location
							var binLocation = AL.GetBinLocationByCode(serialItem.BinLocation);
							serial.BinLocation = binLocation.InternalNumber;
							serial.BinLocationName = binLocation.BinLocationCode;
						}
					}

					UI.NewProductSerialNumbersAdvScreen();
				}
				// Indications for Batch items here
				else if (AL.SerialBatchPickerCurrentProduct.IsBatch)
				{
					// Batch: all batches are fetched, and repeated numbers are summed into the
					// first entry's AvailableQuantity; for example, B1 5 and B1 3 give that entry
					// 8. Later lookups go through the dictionary.
					AL.SerialBatchItems = pdcService.Instance.GetBatchNumbersForItem(BLRequestCtx, AL.SerialBatchPickerCurrentProduct.ProductCode, AL.SerialBatchPickerCurrentProduct.Warehouse);
					var batchItems = new Dictionary<string, SerialBatchItem>();
					foreach (var batch in AL.SerialBatchItems)
					{
						if (!batchItems.ContainsKey(batch.Number))
							batchItems.Add(batch.Number, batch);
						else batchItems[batch.Number].AvailableQuantity += batch.AvailableQuantity;
					}

					// Booked quantities prefill SelectedQuantity; booked numbers absent from the
					// fetch are left untouched.
					foreach (var bookedBatch in AL.SerialBatchPickerCurrentProduct.SerialBatchNumbers)
					{
						if (batchItems.ContainsKey(bookedBatch.SerialBatchNumber))
						{
							batchItems[bookedBatch.SerialBatchNumber].SelectedQuantity = bookedBatch.Quantity;
							// also take bin location
							if (batchItems[bookedBatch.SerialBatchNumber].BinLocationList != null)
							{
								// The bin is taken from the first key of BinLocationList and
								// written to both the booked entry and the candidate.
								var binLocationCode = batchItems[bookedBatch.SerialBatchNumber].BinLocationList.FirstOrDefault().Key;
								var binLocation = AL.GetBinLocationByCode(binLocationCode);
								bookedBatch.BinLocation = binLocation.InternalNumber;
								bookedBatch.BinLocationName = batchItems[bookedBatch.SerialBatchNumber].BinLocation = binLocation.BinLocationCode;
							}
						}
					}

					UI.NewProductBatchNumbersAdvScreen();
				}
			}
		}

		public void OnQuantityScanned(decimal quantity, decimal rejectedQuantity)
		{
			// Passes the product's current bin and SSCC so a quantity scan keeps them.
			OnUpdateSelectedItem(quantity, rejectedQuantity, GetBinLocationByCode(SelectedProduct?.BinLocationName), GetSSCCByCode(SelectedProduct?.SSCC));
		}

		public void OnBinLocationScanned(BinLocation binLocation)
		{
			// Keeps the quantities (0 when nothing is selected) and passes a null SSCC.
			OnUpdateSelectedItem(SelectedProduct?.CompletedQuantity ?? 0, SelectedProduct?.RejectedQuantity ?? 0, binLocation, null);
		}

		public BinLocation GetDefaultBinLocation()
		{
			return AL.SelectedBinLocation;
		}

		public void OnBinLocationButtonPressed()
		{
			// This handler has no try/catch; the bin picker opens only for non-serial, non-batch
			// products.
			if (SelectedProduct == null)
				ShowErrorMessage("PleaseSelectAProductlFirst");
			else if (!SelectedProduct.IsBatch && !SelectedProduct.IsSerial)
			{
				AL.SerialBatchPickerCurrentProduct = SelectedProduct;
				UI.NewProductBinLocationPickerAdvScreen();
			}
			else
				ShowInformationMessage("ThisFunctionIsNotAvailableForSerialBatchItems");
		}

		public void OnSSCCCFLClicked()
		{
			try
			{
				UI.NewSimpleChooserScreen(
					Screen,
					AL.GetSSCCByStorageLocationCode(AL.RunningJobsSelectedOperations.Count > 0
						? AL.RunningJobsSelectedOperations[0].ProdOrderOutputLocationCode
						: AL.SelectedOperation.ProdOrderOutputLocationCode),
					AL.SelectedSSCC,
					SimpleChooserKind.SerialShippingContainer,
					SimpleChooserKind.SerialShippingContainer.ToString());
			}
			catch (Exception ex)
			{
				UI.HandleException(ex);
			}
		}

		public SerialShippingContainer GetSSCCByCode(string sscc)
		{
			return AL.GetSSCCByCode(sscc);
		}

		public void OnSSCCScanned(SerialShippingContainer sscc)
		{
			OnUpdateSelectedItem(SelectedProduct?.CompletedQuantity ?? 0, SelectedProduct?.RejectedQuantity ?? 0, null, sscc);
			// Recorded after the update so later SSCC choosers preselect it.
			AL.SelectedSSCC = sscc;
		}

		public void ShowMessageInvalidBinLocationScanned(string binLocationCode)
		{
			ShowErrorMessage("BinLocationDoesNotExist", binLocationCode);
		}
	}
}
