/*
 * Declares a selectable row wrapping an Inventory item. It exposes part, supplier and manufacturer
 * identifiers, list and customer prices, units of measure and tracking flags as display values,
 * along with order-history fields and cylinder ship/return counts. CanViewCost, CanViewPrice,
 * HasBeenCustomerPriced, the Item itself, Location, OrderDate, IsHistoryItem and the cylinder
 * counts are writable. The remaining members are read-only.
 */
using System;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.ViewModels;
using GalaSoft.MvvmLight.Command;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.MobileCore.IocService;
using System.Collections.Generic;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.ViewModels
{
	public interface IInventoryViewModel : ISelectableViewModel
	{
		string AvailableQuantity { get; }
		bool CanViewCost { get; set; }
		bool CanViewPrice { get; set; }
		int CylindersReturned { get; set; }
		int CylindersShipped { get; set; }

		string FormattedCustomerPrice { get; }
		string FormattedItemType { get; }
		string FormattedListCost { get; }
		string FormattedListCostWithPrompt { get; }
		string FormattedListPrice { get; }
		string FormattedListPriceWithPrompt { get; }
		string FormattedManufacturersPartNumber { get; }
		string FormattedPrimaryUnitOfMeasureWithDash { get; }
		string FormattedSecondaryUnitOfMeasureWithDash { get; }
		string FormattedTertiaryUnitOfMeasureWithDash { get; }
		string FormattedUoms { get; }
		string FullDescription { get; }
		bool HasBeenCustomerPriced { get; set; }
		string HistoryQuantity { get; }
		Guid Identity { get; }
		bool IsAssembly { get; }
		bool IsBulkRental { get; }
		bool IsHistoryItem { get; set; }
		bool IsLotNumberTracked { get; }
		bool IsQuantityControlled { get; }
		bool IsSerialTracked { get; }
		bool IsTagIdRequired { get; }
		Inventory Item { get; set; }
		int ItemType { get; }
		RelayCommand<object> ListItemTappedCommand { get; set; }
		/// <summary>
		/// ListPrice and PriceFactor are plain decimals that sit alongside the formatted price
		/// strings, for callers that compute with numbers.
		/// </summary>
		decimal ListPrice { get; }
		string Location { get; set; }
		string ManufacturersPartNumber { get; }
		string ManufacturersPartNumberUpper { get; }
		DateTime? OrderDate { get; set; }
		string OrderDateToString { get; }
		string PartNumber { get; }
		decimal PriceFactor { get; }
		string PrimaryUnitOfMeasureName { get; }
		string Supplier { get; }
		string SupplierPart { get; }
		string SupplierPartUpper { get; }
		UnitOfMeasure[] UnitsOfMeasure { get; }

		/// <summary>
		/// Receives the item's locations plus the desired location as a string, the same type as
		/// the settable Location property.
		/// </summary>
		void SaveLocations(List<InventoryLocation> locations, string desiredLocation);
	}
}
