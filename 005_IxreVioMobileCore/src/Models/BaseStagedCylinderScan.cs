using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.Models
{
    /// <summary>
    /// Base staged cylinder scan.
    /// </summary>
    /// <seealso cref="IScanBase" />
    public abstract class BaseStagedCylinderScan : BaseScan, IStagedCylinderScan
    {
        private string mMatchType;

        public Cylinder Cylinder { get; set; }
        public List<Cylinder> Cylinders { get; set; }

        /// <summary>
        ///     Gets or sets a value indicating whether this <see cref="IStagedCylinderScan" /> is a mfg serial number.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is scan mfg serial number; otherwise, <c>false</c>.
        /// </value>
        public bool IsScanMfgSerialNumber { get; set; }
        public override string MatchType
        {
            get
            {
                // An explicitly set match type wins; null or empty falls back to the description
                // of the current Type.
                if (!string.IsNullOrEmpty(mMatchType))
                {
                    return mMatchType;
                }
                // Type must hold a value defined in StagedCylinderScanStateType for this fallback
                // to yield a meaningful description.
                return ((StagedCylinderScanStateType) Type).ToDescription();
            }
            set
            {
                mMatchType = value;
            }
        }

        /// <summary>
        /// Gets or sets the order tie line identifier.
        /// </summary>
        /// <value>
        /// The order tie line identifier.
        /// </value>
        public Guid? OrderTieLineId { get; set; }

        /// <summary>
        /// Gets or sets the ship or return.
        /// </summary>
        /// <value>
        /// The ship or return.
        /// </value>
        public ShipOrReturn ShipOrReturn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [tag identifier added outside of app].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [tag identifier added outside of app]; otherwise, <c>false</c>.
        /// </value>
        public bool TagIdAddedOutsideOfApp { get; set; }
        public override int Type { get; set; }

        protected BaseStagedCylinderScan(string barcode) : base(barcode)
        {
            // A new Cylinder is created up front so Cylinder is not null right after construction;
            // Cylinders is still left null.
            Cylinder = new Cylinder();
        }
    }
}
