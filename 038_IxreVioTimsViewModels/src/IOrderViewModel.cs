/*
 * Declares a selectable row for one Order. It covers the order's header fields as display strings,
 * its comments and the view models of its lines.
 */
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.Managers;
using System.Collections.Generic;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.ViewModels
{
	public interface IOrderViewModel : ISelectableViewModel
	{
		List<OrderComment> Comments { get; }
		string CustomerCode { get; }
		string DeliveryCharge { get; }
		string DestinationBranch { get; }
		string Discount { get; }
		string FormattedOrderDate { get; }
		string FormattedOrderNumber { get; }
		string FormattedShipDate { get; }
		/// <summary>
		/// GasPurchaseOrder, PurchaseOrder and ReleaseNumber are the header fields callers may
		/// write. The matching Is...Required flags are read-only.
		/// </summary>
		string GasPurchaseOrder { get; set; }
		string HandheldStatus { get; }
		string HazardousCharge { get; }
		bool IsGasPurchaseOrderRequired { get; }
		bool IsNewWarehouseTransfer { get; }
		bool IsPurchaseOrderRequired { get; }
		bool IsWarehouseTransfer { get; }
		Order Order { get; set; }
		/// <summary>
		/// Line view models can be reached through this settable IList and also through
		/// GetOrderLineViewModels, which returns an array.
		/// </summary>
		IList<IOrderLineViewModel> OrderLineViewModels { get; set; }
		string OriginationBranch { get; }
		OrderPaymentType PaymentType { get; }
		string PurchaseOrder { get; set; }
		string ReleaseNumber { get; set; }
		string Salesperson { get; }
		string ShipVia { get; }
		string Territory { get; }
		string TotalCustomerPortion { get; }
		decimal TotalExtendedPrice { get; }

		IOrderLineViewModel[] GetOrderLineViewModels();
		void RefreshLines();
	}
}
