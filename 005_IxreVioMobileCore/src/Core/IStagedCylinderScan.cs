using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using JetBrains.Annotations;

namespace IxreVio.MobileCore.Core
{
    public interface IStagedCylinderScan : IScanBase
    {
        /// <summary>
        /// The matched cylinders for this barcode (typically 1).
        /// </summary>
        Cylinder Cylinder { get; set; }

        /// <summary>
        /// Holds every candidate match when a barcode resolves to more than one cylinder; Cylinder
        /// holds the single match.
        /// </summary>
        List<Cylinder> Cylinders { get; set; }

        /// <summary>
        /// Tells us if we should match on mfg serial number
        /// </summary>
        bool IsScanMfgSerialNumber { get; set; }

        /// <summary>
        /// Null when the scan is not tied to an order line.
        /// </summary>
        Guid? OrderTieLineId { get; set; }

        /// <summary>
        /// For the Ship / Return toggle in Order Entry
        /// </summary>
        ShipOrReturn ShipOrReturn { get; set; }

        /// <summary>
        /// If true then this cylinder was added outside of scanning (aka including the title page) so we can easily determine if the
        /// cylinder was added this way.
        /// </summary>
        [PublicAPI]
        bool TagIdAddedOutsideOfApp { get; set; }
    }
}
