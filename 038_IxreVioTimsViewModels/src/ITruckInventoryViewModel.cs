/*
 * Declares a selectable row for one Inventory item on a truck during load and unload. It exposes
 * on-order, loaded, unloaded, delivered, returned, stock and on-truck quantities as strings. It
 * also splits loaded or unloaded quantities across primary, secondary and tertiary units of
 * measure, and keeps a list of tracking-info rows. RaiseCanExecute and TrackingInfoUpdatedAction
 * are settable callbacks, so the hosting page reacts to changes.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.ViewModels
{
	public interface ITruckInventoryViewModel : ISelectableViewModel
	{
		string Description { get; }
		string FilterText { get; }
		string FormattedUoms { get; }
		bool HasAtLeastOneUom { get; }
		bool HasTrackingInformation { get; }
		Inventory InventoryItem { get; }
		bool IsCustomerInventoryItem { get; set; }
		bool IsFullyLoadedUnloaded { get; set; }
		bool IsOrder { get; }
		bool LoadedByQuantity { get; }
		string LoadedOverOrShortText { get; }
		string ManufacturersPartNumber { get; }
		List<OrderLine> OrderLines { get; }
		string Part { get; }
		string PrimaryUnitOfMeasure { get; }
		string QuantityAvailable { get; set; }
		string QuantityDelivered { get; }		
		string QuantityLoaded { get; set; }
		/// <summary>
		/// Three settable string quantities, one per unit of measure. GetQuantityLoadedUnloaded and
		/// SetQuantityLoadedUnloaded work with a single decimal instead.
		/// </summary>
		string QuantityLoadedUnloadedPrimaryUom { get; set; }
		string QuantityLoadedUnloadedSecondaryUom { get; set; }
		string QuantityLoadedUnloadedTertiaryUom { get; set; }
		string QuantityOnOrder { get; }
		/// <summary>
		/// QuantityOnOrderOriginal is a settable decimal, unlike the read-only string
		/// QuantityOnOrder.
		/// </summary>
		decimal QuantityOnOrderOriginal { get; set; }
		string QuantityOnTruck { get; }
		string QuantityReturned { get; }
		string QuantityStock { get; }
		string QuantityUnloaded { get; set; }
		Action RaiseCanExecute { get; set; }
		string SecondaryUnitOfMeasure { get; }
		string Supplier { get; }
		string SupplierPart { get; }
		string TertiaryUnitOfMeasure { get; }
		List<ITruckInventoryTrackingInformationViewModel> TrackingInformationViewModels { get; set; }
		string TrackingInfoTitle { get; }
		Action<ITruckInventoryTrackingInformationViewModel, TrackingInfoUpdateType> TrackingInfoUpdatedAction { get; set; }
		bool UnloadedByQuantity { get; }

		void DistributeLoadedUomQuantities();
		decimal GetQuantityLoadedUnloaded();
		void RaiseProperties();
		void RefreshTrackingInformation();
		void ResetItem(Inventory item);
		void Save();
		void SetQuantityLoadedUnloaded(decimal quantity);
	}
}
