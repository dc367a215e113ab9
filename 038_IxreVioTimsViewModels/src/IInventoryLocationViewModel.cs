/*
 * Declares a selectable row for one InventoryLocation. Its quantities and prices are exposed as
 * display strings, and the host can write the cost-visibility, priced and default-location flags.
 */
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.Core;
using GalaSoft.MvvmLight.Command;
using IxreVio.Tims.Models;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.Managers;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.ViewModels
{
	public interface IInventoryLocationViewModel : ISelectableViewModel
	{
		bool CanViewCost { get; set; }
		string FormattedCustomerPrice { get; }
		string FormattedListCost { get; }
		string FormattedListPrice { get; }
		string FormattedLocationDescription { get; }
		string FormattedQtyCommitted { get; }
		string FormattedQtyOnHand { get; }
		bool HasBeenPriced { get; set; }
		InventoryLocation InventoryLocation { get; }
		bool IsDefaultLocation { get; set; }
		bool IsQuantityControlled { get; }
		string Location { get; }
		string QuantityCommitted { get; }
		string QuantityOnHand { get; }
		string QuantityOnOrder { get; }

		/// <summary>
		/// Takes customer price and cost as decimals. The formatted price and cost strings have no
		/// setters, so this call is how the contract lets callers supply those values.
		/// </summary>
		void SetCustomerPriceCost(decimal price, decimal cost);
	}
}
