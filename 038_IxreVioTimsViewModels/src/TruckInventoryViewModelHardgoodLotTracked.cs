/*
 * View model for lot-tracked hardgoods: it turns tracking on, supplies the lot-number titles, and
 * empties the tracking list both at construction and on each ResetItem. LoadedByQuantity stays
 * false from the base, so UnloadedByQuantity is false too, and Save keeps the base's empty body.
 */
using System.Collections.Generic;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    #region class TruckInventoryViewModelHardgoodLotTracked

    public class TruckInventoryViewModelHardgoodLotTracked : TruckInventoryViewModelBase
    {
        public TruckInventoryViewModelHardgoodLotTracked(Inventory inventoryItem)
            : base(inventoryItem)
        {
            // The base constructor's ResetItem has already called the override; this call creates
            // the list a second time.
            _RefreshTrackingInformation();
        }

        public override string FilterText => "Filter lot numbers";

        public override bool HasTrackingInformation => true;

        public override string TrackingInfoTitle => "LOT NUMBER(S)";

        public override void RefreshTrackingInformation()
        {
            _RefreshTrackingInformation();
        }

        private void _RefreshTrackingInformation()
        {
            TrackingInformationViewModels = new List<ITruckInventoryTrackingInformationViewModel>();
        }
    }

    #endregion class TruckInventoryViewModelHardgoodLotTracked
}
