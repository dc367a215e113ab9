/*
 * Wraps one Inventory record as a view model for loading or unloading a truck. The mode is read
 * from CurrentTruck.Instance.IsBeingLoaded on every call, and it decides whether QuantityLoaded or
 * QuantityUnloaded is read, written and compared against the needed amount. Users can enter counts
 * in up to three units of measure (indexes 0, 1 and 2). _SetQuantityLoadedUnloaded combines them
 * into one base quantity using the multipliers captured by _BuildFormattedUomsUpcs, and
 * DistributeLoadedUomQuantities splits a total back into units. Subclasses change behaviour by
 * overriding the tracking flags, the titles, RefreshTrackingInformation and Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;

namespace IxreVio.Tims.ViewModels
{
    #region class TruckInventoryViewModelBase

    public abstract class TruckInventoryViewModelBase : BaseViewModel, ITruckInventoryViewModel
    {
        #region instance data

        /// <summary>
        /// Read through LocalSettings.
        /// </summary>
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

        /// <summary>
        /// Counts typed per unit of measure, kept apart from the Inventory totals;
        /// _SetQuantityLoadedUnloaded folds all three into the active total.
        /// </summary>
        private decimal mQuantityLoadedUnloadedPrimaryUom;

        private decimal mQuantityLoadedUnloadedSecondaryUom;

        private decimal mQuantityLoadedUnloadedTertiaryUom;

        /// <summary>
        /// Multipliers for units 1 and 2, refreshed by _BuildFormattedUomsUpcs; they stay zero when
        /// that unit is missing, so any count stored for it adds nothing to the total.
        /// </summary>
        private decimal mSecondaryUomCount;

        private decimal mTertiaryUomCount;

        #endregion instance data

        /// <summary>
        /// ResetItem runs inside the base constructor, so an overridden RefreshTrackingInformation
        /// runs before the derived constructor body.
        /// </summary>
        protected TruckInventoryViewModelBase(Inventory inventoryItem)
        {
            ResetItem(inventoryItem);
        }

        public string Description { get; set; }

        public virtual string FilterText => string.Empty;

        public string FormattedUoms { get; private set; }

        public bool HasAtLeastOneUom { get; set; }

        public virtual bool HasTrackingInformation => false;

        /// <summary>
        /// The inventory item this view model is based on. Primarily used for binding data.
        /// </summary>
        public Inventory InventoryItem { get; private set; }

        public bool IsCustomerInventoryItem { get; set; }

        /// <summary>
        /// Example while loading: stock 5 plus on order 3 gives 8 needed, so 8 loaded is true and 7
        /// is false.
        /// </summary>
        public virtual bool IsFullyLoadedUnloaded
        {
            get
            {
                return GetQuantityLoadedUnloaded() >= _GetQuantityNeededToCoverLoadUnload();
            }
            set
            {
                // do nothing, just here to generate change events via MvvmLight
            }
        }

        public virtual bool IsOrder => false;

        public virtual bool LoadedByQuantity => false;

        /// <summary>
        /// Example: 6 loaded against 8 needed gives "(2 short)", 9 gives "(1 over)", and an exact
        /// match gives an empty string.
        /// </summary>
        public string LoadedOverOrShortText
        {
            get
            {
                var quantityLoadedUnloaded = GetQuantityLoadedUnloaded();
                var quantityNeeded = _GetQuantityNeededToCoverLoadUnload();

                if (quantityLoadedUnloaded < quantityNeeded)
                {
                    return "(" + (quantityNeeded - quantityLoadedUnloaded).ToStringUsingDecimalPlaces() + " short)";
                }

                if (quantityLoadedUnloaded > quantityNeeded)
                {
                    return "(" + (quantityLoadedUnloaded - quantityNeeded).ToStringUsingDecimalPlaces() + " over)";
                }

                return string.Empty;
            }
        }

        public string ManufacturersPartNumber { get; set; }

        public virtual List<OrderLine> OrderLines { get; set; }

        public string Part { get; set; }

        /// <summary>
        /// Uses unit index 0 and returns empty when that unit is absent or its name is blank; the
        /// secondary and tertiary properties below do the same for indexes 1 and 2.
        /// </summary>
        public virtual string PrimaryUnitOfMeasure
        {
            get
            {
                var result = string.Empty;

                var unitOfMeasure = InventoryItem.GetUnitOfMeasure(0);
                if (unitOfMeasure != null && !string.IsNullOrWhiteSpace(unitOfMeasure.Name))
                {
                    result = unitOfMeasure.FormattedUnitOfMeasure(InventoryItem.DecimalsInQuantity);
                }

                return result;
            }
        }

        public string QuantityAvailable { get; set; }

        public string QuantityDelivered => InventoryItem.QuantityDelivered.ToStringUsingDecimalPlaces();

        /// <summary>
        /// Writes straight to the Inventory total and leaves the per-unit fields unchanged;
        /// DistributeLoadedUomQuantities is what re-derives them. Unparsable text stores zero.
        /// </summary>
        public string QuantityLoaded
        {
            get { return InventoryItem.QuantityLoaded.ToStringUsingDecimalPlaces(); }
            set
            {
                if (decimal.TryParse(value, out var intValue))
                {
                    InventoryItem.QuantityLoaded = intValue;
                }
                else
                {
                    InventoryItem.QuantityLoaded = decimal.Zero;
                }

                RaisePropertyChanged(() => IsFullyLoadedUnloaded);
                RaisePropertyChanged(() => LoadedOverOrShortText);
            }
        }

        /// <summary>
        /// Each unit setter recomputes the whole active total, not just its own part.
        /// </summary>
        public virtual string QuantityLoadedUnloadedPrimaryUom
        {
            get { return mQuantityLoadedUnloadedPrimaryUom.ToStringUsingDecimalPlaces(); }
            set
            {
                // Non-numeric or blank text becomes zero.
                mQuantityLoadedUnloadedPrimaryUom = decimal.TryParse(value, out var quantity) ? quantity : decimal.Zero;
                _SetQuantityLoadedUnloaded();
            }
        }

        /// <summary>
        /// Ignored when the item has no unit at index 1, so the stored count keeps its previous
        /// value.
        /// </summary>
        public string QuantityLoadedUnloadedSecondaryUom
        {
            get { return mQuantityLoadedUnloadedSecondaryUom.ToStringUsingDecimalPlaces(); }
            set
            {
                var secondaryUom = InventoryItem.GetUnitOfMeasure(1);
                if (secondaryUom != null)
                {
                    mQuantityLoadedUnloadedSecondaryUom = decimal.TryParse(value, out var quantity) ? quantity : decimal.Zero;
                    _SetQuantityLoadedUnloaded();
                }
            }
        }

        /// <summary>
        /// Ignored when the item has no unit at index 2.
        /// </summary>
        public string QuantityLoadedUnloadedTertiaryUom
        {
            get { return mQuantityLoadedUnloadedTertiaryUom.ToStringUsingDecimalPlaces(); }
            set
            {
                var tertiaryUom = InventoryItem.GetUnitOfMeasure(2);
                if (tertiaryUom != null)
                {
                    mQuantityLoadedUnloadedTertiaryUom = decimal.TryParse(value, out var quantity) ? quantity : decimal.Zero; ;
                    _SetQuantityLoadedUnloaded();
                }
            }
        }

        public string QuantityOnOrder => InventoryItem.QuantityOnOrder.ToStringUsingDecimalPlaces();

        public decimal QuantityOnOrderOriginal { get; set; }

        /// <summary>
        /// The same formula is the unloading target in _GetQuantityNeededToCoverLoadUnload; example
        /// 10 loaded + 2 returned - 5 delivered = 7.
        /// </summary>
        public string QuantityOnTruck => (InventoryItem.QuantityLoaded + InventoryItem.QuantityReturned - InventoryItem.QuantityDelivered).ToStringUsingDecimalPlaces();

        public string QuantityReturned  => InventoryItem.QuantityReturned.ToStringUsingDecimalPlaces();

        public string QuantityStock => InventoryItem.QuantityStock.ToStringUsingDecimalPlaces();

        /// <summary>
        /// Mirrors QuantityLoaded for the unloading side.
        /// </summary>
        public string QuantityUnloaded
        {
            get
            {
                return InventoryItem.QuantityUnloaded.ToStringUsingDecimalPlaces();
            }
            set
            {
                if (decimal.TryParse(value, out var intValue))
                {
                    InventoryItem.QuantityUnloaded = intValue;
                }
                else
                {
                    InventoryItem.QuantityUnloaded = decimal.Zero;
                }

                RaisePropertyChanged(() => IsFullyLoadedUnloaded);
                RaisePropertyChanged(() => LoadedOverOrShortText);
            }
        }

        public virtual string SecondaryUnitOfMeasure
        {
            get
            {
                var result = string.Empty;

                var unitOfMeasure = InventoryItem.GetUnitOfMeasure(1);
                if (unitOfMeasure != null && !string.IsNullOrWhiteSpace(unitOfMeasure.Name))
                {
                    result = unitOfMeasure.FormattedUnitOfMeasure(InventoryItem.DecimalsInQuantity);
                }

                return result;
            }
        }

        public string Supplier { get; set; }

        public virtual string SupplierPart { get; set; }

        public virtual string TertiaryUnitOfMeasure
        {
            get
            {
                var result = string.Empty;

                var unitOfMeasure = InventoryItem.GetUnitOfMeasure(2);
                if (unitOfMeasure != null && !string.IsNullOrWhiteSpace(unitOfMeasure.Name))
                {
                    result = unitOfMeasure.FormattedUnitOfMeasure(InventoryItem.DecimalsInQuantity);
                }

                return result;
            }
        }

        public List<ITruckInventoryTrackingInformationViewModel> TrackingInformationViewModels { get; set; }

        public virtual string TrackingInfoTitle => string.Empty;

        public virtual Action<ITruckInventoryTrackingInformationViewModel, TrackingInfoUpdateType> TrackingInfoUpdatedAction { get; set; }

        /// <summary>
        /// Defaults to the loading rule; subclasses may override the two separately.
        /// </summary>
        public virtual bool UnloadedByQuantity => LoadedByQuantity;

        protected ILocalSettings LocalSettings
        {
            get
            {
                return this.mLocalSettings.Value;
            }
        }

        public Action RaiseCanExecute { get; set; }

        /// <summary>
        /// Ties from the base comparison are broken by SupplierPart using current-culture ordering.
        /// In that case obj must be a TruckInventoryViewModelBase, or the cast throws.
        /// </summary>
        public override int CompareTo(object obj)
        {
            var result = base.CompareTo(obj);

            if (result == 0)
            {
                var otherViewModel = (TruckInventoryViewModelBase)obj;
                result = string.Compare(this.SupplierPart, otherViewModel.SupplierPart, System.StringComparison.CurrentCulture);
            }

            return result;
        }

        /// <summary>
        /// While loading, the total is split greedily from the largest unit down. For example, 27
        /// with a tertiary count of 12 and a secondary count of 6 gives tertiary 2 with 3 left,
        /// secondary 0, and primary 3. Only unit counts are set, so nothing is raised here.
        /// </summary>
        public void DistributeLoadedUomQuantities()
        {
            if (IsTruckBeingLoaded())
            {
                var quantityLoadedUnloaded = GetQuantityLoadedUnloaded();

                var unitOfMeasure = this.InventoryItem.GetUnitOfMeasure(2);
                if (unitOfMeasure != null)
                {
                    this.mQuantityLoadedUnloadedTertiaryUom = decimal.Zero;
                    if (quantityLoadedUnloaded > decimal.Zero)
                    {
                        // Floor keeps only whole larger units, and the remainder carries down to
                        // the next unit.
                        this.mQuantityLoadedUnloadedTertiaryUom = (decimal)Convert.ToInt32(System.Math.Floor(quantityLoadedUnloaded / unitOfMeasure.Count));

                        quantityLoadedUnloaded = quantityLoadedUnloaded - (this.mQuantityLoadedUnloadedTertiaryUom * unitOfMeasure.Count);
                    }
                }
                unitOfMeasure = this.InventoryItem.GetUnitOfMeasure(1);
                if (unitOfMeasure != null)
                {
                    this.mQuantityLoadedUnloadedSecondaryUom = decimal.Zero;
                    if (quantityLoadedUnloaded > decimal.Zero)
                    {
                        this.mQuantityLoadedUnloadedSecondaryUom = (decimal)Convert.ToInt32(System.Math.Floor(quantityLoadedUnloaded / unitOfMeasure.Count));

                        quantityLoadedUnloaded = quantityLoadedUnloaded - (this.mQuantityLoadedUnloadedSecondaryUom * unitOfMeasure.Count);
                    }
                }
                // Whatever remains after the larger units, possibly fractional, goes to the
                // primary unit.
                this.mQuantityLoadedUnloadedPrimaryUom = quantityLoadedUnloaded;
            }
            else
            {
                // While unloading, only items unloaded by quantity are touched, and the secondary
                // and tertiary fields stay as they were.
                if (this.UnloadedByQuantity)
                {
                    // Each tracking entry counts as one unit, so it is excluded from the typed
                    // primary count. For example, 5 unloaded with 2 entries gives 3. The count is
                    // zero when there is no tracking or the list is empty.
                    var listCount = this.HasTrackingInformation && (TrackingInformationViewModels.HasData()) ? TrackingInformationViewModels.Count : 0;
                    this.mQuantityLoadedUnloadedPrimaryUom = this.GetQuantityLoadedUnloaded() - listCount;
                }
            }
        }

        /// <summary>
        /// Returns the loaded total while loading and the unloaded total otherwise.
        /// </summary>
        public decimal GetQuantityLoadedUnloaded()
        {
            var result = IsTruckBeingLoaded() ? InventoryItem.QuantityLoaded : InventoryItem.QuantityUnloaded;
            return result;
        }

        /// <summary>
        /// Notifies the two raw totals and both derived status properties after a direct change to
        /// the Inventory totals.
        /// </summary>
        public void RaiseProperties()
        {
            RaisePropertyChanged(() => QuantityLoaded);
            RaisePropertyChanged(() => QuantityUnloaded);
            RaisePropertyChanged(() => IsFullyLoadedUnloaded);
            RaisePropertyChanged(() => LoadedOverOrShortText);
        }

        public virtual void RefreshTrackingInformation()
        {
            // do nothing, to be overriden if necessary
        }

        /// <summary>
        /// Replaces the item, rebuilds the display strings, resets tracking, then rebuilds the unit
        /// text and multipliers. The multipliers must be rebuilt before any unit setter runs for
        /// the new item, or the old item's counts would be used.
        /// </summary>
        public void ResetItem(Inventory item)
        {
            InventoryItem = item;

            // The two description parts are joined with a space, and NullTrim is applied to the
            // result as well as to each part.
            Description = (InventoryItem.Description.NullTrim() + " " + InventoryItem.Description2.NullTrim()).NullTrim();
            ManufacturersPartNumber = InventoryItem.ManufacturerPartNumber.NullTrim();
            Part = InventoryItem.Part.NullTrim();
            Supplier = InventoryItem.Supplier.NullTrim();
            SupplierPart = DataFormatter.FormatSupplierPart(Supplier, Part);

            RefreshTrackingInformation();
            _BuildFormattedUomsUpcs();
            // The command-state callback is optional; it is skipped while it is unassigned,
            // including during construction.
            if (RaiseCanExecute != null)
            {
                RaiseCanExecute();
            }
        }

        public virtual void Save()
        {
            // do nothing, to be overridden by subclasses
        }

        /// <summary>
        /// Raw write with no change notifications; callers that need the UI updated call
        /// RaiseProperties.
        /// </summary>
        public void SetQuantityLoadedUnloaded(decimal quantity)
        {
            if (IsTruckBeingLoaded())
            {
                InventoryItem.QuantityLoaded = quantity;
            }
            else
            {
                InventoryItem.QuantityUnloaded = quantity;
            }
        }

        /// <summary>
        /// Zeroing the multipliers first keeps a unit that the new item lacks from inheriting the
        /// previous item's count.
        /// </summary>
        private void _BuildFormattedUomsUpcs()
        {
            var formattedUoms = new StringBuilder();
            this.mSecondaryUomCount = decimal.Zero;
            this.mTertiaryUomCount = decimal.Zero;

            // Only the first three unit indexes are considered; units with a blank name are left
            // out of both the text and the multipliers.
            for (int i = 0; i < 3; i++)
            {
                var unitOfMeasure = InventoryItem.GetUnitOfMeasure(i);
                if (unitOfMeasure != null && !string.IsNullOrWhiteSpace(unitOfMeasure.Name))
                {
                    if (i > 0)
                    {
                        formattedUoms.Append(System.Environment.NewLine);
                    }
                    formattedUoms.Append(unitOfMeasure.FormattedUnitOfMeasure(InventoryItem.DecimalsInQuantity));

                    // capture multipliers
                    if (i == 1)
                    {
                        this.mSecondaryUomCount = unitOfMeasure.Count;
                    }
                    else if (i == 2)
                    {
                        this.mTertiaryUomCount = unitOfMeasure.Count;
                    }
                }
            }

            FormattedUoms = formattedUoms.ToString();
            // False when no unit at any of the three indexes has a name.
            HasAtLeastOneUom = !string.IsNullOrWhiteSpace(FormattedUoms);
        }

        /// <summary>
        /// The loading target is stock plus on order; the unloading target is what is still on the
        /// truck.
        /// </summary>
        private decimal _GetQuantityNeededToCoverLoadUnload()
        {
            if (IsTruckBeingLoaded())
            {
                return InventoryItem.QuantityStock + InventoryItem.QuantityOnOrder;
            }
            return InventoryItem.QuantityLoaded + InventoryItem.QuantityReturned - InventoryItem.QuantityDelivered;
        }

        /// <summary>
        /// Example: primary 3, secondary 2 with a count of 6, and tertiary 1 with a count of 12
        /// give 3 + 12 + 12 = 27. The result is written to the loaded or unloaded total depending
        /// on the mode.
        /// </summary>
        protected void _SetQuantityLoadedUnloaded()
        {
            if (IsTruckBeingLoaded())
            {
                InventoryItem.QuantityLoaded = this.mQuantityLoadedUnloadedPrimaryUom + (this.mQuantityLoadedUnloadedSecondaryUom * this.mSecondaryUomCount) + (this.mQuantityLoadedUnloadedTertiaryUom * this.mTertiaryUomCount);
                RaisePropertyChanged(() => QuantityLoaded);
            }
            else
            {
                InventoryItem.QuantityUnloaded = this.mQuantityLoadedUnloadedPrimaryUom + (this.mQuantityLoadedUnloadedSecondaryUom * this.mSecondaryUomCount) + (this.mQuantityLoadedUnloadedTertiaryUom * this.mTertiaryUomCount);
                RaisePropertyChanged(() => QuantityUnloaded);
            }

            RaisePropertyChanged(() => IsFullyLoadedUnloaded);
            RaisePropertyChanged(() => LoadedOverOrShortText);
            if (RaiseCanExecute != null)
            {
                RaiseCanExecute();
            }
        }

        /// <summary>
        /// Asks for confirmation, and only on Yes removes the entry and lowers the total by one
        /// unit. TrackingInfoUpdatedAction is invoked without a null check, so it must be assigned
        /// before the user confirms. No property change is raised for the new total.
        /// </summary>
        protected void DeleteTrackingInformation(ITruckInventoryTrackingInformationViewModel trackingInfoViewModel)
        {
            DialogManager.Show(new DialogQuestion()
            {
                IsYesNoAlert = true,
                Title = "Delete",
                Message = "Are you sure you want to delete " + trackingInfoViewModel.DeleteIdentifierText + ": " + trackingInfoViewModel.PrimaryIdentifier + " ?",
                AcceptAction = () =>
                {
                    TrackingInformationViewModels.Remove(trackingInfoViewModel);

                    // update the heaader
                    TrackingInfoUpdatedAction(trackingInfoViewModel, TrackingInfoUpdateType.Delete);

                    // decrease the total count
                    var quantityLoadedUnloaded = this.GetQuantityLoadedUnloaded();
                    quantityLoadedUnloaded--;
                    this.SetQuantityLoadedUnloaded(quantityLoadedUnloaded);
                }
            });
        }

        /// <summary>
        /// Global state read on each call, so the mode can differ between two calls on the same
        /// instance.
        /// </summary>
        protected bool IsTruckBeingLoaded()
        {
            return CurrentTruck.Instance.IsBeingLoaded;
        }
    }

    #endregion class TruckInventoryViewModelBase
}
