using System;
using System.Collections.Generic;
using System.Linq;
using BXPPSMobilePDCData;
using PeltaLio.EventInterfaces;
using PeltaLio.Screens;
using PeltaLio.Stubs;
using Xunit;

namespace PeltaLio.Tests
{
	public class ProductBookingTests
	{
		private static AppLogic AL { get { return AppLogic.Me; } }

		/// <summary>
		/// A stop booking of operation OP1 on WC1 (main product P1, by-product B1; bins A, B in W1 and C in W2), logged in
		/// as 7, built by CreateNewPDCBooking; then AppLogic.PerformPDCBookingForCurrentProduct opens what it opens.
		/// </summary>
		private static TestUI Book(decimal good, decimal rejected, Action<InMemoryPDCServices> setup = null, Action<PDCProduct> main = null)
		{
			TestUI ui = TestUI.Start(s =>
			{
				var p1 = new PDCProduct { ProductCode = "P1", IsMainProduct = true, ProductionOrderProductLineID = 0, Warehouse = "W1", InventoryUoM = "pc" };
				if (main != null)
					main(p1);
				s.PlannedProducts["OP1"] = new List<PDCProduct> { p1, new PDCProduct { ProductCode = "B1", ProductionOrderProductLineID = 1, Warehouse = "W1", PlannedQuantity = 2 } };
				s.BinLocations.AddRange(new[] {
					new BinLocation { BinLocationCode = "A", InternalNumber = 1, WarehouseCode = "W1" },
					new BinLocation { BinLocationCode = "B", InternalNumber = 2, WarehouseCode = "W1" },
					new BinLocation { BinLocationCode = "C", InternalNumber = 3, WarehouseCode = "W2" } });
				if (setup != null)
					setup(s);
			});
			ui.LogIn(7);
			var op = new Operation { Code = "OP1", OperationCode = "10", ScannedOperationID = "S1", LastPDCBookingWorkCenter = "WC1", LastPDCBookingDate = DateTime.Today, ProdOrderOutputLocationCode = "OUT" };
			AL.RunningJobsOperations = new List<Operation> { op };
			AL.RunningJobsSelectedOperations = new List<Operation> { op };
			AL.CurrentPDCBookingBookingMode = BookingMode.Stop;
			AL.CurrentPDCBookingPostingCode = PDCPostingCodes.CompleteBooking;
			AL.CreatedPDCBookings = new List<PDCBooking>();
			AL.AutoStartJobBookings = new List<PDCBooking>();
			AL.RunningJobsPostingDateTime = DateTime.Now;
			AL.CurrentPDCBooking = AL.CreateNewPDCBooking(op, "WC1", good, rejected, null, false);
			AL.PerformPDCBookingForCurrentProduct();
			return ui;
		}

		[Fact]
		public void ProductsScreenBooksMainAndByProductWithBinAndNewSSCC()
		{
			TestUI ui = Book(5, 1);
			var screen = ui.Screen<IProductsAdvScreen>();
			var products = (List<PDCProduct>)screen.Last("SetListDataSource");
			Assert.Equal(new[] { "P1", "B1" }, products.Select(p => p.ProductCode));
			Assert.Equal(5, products[0].CompletedQuantity);
			var ev = ui.Events<IProductsAdvEvents>();

			ev.OnTextProductScanned("b1");
			Assert.Same(products[1], screen.Last("SelectProduct"));
			ev.OnFocusedProductChanged(products[1]);
			ev.OnQuantityScanned(3, 1);
			ev.OnBinLocationScanned(ev.GetBinLocationByCode("B"));
			ev.OnSSCCCFLClicked();
			ui.Events<ISimpleChooserEvents>().OnNewPressed();
			var sscc = (SerialShippingContainer)ui.Screen<ISimpleChooserScreen>().Of("SetDefaults").Last()[1];
			ev.OnSSCCScanned(sscc);
			screen.Returns["GetListDataSource"] = products;
			ev.OnDonePressed();
			ui.Events<IJobConfirmationEvents>().OnDonePressed();

			PDCBooking booked = ui.Server.PDCBookings.Single();
			Assert.Equal(new[] { 5m, 1m }, new[] { booked.MainProduct.CompletedQuantity, booked.MainProduct.RejectedQuantity });
			PDCProduct by = booked.ByProducts.Single();
			Assert.Equal(new object[] { 3m, 1m, 0, null, sscc.SSCC }, new object[] { by.CompletedQuantity, by.RejectedQuantity, by.BinLocation, by.BinLocationName, by.SSCC });
			Assert.Contains(ui.Server.SSCCs[""], s => s.SSCC == sscc.SSCC);
		}

		private static object Exposed(object events, string name)
		{
			return ((EventsBase)events).Customization_GetALObjectValues("x")[name];
		}

