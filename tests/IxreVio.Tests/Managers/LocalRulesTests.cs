/*
 * Runs the manager rules that make no service call, against a TestApp of its own and SQLite tables
 * created for each test: when a refresh is due, how favourites are ranked and stored, how EIS
 * field validators word their failures, and what a customer-data wipe keeps. xUnit builds a new
 * instance for each test, so the constructor and Dispose give every test fresh settings and
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies;
using Xunit;

namespace IxreVio.Tests.Managers
{
	/// <summary>The managers' rules that need no service: refresh timing, favourites, EIS field checks and the customer-data wipe; SQLite on fresh tables.</summary>
	public class LocalRulesTests : IDisposable
	{
		private readonly TestApp mApp = new TestApp();

		/// <summary>
		/// The user name is set before the tables are initialised. Favourites and user
		/// configurations are kept per user, as the favourites test shows by switching users.
		/// </summary>
		public LocalRulesTests()
		{
			mApp.LocalSettings.HardReset();
			mApp.LocalSettings.UserName = "jsmith";
			mApp.Data.Initialize();
		}

		public void Dispose() => mApp.Data.Destroy();

		private T Get<T>() => mApp.Get<T>();

		[Fact]
		public void ARefreshIsDueOnceADay_HourlyOrEveryTwoHoursByType_AndNeverWhileOneIsRunning()
		{
			var synchronization = Get<IDataSynchronizationManager>();
			var customer = new Customer();
			// A type that has never been refreshed is due.
			Assert.True(synchronization.IsRefreshRequired(customer, RefreshType.RefreshTypeOrderHistory));
			customer.LastRefreshDates[RefreshType.RefreshTypeNotes] = DateTime.Now;
			Assert.False(synchronization.IsRefreshRequired(customer, RefreshType.RefreshTypeNotes));
			customer.LastRefreshDates[RefreshType.RefreshTypeNotes] = DateTime.Now.AddDays(-1);
			Assert.True(synchronization.IsRefreshRequired(customer, RefreshType.RefreshTypeNotes));
			// Marking the type as running holds back the refresh even though the last one is a day
			// old.
			customer.RefreshTypes[RefreshType.RefreshTypeNotes] = true;
			Assert.False(synchronization.IsRefreshRequired(customer, RefreshType.RefreshTypeNotes));

			// At 90 minutes Customer is due, but Promo is due only when those 90 minutes reach
			// back into yesterday. At three hours Promo is due as well.
			var ninetyMinutesAgo = DateTime.Now.AddMinutes(-90);
			foreach (var type in new[] { RefreshType.Customer, RefreshType.Promo })
			{
				customer.RefreshTypes[type] = false;
				customer.LastRefreshDates[type] = ninetyMinutesAgo;
			}
			Assert.True(synchronization.IsRefreshRequired(customer, RefreshType.Customer));
			Assert.Equal(ninetyMinutesAgo.Date != DateTime.Today, synchronization.IsRefreshRequired(customer, RefreshType.Promo));
			customer.LastRefreshDates[RefreshType.Promo] = DateTime.Now.AddHours(-3);
			Assert.True(synchronization.IsRefreshRequired(customer, RefreshType.Promo));

			var truck = new Truck();
			Assert.True(synchronization.IsRefreshRequired(truck, RefreshType.RefreshTypeOrders));
			truck.LastRefreshDates[RefreshType.RefreshTypeOrders] = DateTime.Now;
			Assert.False(synchronization.IsRefreshRequired(truck, RefreshType.RefreshTypeOrders));
		}

		[Fact]
		public void TheTopFiveFavouritesAreTheMostChosen_LatestFirstOnATie_AndAChoiceIsKeptForTheUserAndMode()
		{
			var favorites = Get<IFavoritesManager>();
			var now = DateTime.Now;
			Favorite Location(string key, int count, int minutesAgo) => new Favorite { Type = FavoriteType.Location, Key = key, SelectedCount = count, LastSelectedDateTime = now.AddMinutes(-minutesAgo) };
			var chosen = new List<Favorite> { Location("01", 1, 1), Location("02", 5, 30), Location("03", 5, 10), Location("T05", 3, 1), Location("T06", 2, 1), Location("04", 4, 1) };

			// Worked through: 02 and 03 tie at five, and 03, chosen 10 minutes ago rather than 30,
			// comes first. 04, T05 and T06 follow by count, and 01, the sixth, drops out. Given
			// just two favourites, the result here keeps their order, 01 before 02.
			Assert.Equal(new[] { "03", "02", "04", "T05", "T06" }, favorites.GetTopFavorites(chosen).Select(favorite => favorite.Key));
			Assert.Equal(new[] { "01", "02" }, favorites.GetTopFavorites(chosen.Take(2).ToList()).Select(favorite => favorite.Key));

			// t06 matches the stored T06 despite the case and raises its count from 2 to 3, so no
			// X is made. 05 is new and comes from the factory, which gives the seven stored: the
			// six plus 05.
			favorites.UpdateFavorites(chosen, () => Location("X", 0, 0), "t06");
			favorites.UpdateFavorites(chosen, () => Location("05", 1, 0), "05");
			var stored = favorites.SelectFavorites(FavoriteType.Location);
			Assert.Equal(7, stored.Count);
			Assert.Equal(3, stored.Single(favorite => favorite.Key == "T06").SelectedCount);
			Assert.Contains(stored, favorite => favorite.Key == "05");

			// Favourites are kept per user, so another user sees none.
			mApp.LocalSettings.UserName = "mlee";
			Assert.Empty(favorites.SelectFavorites(FavoriteType.Location));
		}

		[Fact]
		public void EachEisFieldTypeGetsItsOwnCheck()
		{
			var eis = Get<IEisManager>();
			// Builds a validator from a field definition and returns null on success, otherwise
			// the engine's message.
			string Check(EisFieldType type, string input, bool required = false, int? digits = null, string min = null, string max = null, int? shortest = null, int? longest = null)
			{
				var engine = eis.CreateValidatorEngine(new EisFieldDefinition { FieldType = type, IsRequired = required, DecimalDigits = digits, ValueMin = min, ValueMax = max, LengthMin = shortest, LengthMax = longest });
				return engine.Validate(input) ? null : engine.ValidationMessage;
			}

			Assert.Equal("Must be at least 2 characters in length", Check(EisFieldType.SingleLineText, "a", shortest: 2, longest: 4));
			Assert.Equal("Cannot be longer than 4 characters in length", Check(EisFieldType.Barcode, "ABCDE", shortest: 2, longest: 4));
			// An empty value that is not required passes the length check.
			Assert.Null(Check(EisFieldType.SingleLineText, "", shortest: 2));

			// Bounds are shown with the allowed decimal places, so a maximum of 10 with one digit
			// reads 10.0.
			Assert.Equal("Cannot contain more than 1 digits after the decimal place", Check(EisFieldType.Number, "2.25", digits: 1, min: "0", max: "10"));
			Assert.Equal("Must be less than or equal to 10.0", Check(EisFieldType.Number, "11", digits: 1, min: "0", max: "10"));
			Assert.Equal("Must be greater than or equal to 0.0", Check(EisFieldType.Number, "-1", digits: 1, min: "0", max: "10"));
			Assert.Equal("Must be a numeric input", Check(EisFieldType.Number, "ten"));

			// Percent values are fractions shown as percents: 0.5 reads 50%, and 0.12 passes with
			// zero decimal digits because 12% has no decimals.
			Assert.Equal("Must be less than or equal to 50%", Check(EisFieldType.Percent, "0.6", digits: 0, max: "0.5"));
			Assert.Null(Check(EisFieldType.Percent, "0.12", digits: 0, max: "0.5"));
			Assert.Equal("Must be less than or equal to $100.00", Check(EisFieldType.Currency, "100.50", digits: 2, max: "100"));

			// Here a date field rejects only an empty required value; unparsable text in an
			// optional field passes.
			Assert.Equal("Required field", Check(EisFieldType.Date, "", required: true));
			Assert.Null(Check(EisFieldType.Date, "not a date"));
		}

		[Fact]
		public void ClearingTheCustomerDataKeepsSalespeopleAndUserConfigurations()
		{
			Get<IConfigurationManager>().InitializeUserConfiguration();
			Get<ICustomerDataAccess>().Save(new Customer { CustomerId = Guid.NewGuid(), CustomerCode = "C1001", LastName = "Acme Welding Supply" });
			Get<ILocationDataAccess>().Save(new List<Location> { new Location { LocationId = Guid.NewGuid(), LocationCode = "01", Description = "Main plant" } });
			Get<ISalespersonDataAccess>().Save(new List<Salesperson> { new Salesperson { Number = "101", Name = "Jordan Smith", Username = "jsmith" } });
			var data = Get<IApplicationDataAccess>();
			data.SaveConfiguration(new ApplicationConfiguration { StandardLocation = "01" });

			// After the wipe, customers, locations and the application configuration's values are
			// gone, while salespeople and the user configuration stay.
			Get<IResourceAccessManager>().TruncateDatabase(false);
			Assert.Empty(Get<ICustomerDataAccess>().SelectAll());
			Assert.Empty(Get<ILocationDataAccess>().SelectAll());
			Assert.Null(data.Select<ApplicationConfiguration>(ApplicationDataAccessKeyType.ApplicationConfiguration).StandardLocation);
			Assert.Single(Get<ISalespersonDataAccess>().SelectAll());
			Assert.Equal("jsmith", data.Select<UserConfiguration>(data.BuildUserConfigKey("jsmith")).Username);
		}
	}
}
