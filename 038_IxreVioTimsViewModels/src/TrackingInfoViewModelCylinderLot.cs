/*
 * Cylinder lot row that keeps the hardgood lot behavior and takes its ship-or-return direction
 * from the given tracking information at construction.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class TrackingInfoViewModelCylinderLot : TrackingInfoViewModelHardgoodLot
    {
        #region Constructors

        public TrackingInfoViewModelCylinderLot(TrackingInformation trackingInformation) : base(trackingInformation) =>
            ShipOrReturn = trackingInformation.ShipOrReturn;

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// As an auto-property override it has its own storage, and in this class only the
        /// constructor fills it.
        /// </summary>
        public override ShipOrReturn ShipOrReturn { get; set; }

        #endregion Public Properties
    }
}
