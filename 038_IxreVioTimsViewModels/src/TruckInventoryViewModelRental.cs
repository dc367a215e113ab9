/*
 * Two rental view models. Rental items track asset numbers, reset their list on construction and
 * on ResetItem, and are not loaded by quantity. Bulk rentals have no tracking and are loaded by
 * quantity, which also makes them unloaded by quantity through the base default.
 */
using System.Collections.Generic;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    #region class TruckInventoryViewModelRental

    public class TruckInventoryViewModelRental : TruckInventoryViewModelBase
    {
        public TruckInventoryViewModelRental(Inventory inventoryItem)
            : base(inventoryItem)
        {
            _RefreshTrackingInformation();
        }

        public override string FilterText => "Filter asset numbers";

        public override bool HasTrackingInformation => true;

        public override string TrackingInfoTitle => "ASSET NUMBER(S)";

        public override void RefreshTrackingInformation()
        {
            _RefreshTrackingInformation();
        }

        /// <summary>
        /// Tracking entries are kept as entered; no de-duplication or total update happens here.
        /// </summary>
        public override void Save()
        {
            // Unneeded
        }

        private void _RefreshTrackingInformation()
        {
            TrackingInformationViewModels = new List<ITruckInventoryTrackingInformationViewModel>();
        }
    }

    #endregion class TruckInventoryViewModelRental

    #region class TruckInventoryViewModelRentalBulk

    /// <summary>
    /// The factory's Rental case does not build this type; it is constructed only from elsewhere.
    /// </summary>
    public class TruckInventoryViewModelRentalBulk : TruckInventoryViewModelBase
    {
        public TruckInventoryViewModelRentalBulk(Inventory inventoryItem)
            : base(inventoryItem)
        {
        }

        public override bool LoadedByQuantity => true;
    }

    #endregion class TruckInventoryViewModelRentalBulk
}
