/*
 * Checks InventoryManager against the running server and the local SQLite tables: item lookups at
 * one location, the download of count files and their lines, and adding and recounting a count
 * line. Downloads are read back through the data access classes to see what was stored.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using Xunit;

namespace IxreVio.Tests.Managers
{
	/// <summary>Inventory inquiry and physical inventory (jobs 19 and 21) through InventoryManager, the server stand-in and SQLite.</summary>
	public class InventoryManagerTests : SignedInTests
	{
		public InventoryManagerTests(ServerFixture server) : base(server) { }

		private IInventoryManager Inventory => Get<IInventoryManager>();

		/// <summary>
		/// Builds a lookup key: RetrieveInventory looks for the supplier and part at the one
		/// location in Locations.
		/// </summary>
		private static Inventory _Item(string supplier, string part, string location) =>
			new Inventory { Supplier = supplier, Part = part, Locations = new List<InventoryLocation> { new InventoryLocation { Location = location } } };

		[Fact]
		public async Task AnItemIsFoundAtItsLocation_AnUnknownOneIsNotOnFile_AndOneNotStockedThereIsLocationNotOnFile()
		{
			var found = await Inventory.RetrieveInventory(_Item("AIR", "OX300", "01"));
			Assert.Equal((true, ValidationFailureType.None), (found.Success, found.ValidationFailureType));
			Assert.Equal(12m, Assert.Single(found.Value.Locations).QuantityOnHand);

			// Neither an unknown item nor a location without the item fails the call. Success
			// stays true and ValidationFailureType carries the case, so callers must check both.
			var unknown = await Inventory.RetrieveInventory(_Item("AIR", "XX999", "01"));
			Assert.Equal((true, ValidationFailureType.NotOnFile), (unknown.Success, unknown.ValidationFailureType));
			var elsewhere = await Inventory.RetrieveInventory(_Item("AIR", "OX300", "T06"));
			Assert.Equal((true, ValidationFailureType.LocationNotOnFile), (elsewhere.Success, elsewhere.ValidationFailureType));
		}

		[Fact]
		public async Task CountFilesAreListedWithAHeaderRecord_AndACountsLinesDownloadPageByPage()
		{
			// Besides the count file PI-0001, the list download stores a separate row,
			// COUNT_HEADER, that is marked IsHeaderRecord.
			var list = await Inventory.RetrievePhysicalInventoryHardgoodList(new PhysicalInventoryHardgood { Location = "01", ExcludePostedCounts = true });
			Assert.True(list.Success, list.Message);
			var stored = Get<IPhysicalInventoryHardgoodDataAccess>().SelectAll();
			Assert.Equal(new[] { "COUNT_HEADER", "PI-0001" }, stored.Select(count => count.CountId).OrderBy(id => id));
			Assert.True(stored.Single(count => count.CountId == "COUNT_HEADER").IsHeaderRecord);

			// At two lines a page, the three lines of PI-0001 take two pages. The single details
			// call is expected to end with all three lines stored, page number 1 and no pages
			// left, and with these fields updated on the passed count object.
			App.LocalSettings.PhysicalInventoryPageSize = 2;
			var count = stored.Single(header => header.CountId == "PI-0001");
			var details = await Inventory.RetrievePhysicalInventoryHardgoodDetails(count);
			Assert.True(details.Success, details.Message);
			Assert.Equal((3, 3, 1, 0m, 3m), (count.CountOfDetailsDownloaded, count.TotalCount.Value, count.PageNumber.Value, count.PagesLeftToDownload.Value, count.MaxPresentationIndex));
			Assert.Equal(new[] { "GLV-L", "REG-100", "ROD-7018" }, Get<IPhysicalInventoryHardgoodDetailDataAccess>().SelectByIndex("PI-0001").Select(line => line.Part).OrderBy(part => part));
			// No count id is left marked as downloading once the call returns.
			Assert.Empty(Inventory.CountIdsDownloading);
		}

		[Fact]
		public async Task ACountLineIsAddedThenCountedAgain()
		{
			var added = await Inventory.AddPhysicalInventoryHardgoodDetail(new PhysicalInventoryHardgoodDetail { CountId = "PI-0002", Supplier = "LIN", Part = "GLV-L", BinLocation = "C1-05", CountedQuantity = 2 });
			Assert.True(added.Success, added.Message);
			Assert.Equal((ItemType.Hardgood, 2m, 10m), (added.Value.ItemType, added.Value.CountedQuantity.Value, added.Value.QuantityOnHand));

			// AddCount adds to the stored count: 2 + 3 = 5. The adjustment then comes to -5
			// against the 10 on hand.
			added.Value.CountedQuantity = 3;
			added.Value.CountAction = UpdateCountAction.AddCount;
			var counted = await Inventory.UpdatePhysicalInventoryHardgoodDetail(added.Value);
			Assert.True(counted.Success, counted.Message);
			Assert.Equal((5m, -5m), (counted.Value.CountedQuantity.Value, counted.Value.AdjustQuantity.Value));

			var unknownCount = await Inventory.AddPhysicalInventoryHardgoodDetail(new PhysicalInventoryHardgoodDetail { CountId = "PI-9999", Supplier = "LIN", Part = "GLV-L" });
			Assert.Equal((false, "Count file PI-9999 not on file."), (unknownCount.Success, unknownCount.Message));
		}
	}
}
