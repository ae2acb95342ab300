/*
 * Drives the material booking screens through `TestUI` against an `InMemoryPDCServices` stub,
 * checking the messages, screen calls and server bookings they produce. `Begin` seeds the stub
 * with bins, planned materials, batch and serial stock and bin quantities, then logs in and fills
 * the booking state on the shared `AppLogic.Me`. It then opens the materials screen, in legacy or
 * advanced form. Tests then raise screen events via `ui.Events<T>()` and read what the logic sent
 * back via `ui.Screen<T>()`, `ui.Messages` and `ui.Server.PDCBookings`. Because `AppLogic.Me`
 * holds the current booking, every test calls `Begin` before touching it.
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
	public class MaterialBookingTests
	{
		/// <summary>
		/// Shared by every test; its `Code` "OP1" is the key `Begin` uses for the planned
		/// materials, and the added material in the unplanned-item test carries it as
		/// `ProductionOrderOperationID`.
		/// </summary>
		static readonly Operation Op = new Operation { Code = "OP1", OperationCode = "OP1", ScannedOperationID = "S1", ProductionOrderDocEntry = 1, LastPDCBookingDate = DateTime.Today };

		/// <summary>
		/// `bins` holds pairs of bin code and quantity. For example, `Batch("B1", "W1", 5, "BIN1",
		/// 3, "BIN2", 2)` gives `BinLocationList` entries BIN1 = 3 and BIN2 = 2. An odd count makes
		/// `bins[i + 1]` throw.
		/// </summary>
		static SerialBatchItem Batch(string number, string warehouse, decimal available, params object[] bins)
		{
			var item = new SerialBatchItem { Number = number, Warehouse = warehouse, AvailableQuantity = available };
			for (int i = 0; i < bins.Length; i += 2)
				item.BinLocationList[(string)bins[i]] = Convert.ToDecimal(bins[i + 1]);
			return item;
		}

		/// <summary>Logs in, creates a partial booking of OP1 with the planned materials and opens the materials screen.</summary>
		static TestUI Begin(bool legacy, Action<InMemoryPDCServices> setup = null, bool stay = false)
		{
			TestUI ui = TestUI.Start(s =>
			{
				s.Configuration.LegacyModeEnabled = legacy;
				// The internal numbers 11, 12 and 19 are what the tests later expect in the booked
				// `BinLocation` fields. BIN9 alone sits in warehouse W2, so it serves the
				// same-warehouse checks.
				s.BinLocations.Add(new BinLocation { BinLocationCode = "BIN1", InternalNumber = 11, WarehouseCode = "W1" });
				s.BinLocations.Add(new BinLocation { BinLocationCode = "BIN2", InternalNumber = 12, WarehouseCode = "W1" });
				s.BinLocations.Add(new BinLocation { BinLocationCode = "BIN9", InternalNumber = 19, WarehouseCode = "W2" });
				// There are four planned lines: plain M1 (4), M3 with `MaterialType` 3 (2), batch
				// item B (4) and serial item S (2). The advanced book-and-stay test expects a
				// quantity scan on M3 to be refused.
				s.PlannedMaterials["OP1"] = new List<PDCMaterial>
				{
					new PDCMaterial { ItemCode = "M1", WarehouseCode = "W1", PlannedQuantity = 4, MaterialType = 1 },
					new PDCMaterial { ItemCode = "M3", WarehouseCode = "W1", PlannedQuantity = 2, MaterialType = 3 },
					new PDCMaterial { ItemCode = "B", WarehouseCode = "W1", PlannedQuantity = 4, MaterialType = 1, IsBatch = true },
					new PDCMaterial { ItemCode = "S", WarehouseCode = "W1", PlannedQuantity = 2, MaterialType = 1, IsSerial = true },
				};
				// B1 is stocked in both W1 and W2, so a scan of B1 can match two warehouses. In
				// W1, B1 has 5 available (3 in BIN1, 2 in BIN2) and B2 has 4, all in BIN1.
				s.SerialBatchNumbers["B"] = new List<SerialBatchItem> { Batch("B1", "W1", 5, "BIN1", 3, "BIN2", 2), Batch("B2", "W1", 4, "BIN1", 4), Batch("B1", "W2", 6, "BIN9", 6) };
				// SN1 and SN2 lie in W1 bins and SN3 lies in W2. The legacy picker reports SN3 as
				// not found, while the advanced picker accepts it and then fails the warehouse
				// check.
				s.SerialBatchNumbers["S"] = new List<SerialBatchItem>
				{
					new SerialBatchItem { Number = "SN1", Warehouse = "W1", BinLocation = "BIN1", AvailableQuantity = 1 },
					new SerialBatchItem { Number = "SN2", Warehouse = "W1", BinLocation = "BIN2", AvailableQuantity = 1 },
					new SerialBatchItem { Number = "SN3", Warehouse = "W2", BinLocation = "BIN9", AvailableQuantity = 1 },
				};
				// Keys are item, warehouse and bin joined by "|". M1 has 3 in BIN1 and 5 in BIN2,
				// and these values come back as `UI_AvailableQuantity` and as the prefilled bin
				// quantities.
				s.BinQuantities["M1|W1|BIN1"] = 3;
				s.BinQuantities["M1|W1|BIN2"] = 5;
				s.BinQuantities["M1|W1|BIN9"] = 5;
				// Runs after the defaults, so a test can change configuration, add items or bins,
				// or edit the planned lists before the booking is built.
				if (setup != null)
					setup(s);
			});
			ui.LogIn(7);
			AppLogic al = AppLogic.Me;
			// The booking mode, posting code, selected operations and book-and-stay flag are set
			// before `CreateNewPDCBooking`, so the new booking and the later Done handling see
			// them.
			al.CurrentPDCBookingBookingMode = BookingMode.Partial;
			al.CurrentPDCBookingPostingCode = PDCPostingCodes.PartialBooking;
			al.CreatedPDCBookings = new List<PDCBooking>();
			al.RunningJobsPostingDateTime = DateTime.Now;
			al.RunningJobsSelectedOperations = new List<Operation> { Op };
			al.IsPartialBookAndStay = stay;
			al.CurrentPDCBooking = al.CreateNewPDCBooking(Op, "WC1", 5, 0, null, false);
			// Opens the materials screen; which of the two event interfaces applies depends on
			// `LegacyModeEnabled`.
			al.PerformPDCBookingForMaterials();
			return ui;
		}

		static PDCMaterial Material(string code)
		{
			// Returns the live line of the current booking, so tests can set quantities or add
			// number lines directly. It throws if no line has that item code.
			return AppLogic.Me.CurrentPDCBooking.Materials.First(m => m.ItemCode == code);
		}

		/// <summary>Scans the item code on the legacy screen and focuses the line the screen selects, as the grid does.</summary>
		static IMaterialsEvents PickLegacy(TestUI ui, string code)
		{
			// `Last("SelectItem")` is the argument of the newest `SelectItem` call on the screen.
			// Feeding it back as the focused material mimics the grid following the screen's
			// selection.
			var events = ui.Events<IMaterialsEvents>();
			events.OnTextItemScanned(code);
			events.OnFocusedMaterialChanged((PDCMaterial)ui.Screen<IMaterialsScreen>().Last("SelectItem"));
			return events;
		}

		/// <summary>
		/// Same sequence as `PickLegacy`, but for the advanced materials screen.
		/// </summary>
		static IMaterialsAdvEvents PickAdv(TestUI ui, string code)
		{
			var events = ui.Events<IMaterialsAdvEvents>();
			events.OnTextItemScanned(code);
			events.OnFocusedMaterialChanged((PDCMaterial)ui.Screen<IMaterialsAdvScreen>().Last("SelectItem"));
			return events;
		}

		static void Confirm(TestUI ui)
		{
			// Done on the confirmation screen is what sends the booking to the server in the tests
			// that do not use book-and-stay.
			ui.Events<IJobConfirmationEvents>().OnDonePressed();
		}

		[Fact]
		public void LegacyQuantitiesAndBinsReachTheServerThroughTheConfirmation()
		{
			TestUI ui = Begin(true);
			var events = PickLegacy(ui, "M1");
			// Add calls accumulate (3 + 2 = 5), while `OnUpdateSelectedItem(4, …)` below replaces
			// the total, so the server receives 4 rather than 9.
			events.OnAddSelectedItem(3, null);
			events.OnAddSelectedItem(2, null);
			Assert.Equal(5, Material("M1").Quantity);
			events.OnBinLocationCFLClicked();
			// The first argument of the chooser's first `SetDefaults` call is its list, which
			// holds three entries here.
			Assert.Equal(3, ((System.Collections.IList)ui.Screen<ISimpleChooserScreen>().Of("SetDefaults")[0][0]).Count);
			ui.Events<ISimpleChooserEvents>().OnDataSelected(AppLogic.Me.GetBinLocationByCode("BIN2"));
			// The chosen bin is handed back to the materials screen as the second argument of
			// `OnItemReceivedFromChooser`.
			Assert.Equal("BIN2", ((BinLocation)ui.Screen<IMaterialsScreen>().Of("OnItemReceivedFromChooser")[0][1]).BinLocationCode);
			events.OnUpdateSelectedItem(4, events.GetBinLocationByCode("BIN2"));
			events.OnDonePressed();

			Assert.True(ui.Opened<IJobConfirmationScreen>());
			Confirm(ui);
			PDCMaterial booked = ui.Server.PDCBookings.Single().Materials.First(m => m.ItemCode == "M1");
			Assert.Equal(4, booked.Quantity);
			Assert.Equal("BIN2", booked.BinLocationName);
			// BIN2 is booked by name and by its internal number 12 from `Begin`.
			Assert.Equal(12, booked.BinLocation);
			Assert.Contains("Info: PDCBookingHasBeenCreated|1", ui.Messages);
		}

		[Fact]
		public void AdvancedQuantityAndBinScansAreBookedAtOnceWithBookAndStay()
		{
			TestUI ui = Begin(false, null, true);
			// The scan is lower case, yet M1 is selected, so item lookup ignores case.
			var events = PickAdv(ui, "m1");
			events.OnQuantityScanned(3);
			events.OnBinLocationScanned(events.GetBinLocationByCode("BIN1"));
			// The warning is raised for M3, and the server line below still shows quantity 0 for
			// it.
			PickAdv(ui, "M3").OnQuantityScanned(5);
			Assert.Contains("Warning: QuantityCanNotBeChanged", ui.Messages);
			events.OnDonePressed();

			// With `IsPartialBookAndStay` set, Done posts at once and no confirmation screen
			// opens.
			Assert.False(ui.Opened<IJobConfirmationScreen>());
			var booked = ui.Server.PDCBookings.Single().Materials;
			Assert.Equal(3, booked.First(m => m.ItemCode == "M1").Quantity);
			Assert.Equal("BIN1", booked.First(m => m.ItemCode == "M1").BinLocationName);
			Assert.Equal(0, booked.First(m => m.ItemCode == "M3").Quantity);
			Assert.Contains("Info: PDCBookingHasBeenCreated|1", ui.Messages);
		}

		[Theory]
		[InlineData("quantity")]
		[InlineData("bin")]
		[InlineData("bin button")]
		public void AdvancedScansAndTheBinButtonAskForAMaterialFirst(string action)
		{
			TestUI ui = Begin(false);
			var events = ui.Events<IMaterialsAdvEvents>();
			if (action == "quantity")
				events.OnQuantityScanned(3);
			else if (action == "bin")
				events.OnBinLocationScanned(events.GetBinLocationByCode("BIN1"));
			else
				events.OnBinLocationButtonPressed();
			// The whole message list is compared, so each action must log exactly this one error
			// and nothing else.
			Assert.Equal(new[] { "Error: PleaseSelectAMaterialFirst" }, ui.Messages);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void AnUnplannedItemIsAddedOnlyWhenAllowedAndKnown(bool legacy)
		{
			// With insertion allowed and X registered as an item, scanning X adds a new line with
			// quantity 0 in the item's default warehouse.
			TestUI ui = Begin(legacy, s =>
			{
				s.Configuration.PDCCanInsertNewMaterialsIntoPOs = true;
				s.Items.Add(new Item { Code = "X", Name = "Extra", DefaultWarehouseCode = "W1", UoM = "pc" });
			});
			ScreenRecorder screen = legacy ? ui.Screen<IMaterialsScreen>() : ui.Screen<IMaterialsAdvScreen>();
			Action<string> scan = legacy ? (Action<string>)ui.Events<IMaterialsEvents>().OnTextItemScanned : ui.Events<IMaterialsAdvEvents>().OnTextItemScanned;

			scan("X");
			PDCMaterial added = Material("X");
			Assert.Same(added, screen.Last("SelectItem"));
			Assert.True(added.IsNew);
			Assert.Equal(0, added.Quantity);
			Assert.Equal("W1", added.WarehouseCode);
			Assert.Equal("OP1", added.ProductionOrderOperationID);
			scan("Y");
			Assert.Contains("Error: InvalidItemCode|Y", ui.Messages);
			// Z, like Y, is not a registered item, so the error appears after the switch too. The
			// final count of 5 is the four planned lines plus X.
			AppLogic.Me.Configuration.PDCCanInsertNewMaterialsIntoPOs = false;
			scan("Z");
			Assert.Contains("Error: InvalidItemCode|Z", ui.Messages);
			Assert.Equal(5, AppLogic.Me.CurrentPDCBooking.Materials.Count);
		}

		[Fact]
		public void LegacyBatchQuantitiesRewriteTheLinesAndCollectTheirBins()
		{
			// Gives planned line B an existing B1 line of 1 in BIN1. Updating B's quantity then
			// opens the batch picker with that 1 prefilled.
			TestUI ui = Begin(true, s => s.PlannedMaterials["OP1"][2].SerialBatchNumbers.Add(new PDCSerialBatch { SerialBatchNumber = "B1", Quantity = 1, BinLocation = 11, BinLocationName = "BIN1" }));
			PickLegacy(ui, "B").OnUpdateSelectedItem(4, null);
			var items = (List<SerialBatchItem>)ui.Screen<IMaterialBatchNumberPickerScreen>().Last("SetListDataSource");
			// The picker offers only W1 batches, so the W2 entry of B1 is absent.
			Assert.Equal(new[] { "B1|1", "B2|0" }, items.Select(b => b.Number + "|" + b.SelectedQuantity));
			var picker = ui.Events<IMaterialBatchNumberPickerEvents>();
			picker.OnBatchNumberScanned("B2");
			picker.OnSelectBatchNumber((SerialBatchItem)ui.Screen<IMaterialBatchNumberPickerScreen>().Last("SelectSerialBatchItem"));
			// Two adds on B2 make 2. Updating B1 to 2 then replaces its 1, giving a total of 2 + 2
			// = 4 that matches the line quantity.
			picker.OnAddQuantity(1);
			picker.OnAddQuantity(1);
			picker.OnSelectBatchNumber(items[0]);
			picker.OnUpdateQuantity(2);
			picker.OnProcessSelectedNumbers();

			Assert.True(ui.Screen<IMaterialBatchNumberPickerScreen>().Closed);
			PDCMaterial b = Material("B");
			Assert.Equal(new[] { "B1|2|BIN1", "B2|2|" }, b.SerialBatchNumbers.Select(l => l.SerialBatchNumber + "|" + l.Quantity + "|" + l.BinLocationName));
			// Only batch lines that carry a bin feed `BinLocations`, so B2 (no bin) adds nothing
			// and BIN1 holds 2 with internal number 11.
			Assert.Equal("BIN1|2|11", string.Join(",", b.BinLocations.Select(l => l.BinLocationName + "|" + l.Quantity + "|" + l.BinLocation)));
		}

		[Theory]
		[InlineData(0, 3.0, "Error: SerialBatchQuantityError|B", false)]
		[InlineData(0, 5.0, "Error: QuantityExceedsBookedQuantity|B", false)]
		[InlineData(1, 5.0, "Warning: QuantityExceedsBookedQuantity|B", true)]
		[InlineData(0, 6.0, "Error: BookedQuantityExceedsAvailableQuantity|B1", false)]
		[InlineData(1, 6.0, "Warning: BookedQuantityExceedsAvailableQuantity|B1", true)]
		public void LegacyBatchPickerChecksTotalsAndAvailability(int permission, double picked, string message, bool closed)
		{
			// The cases run against quantity 4. Picking 3 falls short, and 5 exceeds the booked
			// quantity. Picking 6 also exceeds B1's 5 available in W1. With permission 1 the last
			// two become warnings and the picker closes with the line written.
			TestUI ui = Begin(true, s => s.Configuration.PDCOverbookingPermission = permission);
			var events = PickLegacy(ui, "B");
			// The picker opens without a batch selected, so the add below is refused.
			events.OnSerialBatchPressed();
			var picker = ui.Events<IMaterialBatchNumberPickerEvents>();
			picker.OnAddQuantity(1);
			Assert.Contains("Error: YouShouldPickABatchNumberFirst", ui.Messages);
			picker.OnBatchNumberScanned("B9");
			Assert.Contains("Error: NoBatchNumberFoundForNumber|B9", ui.Messages);
			// Fixes the booked total of 4 that the picker compares the picked quantity against.
			Material("B").Quantity = 4;
			picker.OnBatchNumberScanned("B1");
			picker.OnSelectBatchNumber((SerialBatchItem)ui.Screen<IMaterialBatchNumberPickerScreen>().Last("SelectSerialBatchItem"));
			picker.OnUpdateQuantity((decimal)picked);
			picker.OnProcessSelectedNumbers();

			Assert.Contains(message, ui.Messages);
			Assert.Equal(closed, ui.Screen<IMaterialBatchNumberPickerScreen>().Closed);
			Assert.Equal(closed ? 1 : 0, Material("B").SerialBatchNumbers.Count);
		}

		[Fact]
		public void LegacySerialNumbersMustBeKnownAndMatchTheQuantity()
		{
			TestUI ui = Begin(true);
			PickLegacy(ui, "S").OnUpdateSelectedItem(2, null);
			var picker = ui.Events<IMaterialSerialNumberPickerEvents>();
			picker.OnSerialNumberScanned("SN1");
			// The lower-case repeat of SN1 is not added again; the result below holds only SN1 and
			// SN2.
			picker.OnSerialNumberScanned("sn1");
			picker.OnSerialNumberScanned("SN3");
			Assert.Contains("Error: NoSerialNumberFoundForNumber|SN3", ui.Messages);
			// Only one of the two required serials is picked here, so processing is refused.
			picker.OnProcessSelectedNumbers();
			Assert.Contains("Error: SerialBatchQuantityError|S", ui.Messages);
			picker.OnSerialNumberScanned("SN2");
			picker.OnProcessSelectedNumbers();

			Assert.True(ui.Screen<IMaterialSerialNumberPickerScreen>().Closed);
			Assert.Equal(new[] { "SN1|1|True", "SN2|1|True" }, Material("S").SerialBatchNumbers.Select(l => l.SerialBatchNumber + "|" + l.Quantity + "|" + l.IsSerial));
			PickLegacy(ui, "S").OnSerialBatchPressed();
			picker = ui.Events<IMaterialSerialNumberPickerEvents>();
			// Reopening rebuilds `SerialBatchItems` from the written lines, so index 0 is SN1.
			// Deleting it and lowering the quantity to 1 leaves SN2 alone.
			picker.OnSelectSerialNumber(AppLogic.Me.SerialBatchItems[0]);
			picker.OnDeletePressed();
			Material("S").Quantity = 1;
			picker.OnProcessSelectedNumbers();
			Assert.Equal("SN2", Material("S").SerialBatchNumbers.Single().SerialBatchNumber);
		}

		[Theory]
		[InlineData(true, 0)]
		[InlineData(false, 1)]
		public void ForcedEntryRefusesDoneWhileNumbersDoNotMatchTheQuantity(bool legacy, int permission)
		{
			// With prefill on, B and S start at their planned 4 and 2. That is why a B1 line of 5
			// exceeds the booked quantity and S without serials fails the count.
			TestUI ui = Begin(legacy, s =>
			{
				s.Configuration.PDCForceEnterMaterialSerialBatchQuantities = true;
				s.Configuration.PDCPreFillPlannedMaterialQuantities = true;
				s.Configuration.PDCOverbookingPermission = permission;
			});
			Action done = legacy ? (Action)ui.Events<IMaterialsEvents>().OnDonePressed : ui.Events<IMaterialsAdvEvents>().OnDonePressed;
			Material("B").SerialBatchNumbers.Add(new PDCSerialBatch { SerialBatchNumber = "B1", Quantity = 5 });
			done();
			// Permission 0 makes the overbooking an error, while permission 1 makes it a warning.
			// In the second case the count error reported is the one for S.
			Assert.Contains(permission == 0 ? "Error: QuantityExceedsBookedQuantity|B" : "Warning: QuantityExceedsBookedQuantity|B", ui.Messages);
			Assert.Contains(permission == 0 ? "Error: SerialBatchQuantityError|B" : "Error: SerialBatchQuantityError|S", ui.Messages);
			Assert.False(ui.Opened<IJobConfirmationScreen>());
			// After B matches 4 and S gets two serials, Done proceeds to the confirmation screen.
			Material("B").SerialBatchNumbers[0].Quantity = 4;
			Material("S").SerialBatchNumbers.Add(new PDCSerialBatch { SerialBatchNumber = "SN1", Quantity = 1 });
			Material("S").SerialBatchNumbers.Add(new PDCSerialBatch { SerialBatchNumber = "SN2", Quantity = 1 });
			done();
			Assert.True(ui.Opened<IJobConfirmationScreen>());
		}

		static IMaterialBatchNumberPickerAdvEvents OpenAdvBatchPicker(TestUI ui, decimal quantity)
		{
			var events = PickAdv(ui, "B");
			events.OnQuantityScanned(quantity);
			events.OnSerialBatchPressed();
			return ui.Events<IMaterialBatchNumberPickerAdvEvents>();
		}

		[Fact]
		public void AdvancedBatchRowsWithSplitBinsRewriteTheLinesAndCollectTheirBins()
		{
			TestUI ui = Begin(false);
			var picker = OpenAdvBatchPicker(ui, 4);
			picker.OnBatchNumberScanned("B2", 1, "BIN1");
			picker.OnBatchNumberScanned("B1", 2, "BIN1");
			var rows = AppLogic.Me.SerialBatchItems;
			// The rows are the same list object the screen shows, so changes made through events
			// are visible in both.
			Assert.Same(rows, ui.Screen<IMaterialBatchNumberPickerAdvScreen>().Last("SetListDataSource"));
			picker.OnSelectBatchNumber(rows[1]);
			// Split copies the selected B1 row. The field change then moves the copy to BIN2 and
			// the update sets it to 1, giving 1 + 2 + 1 = 4.
			picker.OnSplitPressed();
			picker.OnFieldValueChanged("BIN2", 0);
			picker.OnUpdateQuantity(1);
			// The available column comes from each batch's `BinLocationList`: B2 has 4 in BIN1,
			// and B1 has 3 in BIN1 and 2 in BIN2.
			Assert.Equal(new[] { "B2|BIN1|1|4", "B1|BIN1|2|3", "B1|BIN2|1|2" }, rows.Select(r => r.Number + "|" + r.BinLocation + "|" + r.SelectedQuantity + "|" + r.UI_AvailableQuantity));
			picker.OnProcessSelectedNumbers();

			Assert.True(ui.Screen<IMaterialBatchNumberPickerAdvScreen>().Closed);
			PDCMaterial b = Material("B");
			Assert.Equal(new[] { "B2|BIN1|11|1", "B1|BIN1|11|2", "B1|BIN2|12|1" }, b.SerialBatchNumbers.Select(l => l.SerialBatchNumber + "|" + l.BinLocationName + "|" + l.BinLocation + "|" + l.Quantity));
			// Bin totals are summed per bin: BIN1 = 1 + 2 = 3, BIN2 = 1.
			Assert.Equal("BIN1|3,BIN2|1", string.Join(",", b.BinLocations.Select(l => l.BinLocationName + "|" + l.Quantity)));
			ui.Events<IMaterialsAdvEvents>().OnSerialBatchPressed();
			// Reopening the picker rebuilds the same three rows from the written lines.
			Assert.Equal(new[] { "B2|BIN1|1|4", "B1|BIN1|2|3", "B1|BIN2|1|2" }, AppLogic.Me.SerialBatchItems.Select(r => r.Number + "|" + r.BinLocation + "|" + r.SelectedQuantity + "|" + r.UI_AvailableQuantity));
		}

		[Theory]
		[InlineData(0, 5.0, 4.0, "Error: SerialBatchQuantityError|B", false)]
		[InlineData(0, 5.0, 6.0, "Error: QuantityExceedsBookedQuantity|B", false)]
		[InlineData(0, 5.0, 5.0, "Error: BookedQuantityExceedsAvailableQuantity|B2, BIN1", false)]
		[InlineData(1, 5.0, 6.0, "Warning: BookedQuantityExceedsAvailableQuantity|B2, BIN1", true)]
		[InlineData(0, 0.0, 5.0, "Error: BookedQuantityExceedsAvailableQuantity|B2, BIN1", false)]
		public void AdvancedBatchPickerChecksTotalAndTheAvailableQuantityOfEachRow(int permission, double booked, double scanned, string message, bool closed)
		{
			// B2 has 4 in BIN1. Booked 5 with 4 scanned falls short and 6 exceeds; 5 passes the
			// total but not the stock. A booked 0 still yields the stock error, and the message
			// names batch and bin. The material quantity stays as scanned in every case.
			TestUI ui = Begin(false, s => s.Configuration.PDCOverbookingPermission = permission);
			var picker = OpenAdvBatchPicker(ui, (decimal)booked);
			picker.OnBatchNumberScanned("B2", (decimal)scanned, "BIN1");
			picker.OnProcessSelectedNumbers();

			Assert.Contains(message, ui.Messages);
			Assert.Equal(closed, ui.Screen<IMaterialBatchNumberPickerAdvScreen>().Closed);
			Assert.Equal(closed ? 1 : 0, Material("B").SerialBatchNumbers.Count);
			Assert.Equal((decimal)booked, Material("B").Quantity);
		}

		[Fact]
		public void AdvancedBatchPickerKeepsOneWarehouseAndKnownBins()
		{
			TestUI ui = Begin(false);
			var picker = OpenAdvBatchPicker(ui, 4);
			// With no row selected, split and delete each log the same error.
			picker.OnSplitPressed();
			picker.OnDeletePressed();
			Assert.Equal(2, ui.Messages.Count(m => m == "Error: YouShouldPickABatchNumberFirst"));
			picker.OnBatchNumberScanned("B9", 1, null);
			Assert.Contains("Error: NoBatchNumberFoundForNumber|B9", ui.Messages);
			picker.OnBatchNumberScanned("B1", 2, "BIN1");
			var rows = AppLogic.Me.SerialBatchItems;
			// B1 exists in two warehouses, so a scan adds a row for each, and processing then
			// rejects the mix.
			Assert.Equal(new[] { "W1|BIN1", "W2|BIN9" }, rows.Select(r => r.Warehouse + "|" + r.BinLocation));
			picker.OnProcessSelectedNumbers();
			Assert.Contains("Error: SerialBatchNumberMustHaveSameWarehouse|B1", ui.Messages);
			picker.OnSelectBatchNumber(rows[0]);
			picker.OnFieldValueChanged("BINX", 0);
			Assert.Contains("Error: BinLocationDoesNotExist|BINX", ui.Messages);
			// BIN9 exists but belongs to W2, so the row keeps BIN1, while an unknown code such as
			// BINX logs an error.
			picker.OnFieldValueChanged("BIN9", 0);
			Assert.Equal("BIN1", rows[0].BinLocation);
			picker.OnSelectBatchNumber(rows[1]);
			picker.OnDeletePressed();
			picker.OnBatchNumberScanned("B2", 2, "BIN1");
			picker.OnProcessSelectedNumbers();

			Assert.True(ui.Screen<IMaterialBatchNumberPickerAdvScreen>().Closed);
			Assert.Equal(new[] { "B1", "B2" }, Material("B").SerialBatchNumbers.Select(l => l.SerialBatchNumber));
		}

		[Fact]
		public void AdvancedSerialNumbersAreWrittenWithTheirBins()
		{
			TestUI ui = Begin(false);
			var events = PickAdv(ui, "S");
			events.OnQuantityScanned(2);
			events.OnSerialBatchPressed();
			var picker = ui.Events<IMaterialSerialNumberPickerAdvEvents>();
			picker.OnSerialNumberScanned("SN1");
			picker.OnSerialNumberScanned("SN2");
			picker.OnSerialNumberScanned("sn1");
			// The lower-case repeat of SN1 adds no third row.
			Assert.Equal(2, AppLogic.Me.SerialBatchItems.Count);
			picker.OnProcessSelectedNumbers();

			Assert.True(ui.Screen<IMaterialSerialNumberPickerAdvScreen>().Closed);
			// Each serial takes the bin it is stocked in, with the internal number from `Begin`.
			Assert.Equal(new[] { "SN1|BIN1|11|1", "SN2|BIN2|12|1" }, Material("S").SerialBatchNumbers.Select(l => l.SerialBatchNumber + "|" + l.BinLocationName + "|" + l.BinLocation + "|" + l.Quantity));
		}

		[Fact]
		public void AdvancedSerialPickerNeedsTheQuantityInOneWarehouse()
		{
			TestUI ui = Begin(false);
			var events = PickAdv(ui, "S");
			events.OnQuantityScanned(2);
			events.OnSerialBatchPressed();
			var picker = ui.Events<IMaterialSerialNumberPickerAdvEvents>();
			picker.OnDeletePressed();
			Assert.Contains("Error: YouShouldPickASerialNumberFirst", ui.Messages);
			picker.OnSerialNumberScanned("SN9");
			Assert.Contains("Error: NoSerialNumberFoundForNumber|SN9", ui.Messages);
			picker.OnSerialNumberScanned("SN1");
			// SN3 is accepted here although it is in W2. The warehouse mix is caught only when
			// processing, and nothing is written to the line.
			picker.OnSerialNumberScanned("SN3");
			picker.OnProcessSelectedNumbers();
			Assert.Contains("Error: SerialBatchNumberMustHaveSameWarehouse|SN3", ui.Messages);
			Assert.Empty(Material("S").SerialBatchNumbers);
			picker.OnSelectSerialNumber(AppLogic.Me.SerialBatchItems[1]);
			picker.OnDeletePressed();
			picker.OnProcessSelectedNumbers();
			Assert.Contains("Error: SerialBatchQuantityError|S", ui.Messages);
			Assert.False(ui.Screen<IMaterialSerialNumberPickerAdvScreen>().Closed);
			// The quantity is set through the materials screen while the picker is still open.
			// Processing after that leaves quantity 0 and no serial lines.
			events.OnQuantityScanned(0);
			picker.OnSerialNumberScanned("SN3");
			picker.OnProcessSelectedNumbers();
			Assert.Equal(0, Material("S").Quantity);
			Assert.Empty(Material("S").SerialBatchNumbers);
		}

		[Fact]
		public void ABinSplitOfAPlainMaterialIsBooked()
		{
			TestUI ui = Begin(false);
			var events = PickAdv(ui, "M1");
			events.OnQuantityScanned(4);
			events.OnBinLocationButtonPressed();
			var picker = ui.Events<IMaterialBinLocationPickerAdvEvents>();
			// The second BIN1 scan replaces the first row's 1 with 2 rather than adding to it, so
			// the rows end as BIN1 2 and BIN2 2, totalling 4.
			picker.OnBinLocationScanned("BIN1", 1);
			picker.OnBinLocationScanned("BIN2", 2);
			picker.OnBinLocationScanned("BIN1", 2);
			picker.OnProcessSelectedBinLocations();
			Assert.True(ui.Screen<IMaterialBinLocationPickerAdvScreen>().Closed);
			events.OnDonePressed();
			Confirm(ui);

			var booked = ui.Server.PDCBookings.Single().Materials.First(m => m.ItemCode == "M1");
			// The fourth field is the bin stock of M1 from `BinQuantities`: 3 in BIN1 and 5 in
			// BIN2.
			Assert.Equal(new[] { "BIN1|11|2|3", "BIN2|12|2|5" }, booked.BinLocations.Select(l => l.BinLocationName + "|" + l.BinLocation + "|" + l.Quantity + "|" + l.UI_AvailableQuantity));
		}

		[Theory]
		[InlineData(0, "BIN1:2", "Error: NonSerialBatchQuantityError|M1", false)]
		[InlineData(1, "BIN1:4", "Warning: BookedQuantityExceedsAvailableQuantity|BIN1", true)]
		[InlineData(0, "BIN3:4", "Error: BookedQuantityExceedsAvailableQuantity|BIN3", false)]
		[InlineData(0, "BIN1:2,BIN9:2", "Warning: BinLocationsMustHaveSameWarehouse|BIN9", false)]
		[InlineData(0, "BINX:4", "Error: BinLocationDoesNotExist|BINX", false)]
		public void ABinSplitMustMatchTheQuantityWithinStockAndOneWarehouse(int permission, string scans, string message, bool closed)
		{
			TestUI ui = Begin(false, s =>
			{
				s.Configuration.PDCOverbookingPermission = permission;
				s.BinLocations.Add(new BinLocation { BinLocationCode = "BIN3", InternalNumber = 13, WarehouseCode = "W1" }); // no stock of M1
			});
			var events = PickAdv(ui, "M1");
			events.OnQuantityScanned(4);
			events.OnBinLocationButtonPressed();
			var picker = ui.Events<IMaterialBinLocationPickerAdvEvents>();
			// Each scan is written as "bin:quantity", and several are joined by commas.
			foreach (string[] scan in scans.Split(',').Select(x => x.Split(':')))
				picker.OnBinLocationScanned(scan[0], decimal.Parse(scan[1]));
			picker.OnProcessSelectedBinLocations();

			Assert.Contains(message, ui.Messages);
			Assert.Equal(closed, ui.Screen<IMaterialBinLocationPickerAdvScreen>().Closed);
		}

		[Fact]
		public void BinSplitRowsCanBeChangedAndDeletedAndSerialBatchItemsHaveNone()
		{
			TestUI ui = Begin(false);
			// Batch items have no bin split; only an info message is logged.
			PickAdv(ui, "B").OnBinLocationButtonPressed();
			Assert.Contains("Info: ThisFunctionIsNotAvailableForSerialBatchItems", ui.Messages);
			var events = PickAdv(ui, "M1");
			events.OnQuantityScanned(4);
			events.OnBinLocationButtonPressed();
			var picker = ui.Events<IMaterialBinLocationPickerAdvEvents>();
			picker.OnDeletePressed();
			Assert.Contains("Error: YouShouldPickAnItemFirst", ui.Messages);
			picker.OnBinLocationScanned("BIN1", 1);
			picker.OnBinLocationScanned("BIN2", 1);
			// The picker rows are the material's own `BinLocations` list. Changing BIN2 to 4 and
			// deleting BIN1 leaves a single row matching the quantity.
			var rows = Material("M1").BinLocations;
			picker.OnSelectBinLocation(rows[1]);
			picker.OnQuantityChanged(4);
			picker.OnSelectBinLocation(rows[0]);
			picker.OnDeletePressed();
			picker.OnProcessSelectedBinLocations();

			Assert.True(ui.Screen<IMaterialBinLocationPickerAdvScreen>().Closed);
			Assert.Equal("BIN2|4", string.Join(",", Material("M1").BinLocations.Select(l => l.BinLocationName + "|" + l.Quantity)));
		}

		[Fact]
		public void PreFillTakesTheAvailableQuantityOfTheBinInsteadOfTheScannedOne()
		{
			TestUI ui = Begin(false, s => s.Configuration.PDCPreFillBinLocationAvailableQuantities = true);
			var picker = OpenAdvBatchPicker(ui, 4);
			picker.OnBatchNumberScanned("B2", 1, "BIN1");
			// With prefill on, the scanned 1 is replaced by B2's 4 available in BIN1.
			Assert.Equal(4, AppLogic.Me.SerialBatchItems.Single().SelectedQuantity);
			PickAdv(ui, "M1").OnBinLocationButtonPressed();
			ui.Events<IMaterialBinLocationPickerAdvEvents>().OnBinLocationScanned("BIN1", 1);
			// M1's BIN1 row takes the 3 from `BinQuantities` instead of the scanned 1.
			Assert.Equal(3, Material("M1").BinLocations.Single().Quantity);
		}
	}
}
