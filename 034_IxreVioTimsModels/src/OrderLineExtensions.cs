/*
 * Helpers on OrderLine for pricing and display. Price getters fall back through nullable fields,
 * the unit-of-measure text prefers the line's matching UnitsOfMeasure entry, and lot data is
 * totalled per lot id for display.
 */
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.Models
{
    public static class OrderLineExtensions
    {
        /// <summary>
        /// Falls back from actual extended price, to extended price, to CustomerPortion.
        /// </summary>
        public static decimal GetExtendedPrice(this OrderLine orderLine)
        {
            return orderLine.ExtendedActualPrice ?? orderLine.ExtendedPrice ?? orderLine.CustomerPortion;
        }

        /// <summary>
        /// Uses the count from the UnitsOfMeasure entry whose trimmed name matches the line's unit,
        /// otherwise the line's own UnitOfMeasureCount; returns an empty string when the line has
        /// no unit.
        /// </summary>
        public static string GetFormattedUom(this OrderLine orderLine)
        {
            var result = string.Empty;
            
            var uom = orderLine.UnitsOfMeasure?
                .FirstOrDefault(p => string.Equals(p.Name.NullTrim(), orderLine.UnitOfMeasure.NullTrim()));

            if (uom != null)
            {
                result = DataFormatter.FormatUom(uom.Name, uom.Count, orderLine.DecimalsInQuantity);
            }
            else if (!string.IsNullOrWhiteSpace(orderLine.UnitOfMeasure))
            {
                result = DataFormatter.FormatUom(orderLine.UnitOfMeasure.NullTrim(), orderLine.UnitOfMeasureCount, orderLine.DecimalsInQuantity);
            }

            return result;
        }

        /// <summary>
        /// Strips "$" and surrounding whitespace, so "$ 12.50" parses as 12.50; returns null when
        /// the text is empty or does not parse, and otherwise converts with ToDecimal using
        /// DecimalsInPrice.
        /// </summary>
        public static decimal? GetLineTypeSpecificPrice(this OrderLine orderLine)
        {
            decimal? result = null;
            string tempVal = orderLine.LineTypeSpecificPrice.NullTrim().Replace("$", string.Empty).NullTrim();
            decimal resultVal;
            if (!string.IsNullOrEmpty(tempVal) && decimal.TryParse(tempVal, out resultVal))
            {
                result = tempVal.ToDecimal(orderLine.DecimalsInPrice);
            }
            return result;
        }

        /// <summary>
        /// Keeps only lots for the given ShipOrReturn and sums quantities per trimmed lot id, taken
        /// from the manufacturer lot number or the lot number depending on the flag; lots L1:2 and
        /// L1:3 give L1:5.
        /// </summary>
        public static Dictionary<string, decimal> GetLotTrackingInfoDisplayGroup(
            this OrderLine orderLine,
            ShipOrReturn shipOrReturn,
            bool useMfgLotTracking)
        {
            var groupedTrackingInfo = new Dictionary<string, decimal>();

            var trackingInfoList = orderLine.Lots?.Where(info => info.ShipOrReturn == shipOrReturn);
            if (trackingInfoList != null && trackingInfoList.Any())
            {
                foreach (var trackingInfo in trackingInfoList)
                {
                    string trackingId = useMfgLotTracking ?
                        trackingInfo.ManufacturerLotNumber.NullTrim() :
                        trackingInfo.LotNumber.NullTrim();

                    if (groupedTrackingInfo.ContainsKey(trackingId))
                    {
                        groupedTrackingInfo[trackingId] += trackingInfo.Quantity;
                    }
                    else
                    {
                        groupedTrackingInfo.Add(trackingId, trackingInfo.Quantity);
                    }
                }
            }

            return groupedTrackingInfo;
        }

        /// <summary>
        /// An override price, when set, replaces ItemPrice.
        /// </summary>
        public static decimal GetPrice(this OrderLine orderLine)
        {
           return orderLine.OverridePrice ?? orderLine.ItemPrice;
        }

        public static string GetSupplierPart(this OrderLine orderLine)
        {
            return DataFormatter.FormatSupplierPart(orderLine.Supplier, orderLine.Part);
        }
    }
}
