using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    #region class TruckInventoryViewModelGasSerialTracked

    /// <summary>
    /// Serialized gas tanks. The untagged quantity is entered by hand, and each tag ID adds one
    /// unit, so the total is the untagged quantity plus the number of tags.
    /// </summary>
    public class TruckInventoryViewModelGasSerialTracked : TruckInventoryViewModelBase
    {
        #region instance data

        /// <summary>
        /// Hides the base primary field, so the base distribution and total logic never touch this
        /// value.
        /// </summary>
        private decimal mQuantityLoadedUnloadedPrimaryUom;

        #endregion instance data

        // Tanks are serialized, but we load and unload the entire quantity at once - thus we can treat it mostly as a hardgood
        // except for two things: 
        // 1.) Now we know the serial numbers for REAL, which means we can attach loaded or unloaded tank Tag ID(S)
        // 2.) We also need to track which tanks were unloaded untagged - so that they can be handled on the backend at a later point in time
        public TruckInventoryViewModelGasSerialTracked(Inventory inventoryItem)
            : base(inventoryItem)
        {
            _RefreshTrackingInformation();
        }

        public override string FilterText => "Filter tag IDs";

        public override bool HasTrackingInformation => true;

        public override bool LoadedByQuantity => false;

        public override string PrimaryUnitOfMeasure => "UNTAGGED QUANTITY";

        public override string QuantityLoadedUnloadedPrimaryUom
        {
            get { return mQuantityLoadedUnloadedPrimaryUom.ToStringUsingDecimalPlaces(); }
            set
            {
                mQuantityLoadedUnloadedPrimaryUom = decimal.TryParse(value, out var quantity) ? quantity : decimal.Zero;
                // Always writes the unloaded quantity, even while the truck is being loaded.
                InventoryItem.QuantityUnloaded = mQuantityLoadedUnloadedPrimaryUom + TrackingInformationViewModels.Count;

                RaiseProperties();
                if (RaiseCanExecute != null)
                {
                    RaiseCanExecute();
                }
            }
        }

        public override string SecondaryUnitOfMeasure => string.Empty;

        public override string TertiaryUnitOfMeasure => string.Empty;

        public override string TrackingInfoTitle => "TAG ID(S)";

        public override bool UnloadedByQuantity => true;

        public void _RefreshTrackingInformation()
        {
            TrackingInformationViewModels = new List<ITruckInventoryTrackingInformationViewModel>();
        }

        public override void RefreshTrackingInformation()
        {
            _RefreshTrackingInformation();
        }

        /// <summary>
        /// Drops entries whose identifier matches an earlier one, keeping the first of each. For
        /// example, three tags with one repeat count as two before the untagged quantity is added.
        /// </summary>
        public override void Save()
        {
            // Remove any duplicate tracking entries so they don't count toward the total quantity

            var nonDuplicateViewModels = new List<ITruckInventoryTrackingInformationViewModel>();

            foreach (var trackingInfoItem in TrackingInformationViewModels)
            {
                if (!nonDuplicateViewModels.Any(vm => vm.PrimaryIdentifier.Matches(trackingInfoItem.PrimaryIdentifier)))
                {
                    nonDuplicateViewModels.Add(trackingInfoItem);
                }
            }

            TrackingInformationViewModels = nonDuplicateViewModels;
            SetQuantityLoadedUnloaded(TrackingInformationViewModels.Count + mQuantityLoadedUnloadedPrimaryUom);
        }
    }

    #endregion class TruckInventoryViewModelGasSerialTracked
}
