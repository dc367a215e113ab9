using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Handles cylinder order lines that switch between serial and non-serial tracking.
    /// </summary>
    public class OrderLineViewModelCylinderSerialTrackedExtended : OrderLineViewModelCylinder
    {
        /// <summary>
        /// Determines if we have had a transition between non-serial and serial tracking.
        /// </summary>
        private bool mIsCustomerOwned = false;

        /// <summary>
        /// Indicates if there is missing tracking information.
        /// </summary>
        private bool mMissingTrackingInformation = false;

        /// <summary>
        /// The tracking information updated action property.
        /// </summary>
        private Action<ITrackingInfoViewModel, TrackingInfoUpdateType> mTrackingInfoUpdatedAction;

        /// <summary>
        /// Gets the view model used to access the serial number or not.
        /// </summary>
        private IOrderLineViewModel mBackingViewModel;

        /// <summary>
        /// Manages non-serial traceable cylinders.
        /// </summary>
        private IOrderLineViewModel mCylinderNonSerialViewModel;

        /// <summary>
        /// Manages serial traceable cylinders.
        /// </summary>
        private OrderLineViewModelCylinderSerialTracked mCylinderSerialViewModel;

        /// <summary>
        /// Create a new instance of this type.
        /// </summary>
        /// <param name="orderline">The order line associated with this line.</param>
        public OrderLineViewModelCylinderSerialTrackedExtended(OrderLine orderline)
            : base(orderline)
        {
            // The non-serial handler is picked once, lot tracked or plain, from the line's setting
            // at construction.
            if (orderline.IsLotTracked)
            {
                mCylinderNonSerialViewModel = new OrderLineViewModelCylinderLotTracked(orderline);
            }
            else
            {
                mCylinderNonSerialViewModel = new OrderLineViewModelCylinder(orderline);
            }

            // Both handlers share one order line, so switching between them keeps the line's data.
            mCylinderSerialViewModel = new OrderLineViewModelCylinderSerialTracked(orderline);

            mCylinderNonSerialViewModel.OrderLine = OrderLine;
            mCylinderSerialViewModel.OrderLine = OrderLine;

            // The customer-owned flag picks which handler backs this line first.
            if (OrderLine.IsCustomerOwned)
            {
                mIsCustomerOwned = true;
                mBackingViewModel = mCylinderNonSerialViewModel;
            }
            else
            {
                mBackingViewModel = mCylinderSerialViewModel;
            }
        }

        /// <summary>
        /// Determines if volume entry is allowed or not.
        /// </summary>
        public override bool AllowVolumeEntry
        {
            get { return mBackingViewModel.AllowVolumeEntry; }
        }

        /// <summary>
        /// Gets the barcode scanning image to display.
        /// </summary>
        public override string BarcodeScanningImage
        {
            get { return mBackingViewModel.BarcodeScanningImage; }
        }

        /// <summary>
        /// Gets if the current order line has tracking information.
        /// </summary>
        public override bool CanCollectTrackingInformation
        {
            get { return mBackingViewModel.CanCollectTrackingInformation; }
        }

        /// <summary>
        /// Gets if the ship/return options are editable or not.
        /// </summary>
        public override bool CanEditShipReturns
        {
            get { return mBackingViewModel.CanEditShipReturns; }
        }

        /// <summary>
        /// Gets the ship or return state of serial cylinders.
        /// </summary>
        public override ShipOrReturn CylinderShipReturn
        {
            get { return mBackingViewModel.CylinderShipReturn; }
        }

        /// <summary>
        /// Gets if the current instance contains tracking information support.
        /// </summary>
        public override bool HasTrackingInformation
        {
            get { return mBackingViewModel.HasTrackingInformation; }
        }

        /// <summary>
        /// Gets or sets whether or not this cylinder is bought by the customer or not.
        /// </summary>
        public override bool IsCustomerOwned
        {
            get { return OrderLine.IsCustomerOwned; }
            set
            {
                // This compares with the private flag, not OrderLine.IsCustomerOwned, and that
                // flag is set from the order line at construction.
                if (mIsCustomerOwned != value)
                {
                    // Written to the current handler before the swap so the handler being left
                    // also records the new value.
                    mBackingViewModel.IsCustomerOwned = value;

                    // Going from customer owned back to serial first clears ships, returns and
                    // pickup reason on the non-serial handler, then switches to the serial
                    // handler.
                    if (mIsCustomerOwned && !value)
                    {
                        Ships = "0";
                        Returns = "0";
                        PickupReasonCode = null;
                        mBackingViewModel = mCylinderSerialViewModel;
                    }
                    else
                    {
                        mBackingViewModel = mCylinderNonSerialViewModel;
                    }

                    mIsCustomerOwned = value;
                    // Written again so the handler now in use gets the flag and raises its own
                    // notifications.
                    mBackingViewModel.IsCustomerOwned = value;

                    // Almost every forwarded property changes when the handler is swapped, so the
                    // bindings are refreshed.
                    RaisePropertyChanged(() => Ships);
                    RaisePropertyChanged(() => Returns);
                    RaisePropertyChanged(() => IsCustomerOwned);
                    RaisePropertyChanged(() => IsVolumeRequired);
                    RaisePropertyChanged(() => HasTrackingInformation);
                    RaisePropertyChanged(() => CanEditShipReturns);
                    RaisePropertyChanged(() => CylinderShipReturn);
                    RaisePropertyChanged(() => HasTrackingInformation);
                    RaisePropertyChanged(() => ShipOrReturn);
                    RaisePropertyChanged(() => TrackingInformationDependsOnQuantity);
                    RaisePropertyChanged(() => TrackingInfoValidationLevel);
                    RaisePropertyChanged(() => TrackingInformationCount);
                    RaisePropertyChanged(() => Volume);
                    RaisePropertyChanged(() => BarcodeScanningImage);
                    RaisePropertyChanged(() => AllowVolumeEntry);
                    RaisePropertyChanged(() => PickupReasonCode);
                    RaisePropertyChanged(() => PickupReasonCodeRequirement);

                    // Passes a null entry so listeners rebuild the whole tag list instead of one
                    // item.
                    TrackingInfoUpdatedAction?.Invoke(null, TrackingInfoUpdateType.Refresh);

                    Validate();
                }
            }
        }

        /// <summary>
        /// Gets if the current instance is a lot tracked item or not.
        /// </summary>
        public override bool IsLotTracked
        {
            get
            {
                return mBackingViewModel.IsLotTracked;
            }
        }

        /// <summary>
        /// Gets if volume is required for the current line item.
        /// </summary>
        public override bool IsVolumeRequired
        {
            get { return mBackingViewModel.IsVolumeRequired; }
        }

        /// <summary>
        /// Gets if the line item has tracking information that is missing.
        /// </summary>
        public override bool MissingTrackingInformation
        {
            get
            {
                return mBackingViewModel.MissingTrackingInformation;
            }
            // The setter stores the value locally, but the getter always reads the current
            // handler.
            set
            {
                Set(nameof(MissingTrackingInformation), ref mMissingTrackingInformation, value);
                // The tag collection state depends on the missing flag, so that binding is
                // refreshed too.
                RaisePropertyChanged(() => CanCollectTrackingInformation);
            }
        }

        /// <summary>
        /// Gets the actual or counted quantity of the order line item.
        /// </summary>
        public override string QuantityOrdered
        {
            get { return mBackingViewModel.QuantityOrdered; }
            set { mBackingViewModel.QuantityOrdered = value; }
        }

        /// <summary>
        /// Gets or sets the returned quantity of the order line item.
        /// </summary>
        public override string Returns
        {
            get { return mBackingViewModel.Returns; }
            set
            {
                mBackingViewModel.Returns = value;
                // Whether a pickup reason is needed can depend on the return count, so that
                // binding is refreshed.
                RaisePropertyChanged(() => PickupReasonCodeRequirement);
            }
        }

        /// <summary>
        /// Gets the current order line item (ship or return) state.
        /// </summary>
        public override ShipOrReturn ShipOrReturn
        {
            get { return mBackingViewModel.ShipOrReturn; }
            set { mBackingViewModel.ShipOrReturn = value; }
        }

        /// <summary>
        /// Gets or sets the shipped quantity of the order line item.
        /// </summary>
        public override string Ships
        {
            get { return mBackingViewModel.Ships; }
            set { mBackingViewModel.Ships = value; }
        }

        /// <summary>
        /// Gets the current count of the tracking information.
        /// </summary>
        public override int TrackingInformationCount
        {
            get
            {
                return mBackingViewModel.TrackingInformationCount;
            }
        }

        /// <summary>
        /// Gets if the tracking information depends on the quantity being filled.
        /// </summary>
        public override bool TrackingInformationDependsOnQuantity
        {
            get { return mBackingViewModel.TrackingInformationDependsOnQuantity; }
        }

        /// <summary>
        /// Gets the collection of tracking information view models.
        /// </summary>
        public override ObservableCollection<ITrackingInfoViewModel> TrackingInformationViewModels
        {
            get { return mBackingViewModel.TrackingInformationViewModels; }
        }

        /// <summary>
        /// Gets or sets the action to perform when something in the tracking information collection changes.
        /// </summary>
        public override Action<ITrackingInfoViewModel, TrackingInfoUpdateType> TrackingInfoUpdatedAction
        {
            get { return mTrackingInfoUpdatedAction; }
            set
            {
                mTrackingInfoUpdatedAction = value;
                // Both handlers get the callback, so whichever one backs the line after a swap
                // still reports changes.
                mCylinderNonSerialViewModel.TrackingInfoUpdatedAction = TrackingInfoUpdatedAction;
                mCylinderSerialViewModel.TrackingInfoUpdatedAction = TrackingInfoUpdatedAction;
            }
        }

        /// <summary>
        /// Gets the tracking information validation level.
        /// </summary>
        public override TrackingInfoValidationLevel TrackingInfoValidationLevel
        {
            get { return mBackingViewModel.TrackingInfoValidationLevel; }
            set { mBackingViewModel.TrackingInfoValidationLevel = value; }
        }

        /// <summary>
        /// Gets or sets the current validation state of this line item.
        /// </summary>
        public override OrderLineValidationState ValidationState
        {
            get { return mBackingViewModel.ValidationState; }
            set { mBackingViewModel.ValidationState = value; }
        }

        /// <summary>
        /// Gets or sets the volume of the order line item.
        /// </summary>
        public override string Volume
        {
            get { return mBackingViewModel.Volume; }
            set { mBackingViewModel.Volume = value; }
        }

        /// <summary>
        /// Add a tracking information view model.
        /// </summary>
        /// <param name="viewModel">The view model to add.</param>
        public override void AddTrackingInfoViewModel(ITrackingInfoViewModel viewModel)
        {
            mBackingViewModel.AddTrackingInfoViewModel(viewModel);
            RaisePropertyChanged(() => AllowVolumeEntry);
        }

        /// <summary>
        /// Add tracking information by inventory.
        /// </summary>
        /// <param name="inventoryItem">The inventory item to add.</param>
        /// <returns>Returns the tracking information view model that was added.</returns>
        public override ITrackingInfoViewModel AddTrackingInfoViewModel(Inventory inventoryItem)
        {
            return mBackingViewModel.AddTrackingInfoViewModel(inventoryItem);
        }

        /// <summary>
        /// Coerces the volume of the backing view model and refreshes the dependent values.
        /// </summary>
        public override void CoerceVolume()
        {
            // Coercing volume can change pricing, so every value that depends on price is
            // refreshed.
            mBackingViewModel.CoerceVolume();

            RaisePropertyChanged(() => Volume);
            RaisePropertyChanged(() => CustomerPortion);
            RaisePropertyChanged(() => IsPriceValid);
            RaisePropertyChanged(() => ItemPrice);
            RaisePropertyChanged(() => OverridePrice);
            RaisePropertyChanged(() => Cost);
            RaisePropertyChanged(() => LocationPrice);
            RaisePropertyChanged(() => GrossMargin);
        }

        /// <summary>
        /// Delete the tracking information.
        /// </summary>
        /// <param name="trackingInfoViewModel">The instance to delete.</param>
        public override void DeleteTrackingInformation(ITrackingInfoViewModel trackingInfoViewModel)
        {
            mBackingViewModel.DeleteTrackingInformation(trackingInfoViewModel);
            RaisePropertyChanged(() => AllowVolumeEntry);
        }

        /// <summary>
        /// Executes a search for tracking information.
        /// </summary>
        /// <param name="barcode">The barcode to search.</param>
        /// <param name="shipOrReturn">The entity type to filter on.</param>
        /// <returns>The response from this api call.</returns>
        public override async Task<Result<System.Collections.Generic.List<Inventory>>> ExecuteTrackingInfoSearch(string barcode, ShipOrReturn shipOrReturn)
        {
            return await mBackingViewModel.ExecuteTrackingInfoSearch(barcode, shipOrReturn);
        }

        /// <summary>
        /// Indicates if the order line has tracking information missing.
        /// </summary>
        /// <param name="shipOrReturn">Indicates to check missing ships or missing returns.</param>
        /// <returns></returns>
        public override bool IsMissingTrackingInformation(ShipOrReturn shipOrReturn)
        {
            return mBackingViewModel.IsMissingTrackingInformation(shipOrReturn);
        }

        /// <summary>
        /// Gets if the current instance requires or optionally accepts tracking information.
        /// </summary>
        /// <param name="shipOrReturn">Indicates to check the setting for ships or returns.</param>
        /// <returns></returns>
        public override bool IsTrackingInfoOptional(ShipOrReturn shipOrReturn)
        {
            return mBackingViewModel.IsTrackingInfoOptional(shipOrReturn);
        }

        /// <summary>
        /// Gets if the current instance requires or optionally accepts tracking information.
        /// </summary>
        /// <param name="shipOrReturn">Indicates to check the setting for ships or returns.</param>
        /// <returns></returns>
        public override bool IsTrackingInfoRequired(ShipOrReturn shipOrReturn)
        {
            return mBackingViewModel.IsTrackingInfoRequired(shipOrReturn);
        }

        /// <summary>
        /// Preform basic warning checks or coersion.
        /// </summary>
        /// <param name="shipOrReturn">Denotes which item attribute was changed.</param>
        /// <param name="bindingName">Denotes the binding origin/name.</param>
        public override void QuantityChanged(ShipOrReturn shipOrReturn, string bindingName)
        {
            mBackingViewModel.QuantityChanged(shipOrReturn, bindingName);
            // A change in quantity can change the derived volume.
            RaisePropertyChanged(() => Volume);
        }

        /// <summary>
        /// Save the tracking information.
        /// </summary>
        public override void Save()
        {
            mBackingViewModel.Save();
        }

        /// <summary>
        /// Updates the volume.
        /// </summary>
        /// <param name="forceUpdate">Indicates to force update even if we are filling.</param>
        public override void UpdateVolume(bool forceUpdate)
        {
            mBackingViewModel.UpdateVolume(forceUpdate);
            RaisePropertyChanged(() => Volume);
        }

        /// <summary>
        /// Validate the order line and its tracking information.
        /// </summary>
        /// <returns></returns>
        public sealed override ValidationResult Validate()
        {
            // Validation runs on the current handler, and its missing-tag result is copied here so
            // that bindings on this view model refresh.
            var result = mBackingViewModel.Validate();
            MissingTrackingInformation = mBackingViewModel.MissingTrackingInformation;

            RaisePropertyChanged(() => TrackingInformationCount);

            return result;
        }
    }
}
