/*
 * One gas cylinder serial recorded on an order line. It holds the serial and manufacturer codes,
 * lot, volume and its decimals, ship or return direction, tag and state, delivery time and
 * position.
 */
using System;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.Tims.Models
{
    public class OrderLineGasSerialNumber
    {
        public int DecimalsInVolume { get; set; }

        public DateTime? DeliveryTime { get; set; }

        public string GasSerialNumber { get; set; }

        public bool IsCylinderExchange { get; set; }

        public bool IsRedTagged { get; set; }

        public bool IsVolumeRequired { get; set; }

        /// <summary>
        /// Latitude and Longitude are nullable and set independently; nothing here requires both or
        /// neither.
        /// </summary>
        public decimal? Latitude { get; set; }

        public string LineNumber { get; set; }

        public decimal? Longitude { get; set; }

        public string LotNumber { get; set; }

        public string ManufacturerCode { get; set; }

        public string ManufacturerSerialNumber { get; set; }

        public bool OverrideItem { get; set; }

        public bool RequiresAcknowledgement { get; set; }

        /// <summary>
        /// ReturnFull and ShipOrReturnItem are separate enums, and this class does not make them
        /// agree.
        /// </summary>
        public ReturnFullType ReturnFull { get; set; }

        public ShipOrReturn ShipOrReturnItem { get; set; }

        /// <summary>
        /// StateType and TaggedType are nullable, so null is a distinct value from every enum
        /// member.
        /// </summary>
        public ObjectStateType? StateType { get; set; }

        public TaggedType? TaggedType { get; set; }

        public int TransactionTime { get; set; }

        public decimal Volume { get; set; }
    }
}
