/*
 * Tests that the app's data access classes store and read back customers, count lines, favorites,
 * a pending order and the order configuration in a real SQLite file. xUnit builds a new instance
 * for each test, so the constructor creates the tables and Dispose destroys them for every test.
 * _Reopen closes the connection and opens a new one, so a test can check that rows come back from
 * the file after a new start and not from the open connection. Each data access class is built on
 * whichever database instance is current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.PickingTicket;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.MobileCore.Sqlite.Droid;
using IxreVio.Tims.DataAccess;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;
using Xunit;
using ApplicationDataAccess = IxreVio.Tims.DataAccess.ApplicationDataAccess;
using IApplicationDataAccess = IxreVio.Tims.DataAccess.Contracts.IApplicationDataAccess;

namespace IxreVio.Tests.Offline
{
	/// <summary>The app's data access on a real SQLite file (TimsMobile.sqlite) in the temporary data folder, made afresh for each test.</summary>
	public class DataAccessTests : IDisposable
	{
		/// <summary>
		/// Not readonly because _Reopen swaps in a new instance, and any data access made after a
		/// reopen must be built on the new one.
		/// </summary>
		private AndroidSqliteDatabase mDatabase = new AndroidSqliteDatabase();

		/// <summary>
		/// Runs once per test, because xUnit constructs the class afresh for each test.
		/// </summary>
		public DataAccessTests() => new DataAccess(mDatabase).Initialize();

		public void Dispose() => new DataAccess(mDatabase).Destroy();

		/// <summary>Closes the file and opens it again, as a new start of the app does.</summary>
		private void _Reopen()
		{
			mDatabase.Close();
			mDatabase = new AndroidSqliteDatabase();
			new DataAccess(mDatabase).Initialize();
		}

		/// <summary>
		/// For example, _Customer("P2001", true, true) is a prospect that is also one of mine, with
		/// the last name "Customer P2001".
		/// </summary>
		private static Customer _Customer(string code, bool mine, bool prospect) =>
			new Customer { CustomerId = Guid.NewGuid(), CustomerCode = code, LastName = "Customer " + code, IsMyCustomer = mine, IsProspect = prospect };

		[Fact]
		public void SavedCustomersAreFoundAfterAReopen_MineMyProspectsAndByCode()
		{
			ICustomerDataAccess customers = new CustomerDataAccess(mDatabase);
			// The four customers cover every combination of mine and prospect, so each select
			// below has exactly one right answer.
			customers.Save(new List<Customer> { _Customer("C1001", true, false), _Customer("C1003", false, false), _Customer("P2001", true, true), _Customer("P2002", false, true) });
			_Reopen();

			ICustomerDataAccess found = new CustomerDataAccess(mDatabase);
			// C1003 is left out because it is not mine, and P2001 is left out because it is a
			// prospect.
			Assert.Equal(new[] { "C1001" }, found.SelectMyCustomers().Select(customer => customer.CustomerCode));
			Assert.Equal(new[] { "P2001" }, found.SelectMyProspects().Select(customer => customer.CustomerCode));
			// For customers, SelectByIndex looks a customer up by its code, and an unknown code
			// gives an empty result rather than null.
			Assert.Equal("Customer C1003", Assert.Single(found.SelectByIndex("C1003")).LastName);
			Assert.Empty(found.SelectByIndex("C9999"));
		}

		[Fact]
		public void CountLinesAreFoundAndDeletedByTheirCountId()
		{
			IDataAccessBase<PhysicalInventoryHardgoodDetail> details = new PhysicalInventoryHardgoodDetailDataAccess(mDatabase);
			// There are three lines: two under PI-0001 and one under PI-0002, all with supplier
			// LIN.
			details.Save(new[] { ("PI-0001", "REG-100"), ("PI-0001", "GLV-L"), ("PI-0002", "GLV-L") }
				.Select(line => new PhysicalInventoryHardgoodDetail { PhysicalInventoryDetailId = Guid.NewGuid(), CountId = line.Item1, Supplier = "LIN", Part = line.Item2 }).ToList());

			// This is a second instance, so the rows it finds come from the table and not from the
			// instance that saved them.
			IDataAccessBase<PhysicalInventoryHardgoodDetail> fresh = new PhysicalInventoryHardgoodDetailDataAccess(mDatabase);
			// The parts are sorted before comparing because the test does not depend on the order
			// the rows come back in.
			Assert.Equal(new[] { "GLV-L", "REG-100" }, fresh.SelectByIndex("PI-0001").Select(detail => detail.Part).OrderBy(part => part));
			fresh.DeleteByIndex("PI-0001");
			// A third instance checks the delete, and the next line checks that the other count's
			// line is left alone.
			Assert.Empty(((IDataAccessBase<PhysicalInventoryHardgoodDetail>)new PhysicalInventoryHardgoodDetailDataAccess(mDatabase)).SelectByIndex("PI-0001"));
			Assert.Single(fresh.SelectByIndex("PI-0002"));
		}

		[Fact]
		public void FavoritesAreKeptPerUserAndMode_AndReplacedWhole()
		{
			IFavoriteDataAccess favorites = new FavoriteDataAccess(mDatabase);
			List<Favorite> Locations(params string[] keys) => keys.Select(key => new Favorite { Type = FavoriteType.Location, Key = key, SelectedCount = 1 }).ToList();
			favorites.Insert(Locations("01", "02"), "jsmith", 1);
			favorites.Insert(Locations("T05"), "jsmith", 2);
			// This insert for jsmith in mode 1 replaces the whole earlier set "01","02" rather
			// than adding to it. The mode 2 set stays separate.
			favorites.Insert(Locations("03"), "jsmith", 1);

			Assert.Equal(new[] { "03" }, favorites.SelectFavorites(FavoriteType.Location, "jsmith", 1).Select(favorite => favorite.Key));
			Assert.Equal(new[] { "T05" }, favorites.SelectFavorites(FavoriteType.Location, "jsmith", 2).Select(favorite => favorite.Key));
			// A different user or a different favorite type sees none of jsmith's locations.
			Assert.Empty(favorites.SelectFavorites(FavoriteType.Location, "mlee", 1));
			Assert.Empty(favorites.SelectFavorites(FavoriteType.Truck, "jsmith", 1));
			// The delete is scoped like the insert, so it clears mode 1 and leaves the T05
			// favorite in mode 2.
			favorites.Delete(FavoriteType.Location, "jsmith", 1);
			Assert.Empty(favorites.SelectFavorites(FavoriteType.Location, "jsmith", 1));
			Assert.Single(favorites.SelectFavorites(FavoriteType.Location, "jsmith", 2));
		}

		[Fact]
		public void APendingOrderIsKeptUntilDeleted()
		{
			IApplicationDataAccess data = new ApplicationDataAccess(mDatabase);
			// With no pending order stored, SelectPendingOrder gives null.
			Assert.Null(data.SelectPendingOrder());
			data.InsertPendingOrder(new Order { PurchaseOrder = "PO-7781", ShippingName = "Acme Welding Supply" });
			_Reopen();

			data = new ApplicationDataAccess(mDatabase);
			Assert.Equal("PO-7781", data.SelectPendingOrder().PurchaseOrder);
			// The pending order lives under the Order key, so deleting that key removes it.
			data.Delete(ApplicationDataAccessKeyType.Order);
			Assert.Null(data.SelectPendingOrder());
		}

		[Fact]
		public void TheOrderConfigurationKeepsPrintersAndShipViasUnderTheirOwnKeys()
		{
			var data = new ApplicationDataAccess(mDatabase);
			data.SaveConfiguration(new OrderConfiguration
			{
				AllowPriceOverrides = true,
				Printers = new List<Printer> { new Printer { PrinterName = "Front counter", PrinterNumber = 2 } },
				ShipVias = new List<ShipVia> { new ShipVia { Code = 1, Description = "Our truck" } }
			});

			// The printers and ship vias are read back from their own keys through their own
			// selects.
			Assert.Equal("Front counter", Assert.Single(data.SelectTimsPrinters()).PrinterName);
			Assert.Equal("Our truck", Assert.Single(data.SelectShipVias()).Description);
			var stored = data.Select<OrderConfiguration>(ApplicationDataAccessKeyType.OrderConfiguration);
			Assert.True(stored.AllowPriceOverrides);
			// The stored configuration comes back with both lists null, because SaveConfiguration
			// keeps them apart from the rest of the configuration.
			Assert.Null(stored.Printers);
			Assert.Null(stored.ShipVias);
		}
	}
}
