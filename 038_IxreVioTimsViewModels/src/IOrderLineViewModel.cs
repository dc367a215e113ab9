/*
 * Declares the contract for one editable order line. It wraps an OrderLine and its Inventory item,
 * and exposes quantities, volume, prices and cost as strings for binding. It also holds an
 * observable collection of tracking-info view models for ships and returns. It extends
 * INotifyPropertyChanged rather than ISelectableViewModel, and adds an OnQuantityChanged event.
 * Its methods update quantities, volume, cost, override price and totals, validate the line and
 * save it. ChangePriceSourceAction, OrderLineTapped and TrackingInfoUpdatedAction are settable
 * delegates, so the hosting page supplies the reactions to taps, price-source changes and tracking
 * updates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.MobileService.Contracts;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.ViewModels
{
	public interface IOrderLineViewModel : INotifyPropertyChanged
	{
		bool AllowPriceOverride { get; }
		bool AllowVolumeEntry { get; }
		BackorderType BackorderType { get; set; }
		string BarcodeScanningImage { get; }
		bool CanAddComments { get; }
		bool CanCollectTrackingInformation { get; }
		bool CanEditQuantities { get; }
		bool CanEditShipReturns { get; }
		bool CanHaveBackorderQuantity { get; }
		Action ChangePriceSourceAction { get; set; }
		TimsRelayCommand ChangePriceSourceCommand { get; }
		List<OrderComment> Comments { get; }
		string Cost { get; set; }
		string CustomerPortion { get; }
		ShipOrReturn CylinderShipReturn { get; }
		int DecimalsInQuantity { get; }
		int DecimalsInVolume { get; }
		string Description { get; }
		string ExtendedPrice { get; }
		string FormattedUnitOfMeasure { get; }
		List<string> FormattedUnitsOfMeasure { get; set; }
		string GrossMargin { get; set; }
		bool HasTrackingInformation { get; set; }
		bool IsComponent { get; }
		bool IsCustomerOwned { get; set; }
		bool IsCylinderAcmTracked { get; }
		bool IsFirstInGroup { get; set; }
		bool IsLotTracked { get; }
		bool IsPriceValid { get; }
		bool IsQuantityControlled { get; }
		bool IsSerialTracked { get; }
		bool IsVolumeRequired { get; }
		Inventory Item { get; }
		string ItemPrice { get; }
		string ItemType { get; }
		string LineNumber { get; }
		string LineTypeSpecificPrice { get; set; }
		int ListIndex { get; set; }
		string Location { get; set; }
		string LocationPrice { get; }
		bool MissingTrackingInformation { get; }
		OrderLine OrderLine { get; set; }
		/// <summary>
		/// Receives the OrderLine model rather than the view model, so a handler gets the model
		/// directly.
		/// </summary>
		Action<OrderLine> OrderLineTapped { get; set; }
		string OverridePrice { get; set; }
		string PickupReasonCode { get; set; }
		PickupReasonCodeRequirement PickupReasonCodeRequirement { get; }
		string Price { get; }
		OrderLinePriceSourceType PriceSourceType { get; set; }
		List<OrderLinePriceSourceType> PricingOptions { get; }
		string QuantityAvailable { get; }
		string QuantityBackordered { get; }
		string QuantityOrdered { get; set; }
		string QuantityPerAssembly { get; set; }
		string QuantityReturned { get; set; }
		string QuantityShipped { get; }
		string Returns { get; set; }
		string SelectedUnitOfMeasure { get; set; }
		ShipOrReturn ShipOrReturn { get; set; }
		string Ships { get; set; }
		string SupplierPart { get; }
		string SupplierPartLocation { get; }
		TimsRelayCommand TappedCommand { get; }
		int TrackingInformationCount { get; }
		bool TrackingInformationDependsOnQuantity { get; }
		ObservableCollection<ITrackingInfoViewModel> TrackingInformationViewModels { get; }
		/// <summary>
		/// Passes the host both the affected tracking view model and a TrackingInfoUpdateType of
		/// Delete, Verified or Refresh.
		/// </summary>
		Action<ITrackingInfoViewModel, TrackingInfoUpdateType> TrackingInfoUpdatedAction { get; set; }
		TrackingInfoValidationLevel TrackingInfoValidationLevel { get; set; }
		OrderLineValidationState ValidationState { get; set; }
		string Volume { get; set; }

		/// <summary>
		/// Paired with the public RaiseQuantityChanged method. That method's (object,
		/// QuantityChangedEventArgs) signature matches this EventHandler, so it can itself be
		/// subscribed as a handler.
		/// </summary>
		event EventHandler<QuantityChangedEventArgs> OnQuantityChanged;

		void AddAdditionalOrderInformation(Order order);
		void AddPricingOption(OrderLinePriceSourceType priceSourceType);
		/// <summary>
		/// Two overloads: one takes an Inventory item and returns an ITrackingInfoViewModel, the
		/// other takes an existing view model and returns nothing.
		/// </summary>
		ITrackingInfoViewModel AddTrackingInfoViewModel(Inventory inventoryItem);
		void AddTrackingInfoViewModel(ITrackingInfoViewModel viewModel);
		decimal CalculatedQuantityOrdered();
		void CoerceVolume();
		void DeleteTrackingInformation(ITrackingInfoViewModel trackingInfoViewModel);
		/// <summary>
		/// Asynchronous barcode search for one direction. It returns a Result holding a list of
		/// Inventory matches, so callers must await it and check the Result.
		/// </summary>
		Task<Result<List<Inventory>>> ExecuteTrackingInfoSearch(string barcode, ShipOrReturn shipOrReturn);
		bool IsInquiryOnly();
		/// <summary>
		/// Most tracking queries take a ShipOrReturn argument, so each direction is asked about
		/// separately. MissingTrackingInformation and TrackingInformationCount take no direction.
		/// </summary>
		bool IsMissingTrackingInformation(ShipOrReturn shipOrReturn);
		bool IsQuantityValid(ShipOrReturn shipOrReturn);
		bool IsTrackingInfoOptional(ShipOrReturn shipOrReturn);
		bool IsTrackingInfoRequired(ShipOrReturn shipOrReturn);
		decimal MissingTrackingInformationCount(ShipOrReturn shipOrReturn);
		/// <summary>
		/// The binding name string tells the implementation which bound quantity property changed
		/// for the given direction.
		/// </summary>
		void QuantityChanged(ShipOrReturn shipOrReturn, string bindingName);
		void RaiseQuantityChanged(object sender, QuantityChangedEventArgs eventArgs);
		void Save();
		void UpdateCost(decimal locationCost);
		void UpdateOverridePrice();
		void UpdateQuantities();
		void UpdateTotalAmount();
		void UpdateVolume(bool forceUpdate);
		/// <summary>
		/// Returns a ValidationResult. ValidationState separately holds the line's Valid, Warning
		/// or Invalid state as a settable property.
		/// </summary>
		ValidationResult Validate();
	}
}
