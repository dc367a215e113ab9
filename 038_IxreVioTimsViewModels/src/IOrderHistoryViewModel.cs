/*
 * Declares a selectable row over an OrderHistory model. Part, supplier, location and totals are
 * display strings, and there are two lists of OrderLineHistoryViewModel lines.
 */
using IxreVio.MobileCore.ViewModels;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;
using System.Collections.Generic;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.ViewModels
{
	public interface IOrderHistoryViewModel : ISelectableViewModel
	{
		string Description { get; }
		bool IsGasItem { get; }
		ItemType ItemType { get; }
		string Location { get; }
		string MostRecentInvoiceDate { get; }
		OrderHistory OrderHistory { get; set; }
		List<OrderLineHistoryViewModel> OrderHistoryLines { get; }
		/// <summary>
		/// A second list of the same line view model type, exposed separately from
		/// OrderHistoryLines under an invoice-date name.
		/// </summary>
		List<OrderLineHistoryViewModel> OrderHistoryLinesByInvoiceDate { get; }
		string Part { get; }
		string Supplier { get; }
		string SupplierPart { get; }
		string TotalExtendedActualPrice { get; }
		string TotalOrders { get; }
		string TotalPrice { get; }
		string TotalReturns { get; }
		string TotalShips { get; }
		string TotalVolume { get; }
	}
}
