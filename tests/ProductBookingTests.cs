/*
 * Tests of the product step of a PDC stop booking, run against an in-memory server through a
 * recording test UI. Each test builds its booking with Book. Book seeds the server, logs in, fills
 * AppLogic's shared state and starts the product step. The test then raises events on whatever
 * screen opened. It checks the calls the screens recorded, the messages shown as "Level:
 * Key|args", the current booking's model, and the bookings the server received. A booking reaches
 * the server only when products Done is followed by job confirmation Done.
 */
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
		/// <summary>
		/// Every helper and test reads and changes this one shared instance, so each test must set
		/// up its state through Book before raising events.
		/// </summary>
		private static AppLogic AL { get { return AppLogic.Me; } }

		/// <summary>
		/// A stop booking of operation OP1 on WC1 (main product P1, by-product B1; bins A, B in W1 and C in W2), logged in
		/// as 7, built by CreateNewPDCBooking; then AppLogic.PerformPDCBookingForCurrentProduct opens what it opens.
		/// </summary>
		private static TestUI Book(decimal good, decimal rejected, Action<InMemoryPDCServices> setup = null, Action<PDCProduct> main = null)
		{
			// The main callback runs after P1 is built but before the planned list is stored, so
			// it can turn P1 into a serial or batch item. The setup callback runs last, so it can
			// override configuration or add server data.
			TestUI ui = TestUI.Start(s =>
			{
				var p1 = new PDCProduct { ProductCode = "P1", IsMainProduct = true, ProductionOrderProductLineID = 0, Warehouse = "W1", InventoryUoM = "pc" };
				if (main != null)
					main(p1);
				s.PlannedProducts["OP1"] = new List<PDCProduct> { p1, new PDCProduct { ProductCode = "B1", ProductionOrderProductLineID = 1, Warehouse = "W1", PlannedQuantity = 2 } };
				// Bins A and B share warehouse W1 with the products. C lies in W2, which lets
				// tests trigger the one-warehouse warning.
				s.BinLocations.AddRange(new[] {
					new BinLocation { BinLocationCode = "A", InternalNumber = 1, WarehouseCode = "W1" },
					new BinLocation { BinLocationCode = "B", InternalNumber = 2, WarehouseCode = "W1" },
					new BinLocation { BinLocationCode = "C", InternalNumber = 3, WarehouseCode = "W2" } });
				if (setup != null)
					setup(s);
			});
			ui.LogIn(7);
			var op = new Operation { Code = "OP1", OperationCode = "10", ScannedOperationID = "S1", LastPDCBookingWorkCenter = "WC1", LastPDCBookingDate = DateTime.Today, ProdOrderOutputLocationCode = "OUT" };
			// The running and selected job lists and the posting date are set before
			// CreateNewPDCBooking, which builds the booking from the operation and the given good
			// and rejected quantities.
			AL.RunningJobsOperations = new List<Operation> { op };
			AL.RunningJobsSelectedOperations = new List<Operation> { op };
			AL.CurrentPDCBookingBookingMode = BookingMode.Stop;
			AL.CurrentPDCBookingPostingCode = PDCPostingCodes.CompleteBooking;
			// Fresh lists keep bookings made by earlier tests on the shared instance out of this
			// one.
			AL.CreatedPDCBookings = new List<PDCBooking>();
			AL.AutoStartJobBookings = new List<PDCBooking>();
			AL.RunningJobsPostingDateTime = DateTime.Now;
			AL.CurrentPDCBooking = AL.CreateNewPDCBooking(op, "WC1", good, rejected, null, false);
			// With default configuration this opens the advanced products screen. In legacy mode
			// it opens the serial, batch or by-product screen directly, as the legacy tests rely
			// on.
			AL.PerformPDCBookingForCurrentProduct();
			return ui;
		}

		[Fact]
		public void ProductsScreenBooksMainAndByProductWithBinAndNewSSCC()
		{
			// Booking 5 good and 1 rejected. The screen lists the main product first, already
			// holding the 5 good.
			TestUI ui = Book(5, 1);
			var screen = ui.Screen<IProductsAdvScreen>();
			var products = (List<PDCProduct>)screen.Last("SetListDataSource");
			Assert.Equal(new[] { "P1", "B1" }, products.Select(p => p.ProductCode));
			Assert.Equal(5, products[0].CompletedQuantity);
			var ev = ui.Events<IProductsAdvEvents>();

			// The scan is lower case yet selects B1, so product codes match regardless of case.
			ev.OnTextProductScanned("b1");
			Assert.Same(products[1], screen.Last("SelectProduct"));
			ev.OnFocusedProductChanged(products[1]);
			// Three good and one rejected go to the focused by-product, not to P1.
			ev.OnQuantityScanned(3, 1);
			ev.OnBinLocationScanned(ev.GetBinLocationByCode("B"));
			// The chooser's New creates a container. The test reads it back from the second
			// argument of the chooser's last SetDefaults call and scans it onto the by-product.
			ev.OnSSCCCFLClicked();
			ui.Events<ISimpleChooserEvents>().OnNewPressed();
			var sscc = (SerialShippingContainer)ui.Screen<ISimpleChooserScreen>().Of("SetDefaults").Last()[1];
			ev.OnSSCCScanned(sscc);
			// Done reads the edited list back through GetListDataSource, so the recorder must
			// return the same list the screen was given.
			screen.Returns["GetListDataSource"] = products;
			ev.OnDonePressed();
			ui.Events<IJobConfirmationEvents>().OnDonePressed();

			PDCBooking booked = ui.Server.PDCBookings.Single();
			Assert.Equal(new[] { 5m, 1m }, new[] { booked.MainProduct.CompletedQuantity, booked.MainProduct.RejectedQuantity });
			PDCProduct by = booked.ByProducts.Single();
			// Once the container is set, the posted by-product carries its SSCC with bin number 0
			// and no bin name, although bin B was scanned earlier.
			Assert.Equal(new object[] { 3m, 1m, 0, null, sscc.SSCC }, new object[] { by.CompletedQuantity, by.RejectedQuantity, by.BinLocation, by.BinLocationName, by.SSCC });
			// The created container must also be stored on the server.
			Assert.Contains(ui.Server.SSCCs[""], s => s.SSCC == sscc.SSCC);
		}

		/// <summary>
		/// Reads a named value from the dictionary the events object exposes for customization; the
		/// argument "x" is passed as it stands.
		/// </summary>
		private static object Exposed(object events, string name)
		{
			return ((EventsBase)events).Customization_GetALObjectValues("x")[name];
		}

		/// <summary>Opens the serial/batch or bin picker of the main product from the products screen.</summary>
		private static void PickMain(TestUI ui, bool bins = false)
		{
			// The serial/batch and bin buttons act on the focused product, so the main product is
			// focused first.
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
			// Two good and one rejected require three serial numbers, one of them marked rejected.
			TestUI ui = Book(2, 1, main: p => p.IsSerial = true);
			PickMain(ui);
			var ev = ui.Events<IProductSerialNumbersAdvEvents>();
			var screen = ui.Screen<IProductSerialNumbersAdvScreen>();
			ev.OnSerialNumberScanned("s1", "A", "u1", null);
			// "S1" repeats "s1" in another case. It adds no line, which is why three serials
			// remain after four scans, and it selects the existing s1 instead.
			ev.OnSerialNumberScanned("S1", null, null, null);
			ev.OnSerialNumberScanned("s2", null, null, null);
			ev.OnSerialNumberScanned("s3", null, null, null);
			List<PDCSerialBatch> serials = AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers;
			Assert.Equal(new[] { "s1", "s2", "s3" }, serials.Select(s => s.SerialBatchNumber));
			Assert.Same(serials[0], screen.Last("SelectSerialBatchItem"));
			ev.OnSelectedSerialNumberChanged(serials[2]);
			// Rejecting the selected s3 leaves 2 good and 1 rejected, matching the booking, so
			// Done closes the picker.
			ev.OnRejectPressed();
			ev.OnDonePressed();
			Assert.True(screen.Closed);

			ui.Events<IProductsAdvEvents>().OnDonePressed();
			ui.Events<IJobConfirmationEvents>().OnDonePressed();
			var booked = ui.Server.PDCBookings.Single().MainProduct;
			// Each posted serial keeps its own bin name and rejected flag. Only s1 was scanned
			// with bin A.
			Assert.Equal(new[] { "s1|A|False", "s2||False", "s3||True" }, booked.SerialBatchNumbers.Select(s => s.SerialBatchNumber + "|" + s.BinLocationName + "|" + s.IsQuantityRejected));
			Assert.Equal(new[] { 2m, 1m }, new[] { booked.CompletedQuantity, booked.RejectedQuantity });
		}

		[Fact]
		public void SerialDoneWaitsForMatchingCountsAndRejectTogglesDeleteAndBinAreChecked()
		{
			// One good and one rejected require two serials, exactly one of them rejected.
			TestUI ui = Book(1, 1, main: p => p.IsSerial = true);
			PickMain(ui);
			var ev = ui.Events<IProductSerialNumbersAdvEvents>();
			var screen = ui.Screen<IProductSerialNumbersAdvScreen>();
			// Delete with no serial selected only shows an error.
			ev.OnDeletePressed();
			Assert.True(ui.Shown("Error: YouShouldPickASerialNumberFirst"));
			ev.OnSerialNumberScanned("s1", null, null, null);
			ev.OnSerialNumberScanned("s2", null, null, null);
			List<PDCSerialBatch> serials = AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers;
			ev.OnSelectedSerialNumberChanged(serials[1]);
			Assert.Same(serials[1], Exposed(ev, "SelectedItem"));
			// A bin code that no bin matches is refused with an error naming the code.
			ev.OnFieldValueChanged("Z", null, null);
			Assert.True(ui.Shown("Error: BinLocationDoesNotExist|Z"));
			ev.OnRejectPressed();
			// Rejecting twice toggles the flag back. Both serials are then good, 2 good against 1
			// wanted, so Done refuses and the screen stays open.
			ev.OnRejectPressed();
			ev.OnDonePressed();
			Assert.True(ui.Shown("Error: SerialBatchQuantityError|P1"));
			Assert.False(screen.Closed);
			// Deleting the selected s2 leaves only s1. The s3 scanned next, once rejected, gives 1
			// good and 1 rejected, so Done closes.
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
			// Legacy mode opens the older serial screen straight away instead of the products
			// screen.
			TestUI ui = Book(2, 0, s => s.Configuration.LegacyModeEnabled = true, p => p.IsSerial = true);
			var screen = ui.Screen<IProductSerialNumbersScreen>();
			screen.Returns.Remove("SetListDataSource"); // the legacy screen adds to the model itself
			var ev = ui.Events<IProductSerialNumbersEvents>();
			ev.OnSerialNumberScanned("s1");
			// The repeat in upper case adds nothing, so a single serial remains.
			ev.OnSerialNumberScanned("S1");
			List<PDCSerialBatch> serials = AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers;
			Assert.Single(serials);
			ev.OnSelectedSerialNumberChanged(serials[0]);
			Assert.Same(serials[0], Exposed(ev, "SelectedItem"));
			// One serial against two good is refused. After s2 is scanned, Done moves on to the
			// by-products screen and leaves the main quantity at 2.
			ev.OnDonePressed();
			Assert.True(ui.Shown("Error: SerialBatchQuantityError|P1"));
			ev.OnSerialNumberScanned("s2");
			ev.OnDonePressed();
			Assert.True(ui.Opened<IByProductsScreen>());
			Assert.Equal(2, AL.CurrentPDCBooking.MainProduct.CompletedQuantity);
		}

		[Fact]
		public void BatchNumbersAreScannedSplitRejectedAndTheirBinsCollectedOntoTheProduct()
		{
			// Four good and one rejected: the batch lines must sum to 4 good plus 1 rejected.
			TestUI ui = Book(4, 1, main: p => p.IsBatch = true);
			PickMain(ui);
			var ev = ui.Events<IProductBatchNumbersAdvEvents>();
			var screen = ui.Screen<IProductBatchNumbersAdvScreen>();
			DateTime bbd = new DateTime(2030, 1, 31);
			ev.OnBatchNumberScanned("L1", 4, "A", "u1", "u2", "SS1", "X2", bbd);
			// "l1" repeats L1 in another case and adds no line. lines[2] is therefore L3, the line
			// deleted next.
			ev.OnBatchNumberScanned("l1", 9, null, null, null, null, null, DateTime.MinValue);
			ev.OnBatchNumberScanned("L2", 1, "B", null, null, null, null, DateTime.MinValue);
			ev.OnBatchNumberScanned("L3", 1, null, null, null, null, null, DateTime.MinValue);
			List<PDCSerialBatch> lines = AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers;
			ev.OnSetSelectedItem(lines[2]);
			ev.OnDeletePressed();
			Assert.Equal(new[] { "L1", "L2" }, lines.Select(b => b.SerialBatchNumber));
			// L1 and L2 hold no rejected quantity, so the counts cannot match one rejected and
			// Done is refused.
			ev.OnDonePressed();
			Assert.True(ui.Shown("Error: SerialBatchQuantityError|P1"));
			Assert.False(screen.Closed);

			ev.OnSetSelectedItem(lines[0]);
			// Splitting L1 appends a copy at index 2 with quantity 0 that keeps its user field 1.
			ev.OnSplitPressed();
			Assert.Equal(new object[] { "L1", 0m, "u1" }, new object[] { lines[2].SerialBatchNumber, lines[2].Quantity, lines[2].UserField1Value });
			ev.OnSetSelectedItem(lines[2]);
			ev.OnFieldValueChanged("B", 1, "u1", null, null, null, DateTime.MinValue);
			ev.OnSetSelectedItem(lines[0]);
			// The split line gets bin B and 1, and the original gets bin A and 3. The two L1 lines
			// now total 3 + 1 = 4, the value UI_TotalBatchQuantity reports.
			ev.OnFieldValueChanged("A", 3, "u1", "u2", "SS1", "X2", bbd);
			ev.OnSetSelectedItem(lines[1]);
			// Marking L2 rejected gives 4 good and 1 rejected, so Done closes.
			ev.OnRejectedPressed();
			Assert.Equal(4, lines[0].UI_TotalBatchQuantity);
			ev.OnDonePressed();
			Assert.True(screen.Closed);

			ui.Events<IProductsAdvEvents>().OnDonePressed();
			ui.Events<IJobConfirmationEvents>().OnDonePressed();
			var booked = ui.Server.PDCBookings.Single().MainProduct;
			Assert.Equal(new[] { "L1|3|A|SS1|X2|False", "L2|1|B|||True", "L1|1|B|||False" }, booked.SerialBatchNumbers.Select(b => string.Join("|", b.SerialBatchNumber, b.Quantity, b.BinLocationName, b.SSCC, b.SerialBatchNumber2, b.IsQuantityRejected)));
			Assert.Equal(bbd, booked.SerialBatchNumbers[0].BestBeforeDate);
			// Bins are summed over all lines, rejected ones included. A holds L1's 3. B holds L2's
			// 1 plus the split L1's 1, giving 2.
			Assert.Equal(new[] { "A:3", "B:2" }, booked.BinLocations.Select(b => b.BinLocationName + ":" + b.Quantity));
		}

		[Fact]
		public void BatchLinesNeedASelectionAKnownBinAndOneWarehouse()
		{
			TestUI ui = Book(2, 0, main: p => p.IsBatch = true);
			PickMain(ui);
			var ev = ui.Events<IProductBatchNumbersAdvEvents>();
			// Split and Delete with no line selected each show the same error, hence two messages.
			ev.OnSplitPressed();
			ev.OnDeletePressed();
			Assert.Equal(2, ui.Messages.Count(m => m == "Error: YouShouldPickABatchNumberFirst"));
			// A scan with an unknown bin is refused and adds no line.
			ev.OnBatchNumberScanned("L1", 1, "Z", null, null, null, null, DateTime.MinValue);
			Assert.True(ui.Shown("Error: BinLocationDoesNotExist|Z"));
			List<PDCSerialBatch> lines = AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers;
			Assert.Empty(lines);
			ev.OnBatchNumberScanned("L1", 1, "A", null, null, null, null, DateTime.MinValue);
			// L1 in A (W1) and L2 in C (W2) span two warehouses. Done warns about C and collects
			// no bins onto the product.
			ev.OnBatchNumberScanned("L2", 1, "C", null, null, null, null, DateTime.MinValue);
			ev.OnDonePressed();
			Assert.True(ui.Shown("Warning: BinLocationsMustHaveSameWarehouse|C"));
			Assert.Empty(AL.CurrentPDCBooking.MainProduct.BinLocations);
		}

		[Fact]
		public void LegacyBatchNumbersAddOrReplaceQuantitiesThenGoToTheByProducts()
		{
			// Three good and one rejected in legacy mode open the older batch screen directly.
			TestUI ui = Book(3, 1, s => s.Configuration.LegacyModeEnabled = true, p => p.IsBatch = true);
			ui.Screen<IProductBatchNumbersScreen>().Returns.Remove("SetListDataSource"); // the legacy screen adds to the model itself
			var ev = ui.Events<IProductBatchNumbersEvents>();
			// Adding a quantity with no line selected only shows an error.
			ev.OnAddPressed(1);
			Assert.True(ui.Shown("Error: YouShouldPickABatchNumberFirst"));
			List<PDCSerialBatch> lines = AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers;
			ev.OnBatchNumberScanned("L1", false);
			ev.OnSetSelectedItem(lines[0]);
			ev.OnAddPressed(2);
			// Add sums into the selected line: 0 + 2 = 2, then 2 - 5 falls below zero and leaves
			// 0. The following Add of 3 gives 3.
			ev.OnAddPressed(-5);
			Assert.Equal(0, lines[0].Quantity);
			ev.OnAddPressed(3);
			// Scanning L1 again with the rejected flag set adds a second L1 line at index 1.
			ev.OnBatchNumberScanned("L1", true);
			ev.OnSetSelectedItem(lines[1]);
			// Update replaces the quantity. 2 rejected against 1 wanted is refused. After the
			// update to 1, Done opens the by-products screen.
			ev.OnUpdatePressed(2);
			ev.OnDonePressed();
			Assert.True(ui.Shown("Error: SerialBatchQuantityError|P1"));
			ev.OnUpdatePressed(1);
			ev.OnDonePressed();
			Assert.True(ui.Opened<IByProductsScreen>());
			Assert.Equal(new[] { "L1|3|False", "L1|1|True" }, lines.Select(b => b.SerialBatchNumber + "|" + b.Quantity + "|" + b.IsQuantityRejected));
		}

		[Fact]
		public void BinSplitOfAPlainProductSumsToTheQuantityInOneWarehouse()
		{
			// A plain product of 5 must be spread over bins that sum to 5, all in one warehouse.
			TestUI ui = Book(5, 0);
			PickMain(ui, bins: true);
			var ev = ui.Events<IProductBinLocationPickerAdvEvents>();
			var screen = ui.Screen<IProductBinLocationPickerAdvScreen>();
			// An unknown bin code is refused with an error naming it.
			ev.OnBinLocationScanned("Z", 1);
			Assert.True(ui.Shown("Error: BinLocationDoesNotExist|Z"));
			ev.OnBinLocationScanned("A", 4);
			ev.OnBinLocationScanned("A", 2);
			// The bins scanned so far do not sum to the booked 5, so processing fails with the
			// non-serial quantity error.
			ev.OnProcessSelectedBinLocations();
			Assert.True(ui.Shown("Error: NonSerialBatchQuantityError|P1"));
			ev.OnBinLocationScanned("C", 3);
			ev.OnProcessSelectedBinLocations();
			// Adding C from W2 triggers the warehouse warning. The final list holds only A and B,
			// so the Delete that follows drops C.
			Assert.True(ui.Shown("Warning: BinLocationsMustHaveSameWarehouse|C"));
			ev.OnDeletePressed();
			ev.OnBinLocationScanned("B", 1);
			List<PDCBinLocation> bins = AL.CurrentPDCBooking.MainProduct.BinLocations;
			ev.OnSelectBinLocation(bins[0]);
			// Setting the first bin (A) to 4 next to B's 1 gives 4 + 1 = 5 in W1, so processing
			// closes the picker.
			ev.OnQuantityChanged(4);
			ev.OnProcessSelectedBinLocations();
			Assert.True(screen.Closed);

			ui.Events<IProductsAdvEvents>().OnDonePressed();
			ui.Events<IJobConfirmationEvents>().OnDonePressed();
			Assert.Equal(new[] { "A:4", "B:1" }, ui.Server.PDCBookings.Single().MainProduct.BinLocations.Select(b => b.BinLocationName + ":" + b.Quantity));
		}

		[Fact]
		public void LegacyByProductsAddOrReplaceQuantityWithBinThenGoToTheMaterials()
		{
			// Legacy mode with a planned material for OP1, so finishing the by-products goes on to
			// the materials screen.
			TestUI ui = Book(2, 0, s =>
			{
				s.Configuration.LegacyModeEnabled = true;
				s.PlannedMaterials["OP1"] = new List<PDCMaterial> { new PDCMaterial { ItemCode = "M1", PlannedQuantity = 1 } };
			});
			AL.SelectedBinLocation = AL.GetBinLocationByCode("C"); // the stop screen's bin
			var ev = ui.Events<IByProductsEvents>();
			var screen = ui.Screen<IByProductsScreen>();
			// The legacy by-product screen also lists the main product first.
			var products = (List<PDCProduct>)screen.Last("SetListDataSource");
			Assert.Equal(new[] { "P1", "B1" }, products.Select(p => p.ProductCode));
			// Adding with no focused product only shows an error.
			ev.OnAddSelectedItem(1, null);
			Assert.True(ui.Shown("Error: PleaseSelectAProductlFirst"));
			ev.OnTextProductScanned("B1");
			Assert.Same(products[1], screen.Last("SelectProduct"));
			ev.OnFocusedProductChanged(products[1]);
			ev.OnAddSelectedItem(3, ev.GetBinLocationByCode("A"));
			// Add sums quantities and takes the latest bin: 3 + 2 = 5 with bin B.
			ev.OnAddSelectedItem(2, ev.GetBinLocationByCode("B"));
			Assert.Equal(new object[] { 5m, "B" }, new object[] { products[1].CompletedQuantity, products[1].BinLocationName });
			// A negative add below zero leaves 0, and a bin code that finds no bin clears the bin
			// name.
			ev.OnAddSelectedItem(-9, ev.GetBinLocationByCode(""));
			Assert.Equal(new object[] { 0m, null }, new object[] { products[1].CompletedQuantity, products[1].BinLocationName });
			// Update replaces both values: 4 with bin A.
			ev.OnUpdateSelectedItem(4, ev.GetBinLocationByCode("A"));
			ev.OnFocusedProductChanged(products[0]);
			// An update on the focused main product is ignored, and its quantity stays at the
			// booked 2.
			ev.OnUpdateSelectedItem(7, null);
			Assert.Equal(2, products[0].CompletedQuantity);
			ev.OnDonePressed();

			Assert.True(ui.Opened<IMaterialsScreen>());
			// The booking's by-product keeps 4 with bin A, whose internal number is 1.
			Assert.Equal(new object[] { 4m, "A", 1 }, new object[] { AL.CurrentPDCBooking.ByProducts[0].CompletedQuantity, AL.CurrentPDCBooking.ByProducts[0].BinLocationName, AL.CurrentPDCBooking.ByProducts[0].BinLocation });
		}

		/// <summary>A PMX batch product with batch L1 of 2 whose attributes the server keeps; the line is scanned and selected.</summary>
		private static TestUI BookBatchWithAttributes(params BatchAttribute[] attributes)
		{
			// Batch attributes are switched on and made updateable. The server holds the given
			// attributes under the key of product P1 and batch L1.
			TestUI ui = Book(2, 0, s =>
			{
				s.Configuration.EnablePDCBatchAttributes = s.Configuration.UpdateablePDCBatchAttributes = true;
				s.BatchAttributes["P1|L1"] = attributes.ToList();
			}, p => p.IsBatch = true);
			// Set after Book but before the picker opens.
			AL.IsPMXManagedWarehouse = true;
			PickMain(ui);
			var ev = ui.Events<IProductBatchNumbersAdvEvents>();
			ev.OnBatchNumberScanned("L1", 2, null, null, null, null, null, DateTime.MinValue);
			ev.OnSetSelectedItem(AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers[0]);
			return ui;
		}

		[Fact]
		public void RequiredBatchAttributesAreSetThroughThePickerBeforeTheBatchIsDone()
		{
			// Colour is a required string. Size and Fit are lists, and both offer a value under
			// key "L".
			TestUI ui = BookBatchWithAttributes(
				new BatchAttribute { AttributeName = "Colour", WMSAttributeCode = "COL", WMSAttributeConvertor = BatchAttributeTypeWMSConvertor.String, IsRequired = true },
				new BatchAttribute { AttributeName = "Size", WMSAttributeCode = "SIZ", WMSAttributeConvertor = BatchAttributeTypeWMSConvertor.List,
					ValidValues = new List<BatchAttributeValidValue> { new BatchAttributeValidValue { Key = "S", Value = "Small" }, new BatchAttributeValidValue { Key = "L", Value = "Large" } } },
				new BatchAttribute { AttributeName = "Fit", WMSAttributeCode = "FIT", WMSAttributeConvertor = BatchAttributeTypeWMSConvertor.List,
					ValidValues = new List<BatchAttributeValidValue> { new BatchAttributeValidValue { Key = "L", Value = "Loose" } } });
			var batches = ui.Events<IProductBatchNumbersAdvEvents>();
			// Done on the batch screen refuses while the required Colour is unset, and the screen
			// stays open.
			batches.OnDonePressed();
			Assert.True(ui.Shown("Error: BatchNumberHasRequiredBatchAttributeButNotSet|L1|Colour"));
			Assert.False(ui.Screen<IProductBatchNumbersAdvScreen>().Closed);

			batches.OnBatchAttributesPressed();
			var ev = ui.Events<IBatchAttributesEvents>();
			var attributes = (List<BatchAttribute>)ui.Screen<IBatchAttributesScreen>().Last("SetListDataSource");
			// Set value with no attribute selected errors, and Done with Colour still empty
			// errors.
			ev.OnSetValuePressed();
			Assert.True(ui.Shown("Error: YouShouldPickABatchAttributeFirst"));
			ev.OnDonePressed();
			Assert.True(ui.Shown("Error: BatchAttributeValueNotSet|Colour"));
			ev.OnSetSelectedItem(attributes[0]);
			ev.OnSetValuePressed();
			var picker = ui.Events<IBatchAttributePickerEvents>();
			// Set in the picker without a value repeats the missing-value error. After the screen
			// returns "red", Set stores it.
			picker.OnSetPressed();
			Assert.Equal(2, ui.Messages.Count(m => m == "Error: BatchAttributeValueNotSet|Colour"));
			ui.Screen<IBatchAttributePickerScreen>().Returns["GetAttributeValue"] = "red";
			picker.OnSetPressed();
			ev.OnSetSelectedItem(attributes[1]);
			ev.OnSetValuePressed();
			picker = ui.Events<IBatchAttributePickerEvents>();
			// The picker lists Size's valid values, and the second, Large, is picked.
			var valid = (List<BatchAttributeValidValue>)ui.Screen<IBatchAttributePickerScreen>().Last("SetListDataSource");
			picker.OnSetSelectedItem(valid[1]);
			ui.Screen<IBatchAttributePickerScreen>().Returns["GetAttributeValue"] = "Large";
			picker.OnSetPressed();
			ev.OnSetSelectedItem(attributes[2]);
			ev.OnSetValuePressed();
			ui.Events<IBatchAttributePickerEvents>().OnSetPressed(); // set with nothing picked: Size's pick must not reach Fit
			ev.OnDonePressed();
			Assert.True(ui.Screen<IBatchAttributesScreen>().Closed);
			batches.OnDonePressed();
			Assert.True(ui.Screen<IProductBatchNumbersAdvScreen>().Closed);

			ui.Events<IProductsAdvEvents>().OnDonePressed();
			ui.Events<IJobConfirmationEvents>().OnDonePressed();
			var booked = ui.Server.PDCBookings.Single().MainProduct.SerialBatchNumbers.Single().BatchAttributes;
			// Each attribute is posted with its code, its stored and displayed values, and the
			// batch number. Fit stays empty.
			Assert.Equal(new[] { "COL:red:red:L1", "SIZ:Large:Large:L1", "FIT:::L1" }, booked.Select(a => string.Join(":", a.WMSAttributeCode, a.StringValue, a.UI_DisplayedAttributeValue, a.SerialBatchNumber)));
		}

		[Theory]
		[InlineData(BatchAttributeTypeWMSConvertor.Decimal, "2.5")]
		[InlineData(BatchAttributeTypeWMSConvertor.Integer, "7")]
		[InlineData(BatchAttributeTypeWMSConvertor.Date, "2030-01-31")]
		public void ThePickerStoresANumberOrDateAsItsType(BatchAttributeTypeWMSConvertor type, string text)
		{
			// A single attribute of the theory's type, selected and given a value through the
			// picker.
			TestUI ui = BookBatchWithAttributes(new BatchAttribute { AttributeName = "A", WMSAttributeCode = "A", WMSAttributeConvertor = type });
			ui.Events<IProductBatchNumbersAdvEvents>().OnBatchAttributesPressed();
			var ev = ui.Events<IBatchAttributesEvents>();
			ev.OnSetSelectedItem(AL.SelectedBatchAttributes[0]);
			ev.OnSetValuePressed();
			// The value the picker screen returns for each type: a parsed date, the double 2.5 or
			// the integer 7.
			object value = type == BatchAttributeTypeWMSConvertor.Date ? DateTime.Parse(text) : type == BatchAttributeTypeWMSConvertor.Decimal ? 2.5 : (object)7;
			ui.Screen<IBatchAttributePickerScreen>().Returns["GetAttributeValue"] = value;
			ui.Events<IBatchAttributePickerEvents>().OnSetPressed();
			ev.OnDonePressed();

			BatchAttribute a = AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers[0].BatchAttributes.Single();
			// The value lands in the field that matches the type: DateTimeValue for dates,
			// DoubleValue for decimals, IntValue for integers. It is displayed as its
			// Convert.ToString text.
			Assert.Equal(value, type == BatchAttributeTypeWMSConvertor.Date ? a.DateTimeValue : type == BatchAttributeTypeWMSConvertor.Decimal ? a.DoubleValue : (object)a.IntValue);
			Assert.Equal(Convert.ToString(value), a.UI_DisplayedAttributeValue);
		}

		[Fact]
		public void ProductsScreenRefusesWhatItCannotTake()
		{
			// Five good of a serial product, with quantities forced to be entered through serial
			// numbers.
			TestUI ui = Book(5, 0, s => s.Configuration.PDCForceEnterProductSerialBatchQuantities = true, p => p.IsSerial = true);
			var ev = ui.Events<IProductsAdvEvents>();
			// The serial button and an update with no focused product each show the same error,
			// hence two.
			ev.OnSerialBatchPressed();
			ev.OnUpdateSelectedItem(1, 0, null, null);
			Assert.Equal(2, ui.Messages.Count(m => m == "Error: PleaseSelectAProductlFirst"));
			ev.OnTextProductScanned("X");
			Assert.True(ui.Shown("Error: InvalidProductCode|X"));
			PDCProduct main = AL.CurrentPDCBooking.MainProduct, by = AL.CurrentPDCBooking.ByProducts[0];
			ev.OnFocusedProductChanged(main);
			// The main product's quantity cannot be changed here, so a warning is shown and it
			// stays at 5.
			ev.OnQuantityScanned(9, 0);
			Assert.True(ui.Shown("Warning: QuantityCanNotBeChanged"));
			Assert.Equal(5, main.CompletedQuantity);
			ev.OnBinLocationButtonPressed();
			// The bin picker is refused for serial items, and the serial picker is refused for the
			// plain by-product.
			Assert.True(ui.Shown("Info: ThisFunctionIsNotAvailableForSerialBatchItems"));
			ev.OnFocusedProductChanged(by);
			ev.OnSerialBatchPressed();
			Assert.True(ui.Shown("Error: ThisProductIsNotASerialNeitherABatchItem"));
			// A negative quantity on the by-product leaves 0.
			ev.OnQuantityScanned(-2, 0);
			Assert.Equal(0, by.CompletedQuantity);
			// Done reads the list back through GetListDataSource, so it is fed the list the screen
			// was given.
			ui.Screen<IProductsAdvScreen>().Returns["GetListDataSource"] = ui.Screen<IProductsAdvScreen>().Last("SetListDataSource");
			ev.OnDonePressed();
			// No serial numbers against 5 good refuses Done, and the job confirmation never opens.
			Assert.True(ui.Shown("Error: SerialBatchQuantityError|P1"));
			Assert.False(ui.Opened<IJobConfirmationScreen>());
		}

		[Theory]
		[InlineData("quantity")]
		[InlineData("bin")]
		[InlineData("container")]
		[InlineData("bin button")]
		public void ProductsScreenAsksForAProductBeforeAQuantityBinOrContainer(string input)
		{
			TestUI ui = Book(5, 0);
			var ev = ui.Events<IProductsAdvEvents>();
			(input == "quantity" ? () => ev.OnQuantityScanned(1, 0) : input == "bin" ? () => ev.OnBinLocationScanned(ev.GetBinLocationByCode("A"))
				: input == "container" ? () => ev.OnSSCCScanned(new SerialShippingContainer { SSCC = "X1" }) : (Action)ev.OnBinLocationButtonPressed)();
			Assert.Equal(new[] { "Error: PleaseSelectAProductlFirst" }, ui.Messages);
		}

		[Fact]
		public void StartingTheProductStepZeroesByProductsOrDropsSerialsOfANilBooking()
		{
			// With planned by-product quantities pre-filled but the zero option on, B1, planned at
			// 2, starts at 0 while the main product keeps 5.
			Book(5, 0, s =>
			{
				s.Configuration.PDCPreFillPlannedByProductQuantities = true;
				s.ExtendedTerminalConfiguration.ZeroByProductQuantity = true;
			});
			Assert.Equal(new[] { 5m, 0m }, new[] { AL.CurrentPDCBooking.MainProduct.CompletedQuantity, AL.CurrentPDCBooking.ByProducts[0].CompletedQuantity });

			// A serial main product booked with no quantity loses the serial it already carried,
			// and the products screen still opens.
			TestUI ui = Book(0, 0, main: p => { p.IsSerial = true; p.SerialBatchNumbers.Add(new PDCSerialBatch { SerialBatchNumber = "old" }); });
			Assert.Empty(AL.CurrentPDCBooking.MainProduct.SerialBatchNumbers);
			Assert.True(ui.Opened<IProductsAdvScreen>());
		}
	}
}
