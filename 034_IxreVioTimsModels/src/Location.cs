/*
 * Stock location record with its code, id, description and flags, plus an optional warehouse
 * customer id.
 */
using System;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.Models
{
    public class Location
    {

        public string Description { get; set; }

        public bool DoesTrackGases { get; set; }

        public bool IsDefault { get; set; }

        public bool IsStandard { get; set; }

        public string LocationCode { get; set; }

        public Guid LocationId { get; set; }

        public Guid? WarehouseCustomerId { get; set; }

        /// <summary>
        /// Builds "code - description" from LocationCode and Description, passing each through
        /// NullTrim first, so the separator appears even when either part is empty.
        /// </summary>
        public override string ToString()
        {
            return $"{LocationCode.NullTrim()} - {Description.NullTrim()}";
        }
    }
}
