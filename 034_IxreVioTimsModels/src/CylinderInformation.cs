/*
 * Describes one cylinder: its barcode, manufacturer serial number, status, ownership type, retest
 * date and ship-or-return direction, plus a location text with optional latitude and longitude.
 */
using System;

using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Models
{
    public class CylinderInformation
    {
        public string Barcode { get; set; }

        public CylinderStatusType CylinderStatus { get; set; }

        public decimal? Latitude { get; set; }

        public string Location { get; set; }

        public decimal? Longitude { get; set; }

        public string ManufacturerSerialNumber { get; set; }

        public CylinderOwnershipTypes OwnershipType { get; set; }

        public DateTime? RetestDate { get; set; }

        public ShipOrReturn ShipOrReturn { get; set; }
    }
}
