/*
 * View model for serial-tracked hardgoods: it turns tracking on, supplies the serial-number
 * titles, and empties the tracking list at construction and on each ResetItem. Because
 * LoadedByQuantity is false and UnloadedByQuantity inherits it, DistributeLoadedUomQuantities
 * leaves the unit fields unchanged while unloading.
 */
using System.Collections.Generic;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    #region class TruckInventoryViewModelHardgoodSerialTracked

    public class TruckInventoryViewModelHardgoodSerialTracked : TruckInventoryViewModelBase
    {
        public TruckInventoryViewModelHardgoodSerialTracked(Inventory inventoryItem)
            : base(inventoryItem)
        {
            _RefreshTrackingInformation();
        }

        public override string FilterText => "Filter serial numbers";

        public override bool HasTrackingInformation => true;

        public override bool LoadedByQuantity => false;

        public override string TrackingInfoTitle => "SERIAL NUMBER(S)";

        public override void RefreshTrackingInformation()
        {
            _RefreshTrackingInformation();
        }

        /// <summary>
        /// Empty, the same as the base, so saving does not change the totals.
        /// </summary>
        public override void Save()
        {
        }

        private void _RefreshTrackingInformation()
        {
            TrackingInformationViewModels = new List<ITruckInventoryTrackingInformationViewModel>();
        }
    }

    #endregion class TruckInventoryViewModelHardgoodSerialTracked
}