		/// <summary>Opens the serial/batch or bin picker of the main product from the products screen.</summary>
		private static void PickMain(TestUI ui, bool bins = false)
		{
			var ev = ui.Events<IProductsAdvEvents>();
			ev.OnFocusedProductChanged(AL.CurrentPDCBooking.MainProduct);
			if (bins)
				ev.OnBinLocationButtonPressed();
			else
				ev.OnSerialBatchPressed();
		}

		[Fact]
		public void SerialNumbersOfTheProductAreScannedRejectedAndWrittenBack()
		{
			TestUI ui = Book(2, 1, main: p => p.IsSerial = true);
			PickMain(ui);
			var ev = ui.Events<IProductSerialNumbersAdvEvents>();
			var screen = ui.Screen<IProductSerialNumbersAdvScreen>();
			ev.OnSerialNumberScanned("s1", "A", "u1", null);
			ev.OnSerialNumberScanned("S1", null, null, null);
			ev.OnSerialNumberScanned("s2", null, null, null);
			ev.OnSerialNumberScanned("s3", null, null, null);
			List<PDCSerialBatch> serials = AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers;
			Assert.Equal(new[] { "s1", "s2", "s3" }, serials.Select(s => s.SerialBatchNumber));
			Assert.Same(serials[0], screen.Last("SelectSerialBatchItem"));
			ev.OnSelectedSerialNumberChanged(serials[2]);
			ev.OnRejectPressed();
			ev.OnDonePressed();
			Assert.True(screen.Closed);

			ui.Events<IProductsAdvEvents>().OnDonePressed();
			ui.Events<IJobConfirmationEvents>().OnDonePressed();
			var booked = ui.Server.PDCBookings.Single().MainProduct;
			Assert.Equal(new[] { "s1|A|False", "s2||False", "s3||True" }, booked.SerialBatchNumbers.Select(s => s.SerialBatchNumber + "|" + s.BinLocationName + "|" + s.IsQuantityRejected));
			Assert.Equal(new[] { 2m, 1m }, new[] { booked.CompletedQuantity, booked.RejectedQuantity });
		}

		[Fact]
		public void SerialDoneWaitsForMatchingCountsAndRejectTogglesDeleteAndBinAreChecked()
		{
			TestUI ui = Book(1, 1, main: p => p.IsSerial = true);
			PickMain(ui);
			var ev = ui.Events<IProductSerialNumbersAdvEvents>();
			var screen = ui.Screen<IProductSerialNumbersAdvScreen>();
			ev.OnDeletePressed();
			Assert.True(ui.Shown("Error: YouShouldPickASerialNumberFirst"));
			ev.OnSerialNumberScanned("s1", null, null, null);
			ev.OnSerialNumberScanned("s2", null, null, null);
			List<PDCSerialBatch> serials = AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers;
			ev.OnSelectedSerialNumberChanged(serials[1]);
			Assert.Same(serials[1], Exposed(ev, "SelectedItem"));
			ev.OnFieldValueChanged("Z", null, null);
			Assert.True(ui.Shown("Error: BinLocationDoesNotExist|Z"));
			ev.OnRejectPressed();
			ev.OnRejectPressed();
			ev.OnDonePressed();
			Assert.True(ui.Shown("Error: SerialBatchQuantityError|P1"));
			Assert.False(screen.Closed);
			ev.OnDeletePressed();
			Assert.Single(serials);
			ev.OnSerialNumberScanned("s3", null, null, null);
			ev.OnSelectedSerialNumberChanged(serials[1]);
			ev.OnRejectPressed();
			ev.OnDonePressed();
			Assert.True(screen.Closed);
		}

		[Fact]
		public void LegacySerialNumbersSelectARepeatInAnyCaseThenGoToTheByProducts()
		{
			TestUI ui = Book(2, 0, s => s.Configuration.LegacyModeEnabled = true, p => p.IsSerial = true);
			var screen = ui.Screen<IProductSerialNumbersScreen>();
			screen.Returns.Remove("SetListDataSource"); // the legacy screen adds to the model itself
			var ev = ui.Events<IProductSerialNumbersEvents>();
			ev.OnSerialNumberScanned("s1");
			ev.OnSerialNumberScanned("S1");
			List<PDCSerialBatch> serials = AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers;
			Assert.Single(serials);
			ev.OnSelectedSerialNumberChanged(serials[0]);
			Assert.Same(serials[0], Exposed(ev, "SelectedItem"));
			ev.OnDonePressed();
			Assert.True(ui.Shown("Error: SerialBatchQuantityError|P1"));
			ev.OnSerialNumberScanned("s2");
			ev.OnDonePressed();
			Assert.True(ui.Opened<IByProductsScreen>());
			Assert.Equal(2, AL.CurrentPDCBooking.MainProduct.CompletedQuantity);
		}
	}
}
