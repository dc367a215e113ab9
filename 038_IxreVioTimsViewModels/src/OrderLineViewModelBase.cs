/*
 * Backs one order line in the order screens: it turns the OrderLine model's prices, costs, margins
 * and quantities into display strings and writes parsed user input back to it. The constructor
 * first normalizes the line. Backorders fold into the shipped quantity, the unit-of-measure picker
 * is built, a missing gross margin is computed and a new line gets its inventory commitment. After
 * that, edits flow through shared routines: UpdateQuantities splits the ordered quantity into
 * shipped and backordered against stock in the selected unit, SetGrossMargin derives the margin
 * from price and cost, and UpdateTotalAmount re-prices the line by its price source and refreshes
 * bindings. Callers wire behavior in through the ChangePriceSourceAction and OrderLineTapped
 * delegates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// The virtual quantity, volume and tracking members here return empty strings, false or zero
    /// and ignore writes, so a line type gets real values for them only by overriding them.
    /// </summary>
    public abstract class OrderLineViewModelBase : BaseViewModel, IOrderLineViewModel
    {
        #region Private Fields

        private TimsRelayCommand mChangePriceSourceCommand;
        private List<string> mFormattedUnitsOfMeasure;
        private bool mMissingTrackingInformation;
        private string mSelectedUnitOfMeasure;
        private TimsRelayCommand mTappedCommand;
        /// <summary>
        /// Quantity ordered on the parent assembly line, filled only by
        /// AddAdditionalOrderInformation for component lines; while it is null, editing
        /// QuantityPerAssembly does not recompute QuantityOrdered.
        /// </summary>
        private decimal? mAssemblyQuantityOrdered;
        /// <summary>
        /// Each service is resolved on first use through the matching protected property below, not
        /// at construction.
        /// </summary>
        private readonly LazyDependency<IAccountsManager> mAccountsManager = new LazyDependency<IAccountsManager>();
        private readonly LazyDependency<IInventoryManager> mInventoryManager = new LazyDependency<IInventoryManager>();
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
        private readonly LazyDependency<IUserDialogs> mUserDialogs = new LazyDependency<IUserDialogs>();

        #endregion

        protected OrderLineViewModelBase(OrderLine orderline)
        {
            OrderLine = orderline;
            Item = orderline.Item;
            // Quantity control lets UpdateQuantities limit shipping to available stock and compute
            // backorders. It applies only to quantity-controlled lines that are not ACM-tracked
            // cylinders, not quotes by either flag or order mode, and not on a new warehouse
            // transfer.
            IsQuantityControlled = OrderLine.IsQuantityControlled && !OrderLine.IsCylinderAcmTracked && !OrderLine.IsQuote &&
                                   OrderLine.MobileOrderMode != MobileOrderMode.Quote && !CurrentOrder.Instance.IsNewWarehouseTransfer();
            // The incoming backordered quantity is folded into the shipped quantity and then
            // cleared, so the view model starts with nothing backordered; UpdateQuantities
            // recomputes the split later.
            OrderLine.QuantityShipped += OrderLine.QuantityBackordered;
            OrderLine.QuantityBackordered = Decimal.Zero;

            // Built before the commitment below because CalculateUomCount reads the selection this
            // sets; it may also replace an unmatched OrderLine.UnitOfMeasure with the first named
            // unit.
            _BuildUnitsOfMeasureList();

            // Only a missing margin is computed here; a margin already stored on the line is kept
            // as is.
            if (orderline.GrossMargin == null)
            { SetGrossMargin(); }

            if (orderline.OrderLineState == ObjectStateType.New)
            {
                // A stored commitment, even zero, is kept. Since the backorder was cleared above,
                // a new value equals the ordered quantity times the unit count, e.g. 5 ordered in
                // a unit of 12 commits 60.
                if (OrderLine.QuantityCommittedToInventory == null)
                {
                    // Qty committed to inventory (the inventory qty we have allocated) = the quantity ordered minus the backordered qty * UOM count.
                    OrderLine.QuantityCommittedToInventory = (OrderLine.QuantityOrdered - orderline.QuantityBackordered) * CalculateUomCount();
                }
            }

            this.TrackingInformationViewModels = new ObservableCollection<ITrackingInfoViewModel>();

            // Handle backorders
            this.CanHaveBackorderQuantity = OrderLine.QuantityBackordered > decimal.Zero || orderline.BackorderType != BackorderType.BackorderBalance;

            // Pricing options start empty and price override starts off; AddPricingOption and the
            // view model's creator fill them in.
            this.PricingOptions = new List<OrderLinePriceSourceType>();
            this.AllowPriceOverride = false;
        }

        /// <summary>
        /// Raised through RaiseQuantityChanged, which QuantityChanged calls with the affected ship
        /// or return direction.
        /// </summary>
        public event EventHandler<QuantityChangedEventArgs> OnQuantityChanged;

        public bool AllowPriceOverride { get; set; }

        public virtual bool AllowVolumeEntry
        {
            get
            {
                return false;
            }
        }

        public BackorderType BackorderType
        {
            get
            {
                return OrderLine.BackorderType;
            }
            set
            {
                // The backorder type changes how UpdateQuantities splits the ordered quantity, so
                // quantities are recomputed before the volume is forced to refresh and the change
                // is announced.
                OrderLine.BackorderType = value;
                this.UpdateQuantities();
                this.UpdateVolume(true);

                this.RaisePropertyChanged(() => this.BackorderType);
            }
        }

        public virtual string BarcodeScanningImage
        {
            get
            {
                return "BarcodeCircle.svg";
            }
        }

        public bool CanAddComments
        {
            get
            {
                // admins don't have orders
                Order order = CurrentOrder.Instance;
                // With no current order, comments are allowed; otherwise only a new warehouse
                // transfer disallows them.
                if (order == null)
                {
                    return true;
                }

                return !order.IsNewWarehouseTransfer();
            }
        }

        public virtual bool CanCollectTrackingInformation
        {
            get
            {
                return this.MissingTrackingInformation;
            }
        }

        public virtual bool CanEditQuantities
        {
            get
            {
                // Inquiry-only lines, as decided by IsInquiryOnly, block editing of quantities
                // here and of ship/return amounts below.
                return !this.IsInquiryOnly();
            }
        }

        public virtual bool CanEditShipReturns
        {
            get
            {
                return !this.IsInquiryOnly();
            }
        }

        public bool CanHaveBackorderQuantity { get; set; }

        // Set by VM creator
        public Action ChangePriceSourceAction { get; set; }

        public TimsRelayCommand ChangePriceSourceCommand
        {
            get
            {
                // Created once and cached; each execution forwards to ChangePriceSourceAction and
                // does nothing when the creator has not set it.
                return mChangePriceSourceCommand ?? (mChangePriceSourceCommand = new TimsRelayCommand(() =>
                    {
                        this.ChangePriceSourceAction?.Invoke();
                    }));
            }
        }

        public List<OrderComment> Comments
        {
            get
            {
                // Returns a new list on each call, so adding to it does not change the line; a
                // null comment collection gives an empty list.
                return this.OrderLine.OrderComments?.ToList() ?? new List<OrderComment>();
            }
        }

        public string Cost
        {
            get
            {
                // A null cost shows as zero, formatted with the line's price decimals.
                return OrderLine.Cost.GetValueOrDefault().ToDollarStringUsingDecimalPlaces(OrderLine.DecimalsInPrice);
            }
            set
            {
                // Text that does not parse as a decimal is ignored and the cost stays unchanged;
                // parsed text is converted using the line's price decimals.
                if (Decimal.TryParse(value, out var dummy))
                {
                    OrderLine.Cost = value.ToDecimal(OrderLine.DecimalsInPrice);
                }
            }
        }

        public string CustomerPortion
        {
            get
            {
                return OrderLine.CustomerPortion.ToDollarStringUsingDecimalPlaces(OrderLine.DecimalsInPrice);
            }
        }

        public virtual ShipOrReturn CylinderShipReturn
        {
            get
            {
                // This is not going to happen. CylinderShipReturns should not
                // be used directly. Due to the nature of the ListView binding, the 
                // cylinder line ShipReturn cannot be bound to the GenericOrderLineViewModel.
                // The ListView displays the lines grouped by Customer Owned and Non-Customer Owned.
                // By Default, the Customer Owned will display first to be populated in the ListView,
                // meaning they'll be listed first until the first non-customer owned comes along. Thus, 
                // GenericOrderLineViewModels should show the amounts shipped/returned at the top of the screen.
                //
                // Since, customer owned cylinders need to represent shipping AND returning we'll use this to 
                // display those quantities differently on the Cylinder line's Ship/Return page.
                return ShipOrReturn.ShipAndReturn;
            }
        }

        public int DecimalsInQuantity
        {
            get
            {
                return OrderLine.DecimalsInQuantity;
            }
        }

        public int DecimalsInVolume
        {
            get
            {
                return this.OrderLine.GetDecimalsInVolume();
            }
        }

        public string Description
        {
            get
            {
                // CN-66209: Changed to display description from order line, not from the item.
                return OrderLine.Description.NullTrim();
            }
        }

        public string ExtendedPrice
        {
            get
            {
                // Formatted as currency in the current culture, unlike ItemPrice and Cost, which
                // use the line's price decimals.
                return string.Format("{0:C}", OrderLine.ExtendedPrice);
            }
        }

        public string FormattedUnitOfMeasure
        {
            get
            {
                return this.OrderLine.GetFormattedUom();
            }
        }

        public List<string> FormattedUnitsOfMeasure
        {
            get
            {
                return this.mFormattedUnitsOfMeasure;
            }
            set
            {
                Set(() => this.FormattedUnitsOfMeasure, ref this.mFormattedUnitsOfMeasure, value);
            }
        }

        public string GrossMargin
        {
            get
            {
                // P2 multiplies by 100, so a stored 0.25 shows as 25.00 with the culture's percent
                // sign; a null margin formats as empty text.
                return string.Format("{0:P2}", this.OrderLine.GrossMargin);
            }
            set
            {
                // Input is read as a percentage and stored as a fraction, so "25" becomes 0.25;
                // unparseable text leaves the margin unchanged.
                if (Decimal.TryParse(value, out var margin))
                {
                    OrderLine.GrossMargin = margin / 100;
                }
            }
        }

        public virtual bool HasTrackingInformation
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public bool IsComponent
        {
            get
            {
                return OrderLine.AssemblyType == AssemblyType.Component;
            }
        }

        public virtual bool IsCustomerOwned
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        public bool IsCylinderAcmTracked
        {
            get
            {
                return OrderLine.IsCylinderAcmTracked;
            }
        }

        public bool IsFirstInGroup { get; set; }

        public virtual bool IsLotTracked
        {
            get
            {
                return false;
            }
        }

        // Used to determine clarity in price warning status bar messaging: the line's location holds its price.
        public bool IsPriceValid
        {
            get
            {
                // The price is looked up for the line's current quantity and unit of measure, so
                // changing either can flip this flag.
                return this._GetCustomerPrice() != null;
            }
        }

        public bool IsQuantityControlled { get; set; }

        public virtual bool IsSerialTracked
        {
            get
            {
                return false;
            }
        }

        public virtual bool IsVolumeRequired
        {
            get
            {
                return false;
            }
        }

        public Inventory Item { get; }

        public string ItemPrice
        {
            get
            {
                return OrderLine.ItemPrice.ToDollarStringUsingDecimalPlaces(OrderLine.DecimalsInPrice);
            }
        }

        public string ItemType
        {
            get
            {
                return OrderLine.ItemType.ToDescription();
            }
        }

        // The OrderLine.LineNumber is a string that is a representation of line number
        // and sub-line number e.g. "1.2"
        public string LineNumber
        {
            get
            {
                return OrderLine.LineNumber;
            }
        }

        // Line type specific price, e.g. rental price
        public virtual string LineTypeSpecificPrice
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }

        public int ListIndex { get; set; }

        public string Location
        {
            get
            {
                return OrderLine.Location;
            }
            set
            {
                OrderLine.Location = value;
                this.RaisePropertyChanged(() => this.Location);
            }
        }

        public string LocationPrice
        {
            get
            {
                // Uses the unit price of the first price entry found for the location, or zero
                // when no price exists.
                decimal locationPrice = this._GetCustomerPrice()?.Prices[0].UnitPrice ?? 0;

                return locationPrice.ToDollarStringUsingDecimalPlaces(OrderLine.DecimalsInPrice);
            }
        }

        public virtual bool MissingTrackingInformation
        {
            get
            {
                // The getter recomputes from IsMissingTrackingInformation for both the ship and
                // return directions. The setter stores the backing field and announces this
                // property and CanCollectTrackingInformation, so bindings re-read both.
                return this.IsMissingTrackingInformation(ShipOrReturn.Ship) ||
                       this.IsMissingTrackingInformation(ShipOrReturn.Return);
            }
            set
            {
                Set(() => this.MissingTrackingInformation, ref this.mMissingTrackingInformation, value);
                RaisePropertyChanged(() => this.CanCollectTrackingInformation);
            }
        }

        // Set by the Creator (GenericOrderLineViewModel)
        public OrderLine OrderLine { get; set; }

        // Used by the line property grid to open the line edit pages.
        // Set by the VM creator.
        public Action<OrderLine> OrderLineTapped { get; set; }

        public string OverridePrice
        {
            get
            {
                return OrderLine.GetPrice().ToDollarStringUsingDecimalPlaces(OrderLine.DecimalsInPrice);
            }
            set
            {
                string toCompare;
                decimal dOverridePrice;

                if (!string.IsNullOrEmpty(value))
                {
                    // A leading dollar sign and surrounding spaces are removed, so "$12.50" is
                    // compared as 12.50.
                    toCompare = value.Replace("$", string.Empty).NullTrim();

                    // Non-numeric text is ignored without changing the override.
                    if (Decimal.TryParse(toCompare, out dOverridePrice))
                    {
                        // Only a new or different value is stored, so retyping the current
                        // override leaves the line and margin untouched. When it does change, the
                        // gross margin is recomputed from the new price and announced.
                        if(OrderLine.OverridePrice == null || dOverridePrice != this.OrderLine.OverridePrice.Value)
                        {
                            // Set the override price to the typed in value.
                            OrderLine.OverridePrice = toCompare.ToDecimal(OrderLine.DecimalsInPrice);
                            this.SetGrossMargin();
                            this.RaisePropertyChanged(() => this.GrossMargin);
                        }
                    }
                }
                else
                {
                    // Empty input clears the override; the stored margin is not recalculated on
                    // this path.
                    OrderLine.OverridePrice = null;
                }
            }
        }

        public string PickupReasonCode
        {
            get
            {
                return OrderLine.PickupReasonCode.NullTrim();
            }
            set
            {
                OrderLine.PickupReasonCode = value.NullTrim();
                this.RaisePropertyChanged(() => this.PickupReasonCode);
            }
        }

        public virtual PickupReasonCodeRequirement PickupReasonCodeRequirement
        {
            get
            {
                // Rental lines, and any line whose direction includes Return, consult the line's
                // pickup reason setting. Stop makes the code Needed, Warning makes it Optional,
                // and NotApplicable or any other value leaves it NotNeeded.
                var result = PickupReasonCodeRequirement.NotNeeded;

                // Pickup reason code is required if the item is rented or being returned.
                if (OrderLine.ItemType == IxreVio.MobileCore.Models.Enums.ItemType.Rental || this.ShipOrReturn.HasFlag(ShipOrReturn.Return))
                {
                    switch(OrderLine.PickupReasonType)
                    {
                        default:
                        case PickupReasonConfig.NotApplicable:
                            break;
                        case PickupReasonConfig.Stop:
                            result = PickupReasonCodeRequirement.Needed;
                            break;
                        case PickupReasonConfig.Warning:
                            result = PickupReasonCodeRequirement.Optional;
                            break;
                    }
                }

                return result;
            }
        }

        public string Price
        {
            get
            {
                return string.Format("{0:C}", OrderLine.Price);
            }
        }

        public OrderLinePriceSourceType PriceSourceType
        {
            get
            {
                return OrderLine.PriceSourceType;
            }
            set
            {
                //CN-70802 is Discount not getting changed to "Price" when Price Source is changed
                bool isOverrideChanged =
                    this.OrderLine.PriceSourceType != OrderLinePriceSourceType.Manual && value == OrderLinePriceSourceType.Manual;

                OrderLine.PriceSourceType = value;

                this.RaisePropertyChanged(() => this.PriceSourceType);

                // Only on a switch into Manual from another source is a non-empty
                // line-type-specific price cleared and announced; switching between other sources
                // keeps it.
                if (isOverrideChanged && !string.IsNullOrEmpty(this.LineTypeSpecificPrice))
                {
                    this.LineTypeSpecificPrice = string.Empty;
                    this.RaisePropertyChanged(() => this.LineTypeSpecificPrice);
                }

                // The margin is recomputed before UpdateTotalAmount runs, because its GrossMargin
                // branch reads the stored margin to derive an override price.
                this.SetGrossMargin();

                this.UpdateTotalAmount();
            }
        }

        public List<OrderLinePriceSourceType> PricingOptions { get; set; }

        public virtual string QuantityAvailable
        {
            get
            {
                // Shows available stock in the selected unit, truncated to the quantity decimals
                // by _CalculatedQtyAvailable.
                return this._CalculatedQtyAvailable().ToString(this.DecimalsInQuantity, "", "");
            }
        }

        public string QuantityBackordered
        {
            get
            {
                return OrderLine.QuantityBackordered.ToString(this.DecimalsInQuantity, "", "");
            }
        }

        // Since only Delivery.QuantityOrdered, Equipment.QuantityOfTms were
        // public, we must define a generic version here for the case of 
        // Cylinders and the generic orderline. IOrderLineViewModel must have all 
        // common detail to be used by other OrderLines
        public virtual string QuantityOrdered
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }

        // We need to add this to the base IOrderLineViewModel for
        // assembly orders, but cannot do so because OrderLine.QuantityPerAssembly
        // depends on the UOM. We'll work ot using the minimum uom eventually.
        public string QuantityPerAssembly
        {
            get
            {
                // A missing per-assembly quantity shows as "0".
                if (this.OrderLine.QuantityPerAssembly == null)
                {
                    return "0";
                }
                else
                {
                    return this.OrderLine.QuantityPerAssembly.Value.ToString(this.DecimalsInQuantity, "", "");
                }
            }
            set
            {
                decimal temp;

                // Parsed text is stored, blank or whitespace-only text stores zero, and any other
                // unparseable text keeps the previous value.
                if (decimal.TryParse(value, out temp))
                { 
                    this.OrderLine.QuantityPerAssembly = temp;
                }
                else if (string.IsNullOrEmpty(value.NullTrim()))
                {
                    this.OrderLine.QuantityPerAssembly = 0;
                }
                // A component whose parent quantity is known recomputes its ordered quantity as
                // per-assembly times parent quantity, written through the QuantityOrdered setter.
                // For example, 2 per assembly with 3 assemblies ordered gives "6".
                if (this.IsComponent && this.mAssemblyQuantityOrdered != null)
                {
                    this.QuantityOrdered = ((this.OrderLine.QuantityPerAssembly * this.mAssemblyQuantityOrdered.Value)).Value.ToString(this.DecimalsInQuantity, "", "");
                    this.RaisePropertyChanged(() => this.QuantityOrdered);
                }
            }
        }

        public virtual string QuantityReturned
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }

        public virtual string QuantityShipped
        {
            get
            {
                return OrderLine.QuantityShipped.ToString(this.DecimalsInQuantity, "", "");
            }
        }

        public virtual string Returns
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }

        public virtual string SelectedUnitOfMeasure
        {
            get
            {
                return this.mSelectedUnitOfMeasure;
            }
            set
            {
                // A null selection is ignored. Text that does not parse into a unit changes only
                // the displayed selection.
                if (value != null)
                {
                    this.mSelectedUnitOfMeasure = value;
                    UnitOfMeasure uom = value.ParsedUnitOfMeasure();

                    if (uom != null)
                    {
                        // Have to set this first, because the UnitOfMeasure setter uses it.
                        OrderLine.UnitOfMeasureCount = uom.Count;

                        // Recalculation runs only when the unit name changes. A different count
                        // under the same name updates UnitOfMeasureCount without recomputing
                        // quantities, totals or volume.
                        if (OrderLine.UnitOfMeasure != uom.Name)
                        {
                            OrderLine.UnitOfMeasure = uom.Name;
                            // Quantities are split against availability in the new unit before the
                            // line is re-priced, since the price lookup in UpdateTotalAmount also
                            // uses the unit name.
                            this.UpdateQuantities();
                            this.RaisePropertyChanged(() => this.SelectedUnitOfMeasure);
                            this.RaisePropertyChanged(() => this.QuantityAvailable);
                            this.UpdateTotalAmount();
                            this.UpdateVolume(true);
                        }
                    }
                }
            }
        }

        public virtual ShipOrReturn ShipOrReturn { get; set; }

        public virtual string Ships
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }

        public string SupplierPart
        {
            get
            {
                return this.OrderLine.GetSupplierPart();
            }
        }

        public string SupplierPartLocation
        {
            get
            {
                return DataFormatter.FormatSupplierPartLocationParens(OrderLine.Supplier, OrderLine.Part, OrderLine.Location);
            }
        }

        public TimsRelayCommand TappedCommand
        {
            get
            {
                return mTappedCommand ?? (mTappedCommand = new TimsRelayCommand(() =>
                {
                    // A tap runs only when the action lock coordinator allows the URI built from
                    // this command's name, and a refused tap does nothing. After OrderLineTapped
                    // is invoked, the lock is released with a delay.
                    if (ActionLockCoordinator.CanActionExecute(this.BuildActionUri(this.mTappedCommand.Name)))
                    {
                        this.OrderLineTapped?.Invoke(OrderLine);
                        ActionLockCoordinator.UnlockActionWithDelay(this.BuildActionUri(this.mTappedCommand.Name));
                    }
                }));
            }
        }

        public virtual int TrackingInformationCount
        {
            get
            {
                // Only entries whose validity state is IsValid are counted; a collection without
                // data gives zero.
                if (!this.TrackingInformationViewModels.HasData())
                {
                    return 0;
                }

                return this.TrackingInformationViewModels.Count(vm => vm.ValidityState == TrackingInfoValidityState.IsValid);
            }
        }

        public virtual bool TrackingInformationDependsOnQuantity
        {
            get
            {
                // for serial tracked items the picker quantity should never exceed the order line quantity
                return false;
            }
        }

        // Property declared here because the vm's that need it can access it
        // and those that don't, don't have to define (or re-define) to add it.
        public virtual ObservableCollection<ITrackingInfoViewModel> TrackingInformationViewModels { get; set; }

        public virtual Action<ITrackingInfoViewModel, TrackingInfoUpdateType> TrackingInfoUpdatedAction { get; set; }

        // Ship & Receipts allow validation on serial and lot #s, 
        // Orders allow neither (only sets it when an item is picked 
        // from the picker), and Returns only allow validation on serial #s.
        public virtual TrackingInfoValidationLevel TrackingInfoValidationLevel { get; set; }

        // This will be used by more specialized Orderline VM's
        public virtual OrderLineValidationState ValidationState { get; set; }

        public virtual string Volume
        {
            get
            {
                return string.Empty;
            }
            set
            {
            }
        }

        #region Protected Properties

        /// <summary>
        /// Each protected service accessor returns the value of its LazyDependency field, so the
        /// service is resolved on first use.
        /// </summary>
        protected IAccountsManager AccountsManager
        {
            get
            {
                return this.mAccountsManager.Value;
            }
        }

        protected IInventoryManager InventoryManager
        {
            get
            {
                return this.mInventoryManager.Value;
            }
        }

        protected ILocalSettings LocalSettings
        {
            get
            {
                return this.mLocalSettings.Value;
            }
        }

        protected IUserDialogs UserDialogs
        {
            get
            {
                return this.mUserDialogs.Value;
            }
        }

        #endregion

        #region Public Methods

        public virtual void AddAdditionalOrderInformation(Order order)
        {
            // Only component lines look up a parent, taking the first line whose LineNumber
            // matches this line's ComponentTieLine. Its ordered quantity feeds the
            // QuantityPerAssembly setter; without a match the stored parent quantity stays
            // unchanged.
            if(this.IsComponent && order.OrderLines.HasData())
            {
                OrderLine parentAssemblyLine = order.OrderLines.Find(line => line.LineNumber.Matches(this.OrderLine.ComponentTieLine));

                if(parentAssemblyLine != null)
                {
                    this.mAssemblyQuantityOrdered = parentAssemblyLine.QuantityOrdered;
                }
            }
        }

        public void AddPricingOption(OrderLinePriceSourceType priceSourceType)
        {
            // Recreates the list if it was set to null, and adds each source at most once, keeping
            // insertion order.
            if (this.PricingOptions == null)
            {
                this.PricingOptions = new List<OrderLinePriceSourceType>();
            }

            if(!this.PricingOptions.Contains(priceSourceType))
            {
                this.PricingOptions.Add(priceSourceType);
            }
        }

        public virtual ITrackingInfoViewModel AddTrackingInfoViewModel(Inventory inventoryItem)
        {
            // The found item carries the searched lot or serial number; a found one is verified.
            ITrackingInfoViewModel viewModel = OrderLineViewModelFactory.CreateTrackingInformationViewModel(OrderLine, new TrackingInformation
            {
                PrimaryIdentifier = inventoryItem.SearchText.NullTrim(),
                SecondaryIdentifier = FindLot(inventoryItem, inventoryItem.SearchText)?.ManufacturersLotNumber,
                Quantity = decimal.One,
                ShipOrReturn = ShipOrReturn
            });
            // The secondary identifier is the manufacturer's lot number of the lot matching the
            // search text, or null. The factory may return null, in which case nothing is added
            // and null is returned. Otherwise the entry is marked valid and handed to the
            // overload, which is empty in this base.
            if (viewModel != null)
            {
                viewModel.ValidityState = TrackingInfoValidityState.IsValid;
                AddTrackingInfoViewModel(viewModel);
            }
            return viewModel;
        }

        public virtual void AddTrackingInfoViewModel(ITrackingInfoViewModel viewModel)
        {
        }

        public decimal CalculatedQuantityOrdered(bool useRounding)
        {
            // A zero or negative unit count is treated as zero, so the result is zero rather than
            // negative.
            decimal unitOfMeasureCount = this.OrderLine.UnitOfMeasureCount;

            if (unitOfMeasureCount <= decimal.Zero)
            {
                unitOfMeasureCount = decimal.Zero;
            }

            decimal qty = this.OrderLine.QuantityOrdered * unitOfMeasureCount;

            // For example, 2.5 ordered in a unit of 3 gives 7.5, which rounds away from zero to 8
            // when useRounding is set.
            return useRounding ? Math.Round(qty, 0, MidpointRounding.AwayFromZero) : qty;
        }

        public decimal CalculatedQuantityOrdered()
        {
            return this.CalculatedQuantityOrdered(false);
        }

        public virtual void CoerceVolume()
        {
            // Overridden in OrderLineDeliveryViewModel to round volume values
        }

        public virtual void DeleteTrackingInformation(ITrackingInfoViewModel trackingInfoViewModel)
        {

        }

        public virtual async Task<Result<List<Inventory>>> ExecuteTrackingInfoSearch(string barcode, ShipOrReturn shipOrReturn)
        {
            // The search is narrowed to the line's supplier, part and location, with the scanned
            // barcode as the search text.
            Result<List<Inventory>> result = await InventoryManager.SearchInventory(new Inventory
            {
                SearchText = barcode,
                Supplier = OrderLine.Supplier,
                Part = OrderLine.Part,
                Locations = new List<InventoryLocation> { new InventoryLocation { Location = OrderLine.Location } }
            });
            // Each found item keeps the searched text, the lot or serial number AddTrackingInfoViewModel adds.
            result.Value?.ForEach(item => item.SearchText = barcode);
            return result;
        }

        public virtual decimal? GetCalculatedLocationPrice()
        {
            // Null means there is no line-type location price, and UpdateTotalAmount then keeps
            // the existing ItemPrice.
            return null;
        }

        public bool IsInquiryOnly()
        {
            // A line is read-only only when all three hold: it is a warehouse transfer, the
            // configuration creates transfer purchase orders at OrdersCreated, and local settings
            // are not in new-order mode.
            return OrderLine.IsWarehouseTransfer && 
                StaticConfiguration.Order.TransferPurchaseOrderCreationTime == TransferPurchaseOrderCreationTime.OrdersCreated &&
                !this.LocalSettings.IsNewOrderMode;
        }

        public virtual bool IsMissingTrackingInformation(ShipOrReturn shipOrReturn)
        {
            return false;
        }

        // Exchange nuance of returns (Lines have Ships & Returns qty, but no ShipOrReturn Var)
        // The child line being displayed will set this appropriately (GOLVM will be ShipAndReturn)
        public virtual bool IsQuantityValid(ShipOrReturn shipOrReturn)
        {
            return true;
        }

        /// <summary>
        /// Determines whether tracking information is optional for the selected
        /// shipment type. Useful in rapid entry when tracking information is
        /// not mandatory, but the user wants to add it anyway. Cylinders
        /// override this.
        /// </summary>
        public virtual bool IsTrackingInfoOptional(ShipOrReturn shipOrReturn)
        {
            return true;
        }

        /// <summary>
        /// Determines whether the tracking information is mandatory for the selected
        /// shipment type. Useful in rapid entry when tracking information is
        /// mandatory for some but not all shipment types. e.g. lot numbers are
        /// required for shipment, but not receipt. Cylinders override this.
        /// </summary>
        public virtual bool IsTrackingInfoRequired(ShipOrReturn shipOrReturn)
        {
            return false;
        }

        public virtual decimal MissingTrackingInformationCount(ShipOrReturn shipOrReturn)
        {
            return decimal.Zero;
        }

        /// <summary>
        /// Subscribers receive only the direction in the event arguments, with this view model as
        /// sender.
        /// </summary>
        public virtual void QuantityChanged(ShipOrReturn shipOrReturn, string bindingName)
        {
            // Raise the event
            this.RaiseQuantityChanged(this, new QuantityChangedEventArgs()
            {
                ShipOrReturn = shipOrReturn
            });
        }

        public void RaiseQuantityChanged(object sender, QuantityChangedEventArgs eventArgs)
        {
            // Passes the given sender through, so forwarded events keep their original source;
            // with no subscribers nothing happens.
            this.OnQuantityChanged?.Invoke(sender, eventArgs);
        }

        public virtual void Save()
        {
            // Copies the view model's Item back onto the line, replacing the item the line holds.
            OrderLine.Item = Item;
        }

        public virtual void UpdateCost(decimal locationCost)
        {
            // Goes through the Cost setter, so the value is parsed and converted with the line's
            // price decimals there.
            this.Cost = locationCost.ToString();
        }

        public virtual void UpdateOverridePrice()
        {
        }

        public virtual void UpdateQuantities()
        {
            // The ordered quantity is first rounded away from zero to the quantity decimals. When
            // rounding changed it, the rounded text goes through the QuantityOrdered setter, which
            // is empty in this base.
            decimal quantityOrderedRounded = Decimal.Round(this.OrderLine.QuantityOrdered, this.DecimalsInQuantity, MidpointRounding.AwayFromZero);
            if (this.OrderLine.QuantityOrdered != quantityOrderedRounded)
            {
                this.QuantityOrdered = quantityOrderedRounded.ToString();
                this.RaisePropertyChanged(() => this.QuantityOrdered);
            }

            if (this.IsQuantityControlled)
            {
                // For quantity-controlled lines the backorder comes from stock available in the
                // selected unit. With 10 ordered and 7 available, BackorderBalance backorders 3
                // and ships 7, Override backorders 0 and ships 10, and BackorderAll backorders 10
                // and ships 0.
                this.CanHaveBackorderQuantity = false;
                decimal quantityAvailable = this._CalculatedQtyAvailable();
                decimal quantityOrdered = this.OrderLine.QuantityOrdered;

                if (quantityOrdered > quantityAvailable)
                {
                    this.CanHaveBackorderQuantity = true;
                    this.OrderLine.QuantityBackordered = quantityOrdered - quantityAvailable;

                    if (this.BackorderType == BackorderType.Override)
                    {
                        this.OrderLine.QuantityBackordered = Decimal.Zero;
                    }
                    else if (BackorderType == BackorderType.BackorderAll)
                    {
                        this.OrderLine.QuantityBackordered = this.OrderLine.QuantityOrdered;
                    }
                }
                else
                {
                    // When stock covers the order, nothing is backordered and the type resets to
                    // BackorderBalance.
                    this.OrderLine.QuantityBackordered = Decimal.Zero;
                    this.OrderLine.BackorderType = BackorderType.BackorderBalance;
                }
                this.OrderLine.QuantityShipped = this.OrderLine.QuantityOrdered - this.OrderLine.QuantityBackordered;

                // Shipped is clamped at zero, which matters when the ordered quantity is negative.
                if (this.OrderLine.QuantityShipped < Decimal.Zero)
                {
                    this.OrderLine.QuantityShipped = Decimal.Zero;
                }

                this.RaisePropertyChanged(() => this.CanHaveBackorderQuantity);
                this.RaisePropertyChanged(() => this.BackorderType);
            }
            else
            {
                // Rental Returns and Customer Owned Cylinder Returns trigger this.
                if (this.OrderLine.MobileOrderMode == MobileOrderMode.Quote)
                {
                    // Quote-mode lines drop any backorder; lines without quantity control then
                    // ship the ordered quantity less any remaining backorder, with no clamp at
                    // zero.
                    this.OrderLine.QuantityBackordered = decimal.Zero;
                }

                this.OrderLine.QuantityShipped = this.OrderLine.QuantityOrdered - this.OrderLine.QuantityBackordered;
            }

            // Both displays are announced on every path, since either branch may change them.
            this.RaisePropertyChanged(() => this.QuantityShipped);
            this.RaisePropertyChanged(() => this.QuantityBackordered);
        }

        public virtual void UpdateTotalAmount()
        {
            // IsPriceValid is announced first so bindings update even when the price turns out to
            // be missing.
            this.RaisePropertyChanged(() => this.IsPriceValid);

            if (this.IsPriceValid)
            {
                this._GetCustomerPrice();
                // A location price returned by a subclass replaces ItemPrice before the margin or
                // override is derived from it.
                var calculatedLocationPrice = this.GetCalculatedLocationPrice();

                if (calculatedLocationPrice != null)
                {
                    this.OrderLine.ItemPrice = (decimal)calculatedLocationPrice;
                }

                // CN-80521 Count the component lines.
                _ = CurrentOrder.Instance.GetComponentLines(this.OrderLine).Count;

                // Discount, Specific and Manual recompute the margin from the current price.
                // GrossMargin works the other way and derives the override price from cost. Other
                // sources change nothing here.
                switch (this.OrderLine.PriceSourceType)
                {
                    case OrderLinePriceSourceType.Discount:
                    case OrderLinePriceSourceType.Specific:
                        this.SetGrossMargin();
                        break;
                    case OrderLinePriceSourceType.Manual:
                        this.SetGrossMargin();
                        break;
                    case OrderLinePriceSourceType.GrossMargin:
                        {
                            // The divisor is one minus the stored margin, or 1 when the margin is
                            // missing or at least 100%. Cost 60 with margin 0.25 gives 60 / 0.75 =
                            // 80, and a null margin makes the price equal the cost. Without a cost
                            // the override stays as is.
                            decimal defaultGrossMarginPercent = OrderLine.GrossMargin ?? 1m;

                            if (defaultGrossMarginPercent >= 1m)
                            {
                                defaultGrossMarginPercent = 1m;
                            }
                            else
                            {
                                defaultGrossMarginPercent = 1m - defaultGrossMarginPercent;
                            }

                            if (OrderLine.Cost != null)
                            {
                                OrderLine.OverridePrice = Math.Round(OrderLine.Cost.Value / defaultGrossMarginPercent, OrderLine.DecimalsInPrice, MidpointRounding.AwayFromZero);
                            }

                            break;
                        }
                }

                // Price, cost and margin displays are re-read together, since any branch above may
                // have changed them.
                this.RaisePropertyChanged(() => this.ItemPrice);
                this.RaisePropertyChanged(() => this.OverridePrice);
                this.RaisePropertyChanged(() => this.Cost);
                this.RaisePropertyChanged(() => this.LocationPrice);
                this.RaisePropertyChanged(() => this.GrossMargin);
            }
            else
            {
                // Props set in the receiver
                this.ThreadCoordinator.BeginInvokeOnMainThread(() =>
                {
                    // A missing price is reported by messenger on the main thread rather than by
                    // changing line values.
                    this.MessengerService.Send(new InvalidPriceMessage());
                });
            }
        }

        public virtual void UpdateVolume(bool forceUpdate)
        {
        }

        // Granular validation methods for OrderLine & Component Lines
        // to call from their level.
        public virtual ValidationResult Validate()
        {
            // The result starts valid; an empty QuantityOrdered, or one matching "0", adds a
            // message and marks it invalid.
            var result = new ValidationResult { IsValid = true, Message = new List<string>() };
            if (string.IsNullOrEmpty(this.QuantityOrdered) || this.QuantityOrdered.StringsNullTrimMatchIgnoreCase("0"))
            {
                result.IsValid = false;
                result.Message.Add("Order quantity cannot be 0.");
            }

            return result;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The lot of a found inventory item, at any of its locations, with the given lot number.
        /// </summary>
        protected static Lot FindLot(Inventory inventoryItem, string lotNumber)
        {
            // Flattens the lots of all the item's locations, treating a location without lots as
            // having none, and returns the first lot whose LotNumber matches. It returns null when
            // there are no locations or no match.
            return inventoryItem.Locations?.SelectMany(location => location.Lots ?? new List<Lot>()).FirstOrDefault(lot => lot.LotNumber.Matches(lotNumber));
        }

        protected decimal CalculateUomCount()
        {
            // Defaults to 1 when no unit is selected or the selected name is not among the line's
            // units.
            decimal uomCount = decimal.One;

            if (!string.IsNullOrEmpty(this.SelectedUnitOfMeasure))
            {
                // The selected text is cut one character before its last '(', so a formatted entry
                // such as "Box (12)" yields the name "Box".
                string uomName = this.SelectedUnitOfMeasure.Substring(0, this.SelectedUnitOfMeasure.LastIndexOf('(') - 1);
                UnitOfMeasure selectedUom = this.OrderLine.UnitsOfMeasure.Find(uom => string.Equals(uom.Name, uomName));

                if (selectedUom != null)
                {
                    uomCount = selectedUom.Count;
                }
            }

            // A zero count is also replaced by 1, so callers can divide by the result without
            // dividing by zero.
            return uomCount == decimal.Zero ? decimal.One : uomCount;
        }

        protected virtual decimal GetItemPrice()
        {
            decimal overridePrice;

            // Reads the displayed override price text with dollar signs blanked out and trimmed,
            // and falls back to ItemPrice when that text is empty or not numeric.
            if (!string.IsNullOrEmpty(this.OverridePrice) && decimal.TryParse(this.OverridePrice.Replace('$', ' ').NullTrim(), out overridePrice))
            {
                return overridePrice;
            }

            return this.OrderLine.ItemPrice;
        }

        protected void SetGrossMargin()
        {
            decimal grossMargin = decimal.Zero;
            // The price is the override when set, otherwise ItemPrice times Discount.
            decimal price = this.OrderLine.OverridePrice ?? this.OrderLine.ItemPrice * this.OrderLine.Discount;
            decimal cost = this.OrderLine.Cost.GetValueOrDefault();

            // Added cost counts toward cost only when the configuration enables it.
            if (StaticConfiguration.Order.DoUseAddedCost)
            {
                cost += this.OrderLine.AddedCost;
            }

            // Margin is profit over price, so price 80 and cost 60 give 0.25. A zero price gives a
            // margin of zero instead of dividing by zero. The result always replaces the stored
            // margin.
            if (price != decimal.Zero)
            {
                grossMargin = (price - cost) / price;
            }

            this.OrderLine.GrossMargin = grossMargin;
        }

        protected void SetValidationLevel(bool isSerialTracked)
        {
            // Quote lines need no tracking collection or verification, whatever their tracking
            // type.
            if (this.OrderLine.IsQuote)
            {
                this.TrackingInfoValidationLevel = TrackingInfoValidationLevel.CollectionNotRequiredOrVerified;
                return;
            }

            // Lot tracking is checked before serial tracking. Transfers need no lot collection
            // unless expanded lot tracking is on; quote-mode lines make collection optional and
            // other lines require it, with expanded lot tracking deciding whether entries are
            // verified.
            if (this.OrderLine.IsLotTracked)
            {
                if (this.OrderLine.IsWarehouseTransfer && !StaticConfiguration.Order.IsExpandedLotTrackingEnabled)
                {
                    this.TrackingInfoValidationLevel = TrackingInfoValidationLevel.CollectionNotRequiredOrVerified;
                    return;
                }

                if (this.OrderLine.MobileOrderMode == MobileOrderMode.Quote)
                {
                    this.TrackingInfoValidationLevel = StaticConfiguration.Order.IsExpandedLotTrackingEnabled
                        ? TrackingInfoValidationLevel.CollectionOptionalAndVerified
                        : TrackingInfoValidationLevel.CollectionOptionalButNotVerified;
                    return;
                }

                this.TrackingInfoValidationLevel = StaticConfiguration.Order.IsExpandedLotTrackingEnabled
                    ? TrackingInfoValidationLevel.CollectionRequiredAndVerified
                    : TrackingInfoValidationLevel.CollectionRequiredButNotVerified;
                return;
            }

            // Serial-tracked lines follow the same pattern, optional in quote mode and required
            // otherwise, with the serial tracking setting deciding verification. A line that is
            // neither lot nor serial tracked keeps its current level.
            if (isSerialTracked)
            {
                if (this.OrderLine.MobileOrderMode == MobileOrderMode.Quote)
                {
                    this.TrackingInfoValidationLevel = StaticConfiguration.Order.DoTrackSerialNumbers
                        ? TrackingInfoValidationLevel.CollectionOptionalAndVerified
                        : TrackingInfoValidationLevel.CollectionOptionalButNotVerified;
                }
                else
                {
                    this.TrackingInfoValidationLevel = StaticConfiguration.Order.DoTrackSerialNumbers
                        ? TrackingInfoValidationLevel.CollectionRequiredAndVerified
                        : TrackingInfoValidationLevel.CollectionRequiredButNotVerified;
                }
            }
        }

        #endregion

        #region Private Methods

        private void _BuildUnitsOfMeasureList()
        {
            List<string> formattedUnitsOfMeasure = new List<string>();

            if (this.OrderLine.UnitsOfMeasure.HasData())
            {
                // Units without a name are dropped and the rest are formatted with the quantity
                // decimals in the same order, so index 0 of both lists refers to the same unit.
                List<UnitOfMeasure> namedUnitsOfMeasure = this.OrderLine.UnitsOfMeasure.Where(uom => !string.IsNullOrWhiteSpace(uom.Name)).ToList();
                formattedUnitsOfMeasure = namedUnitsOfMeasure.Select(uom => DataFormatter.FormatUom(uom.Name, uom.Count, this.DecimalsInQuantity)).ToList();

                if (namedUnitsOfMeasure.Any())
                {
                    if (!string.IsNullOrWhiteSpace(this.OrderLine.UnitOfMeasure))
                    {
                        // The current unit is matched through its formatted text. The backing
                        // field is written instead of the property, so the SelectedUnitOfMeasure
                        // setter's recalculation does not run while the list is built.
                        this.mSelectedUnitOfMeasure = formattedUnitsOfMeasure.Find(uom => uom.Matches(this.OrderLine.GetFormattedUom()));
                    }

                    if (string.IsNullOrWhiteSpace(this.mSelectedUnitOfMeasure))
                    {
                        // With no match, or no unit on the line, the first named unit is selected
                        // and its name is written back to OrderLine.UnitOfMeasure.
                        this.mSelectedUnitOfMeasure = formattedUnitsOfMeasure.First();
                        this.OrderLine.UnitOfMeasure = namedUnitsOfMeasure.First().Name;
                    }
                }
            }

            // Assigned through the property so the change is announced; with no units, or none
            // named, the list is empty and no selection is made.
            this.FormattedUnitsOfMeasure = formattedUnitsOfMeasure;
        }

        private decimal _CalculatedQtyAvailable()
        {
            // The line's own committed quantity is added back to the free stock, then the total is
            // converted to the selected unit.
            decimal committedQuantity = this.OrderLine.QuantityCommittedToInventory.GetValueOrDefault();
            decimal quantityAvailable = this.OrderLine.QuantityAvailable + committedQuantity;
            quantityAvailable /= this.CalculateUomCount();

            decimal truncatedQuantity = decimal.Zero;

            // The result is truncated, not rounded, to the quantity decimals. For example, 25 in a
            // unit of 12 with two decimals gives 2.0833..., floored to 2.08. Zero or negative
            // stock gives zero.
            if (quantityAvailable > decimal.Zero)
            {
                int factor = 1;

                for (int i = 0; i < this.DecimalsInQuantity; i++)
                {
                    factor *= 10;
                }

                truncatedQuantity = Math.Floor(quantityAvailable * factor) / factor;
            }

            return truncatedQuantity < decimal.Zero ? decimal.Zero : truncatedQuantity;
        }

        private CustomerPrice _GetCustomerPrice()
        {
            // Finds the item's location matching the line's location and asks it for a price at
            // the line's quantity and unit; a missing item, location list or match yields null.
            return this.Item?.Locations?.Find(loc => loc.Location.Matches(this.OrderLine.Location))?.TryGetPrice(this.OrderLine.QuantityOrdered, this.OrderLine.UnitOfMeasure);
        }

        #endregion
    }
}
