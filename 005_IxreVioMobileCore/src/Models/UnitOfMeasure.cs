/*
 * A unit of measure with its count, quantity precision and UPC data. Name passes through
 * StringTrimJsonConverter during JSON conversion.
 */
using IxreVio.MobileCore.Core;
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Models
{
    public class UnitOfMeasure
    {
        public decimal Count { get; set; }
        public int DecimalsInQuantity { get; set; }
        public bool IsUpcMatch { get; set; }
        [JsonConverter(typeof(StringTrimJsonConverter))]
        public string Name { get; set; }
        public string UpcNumber { get; set; }
        public long[] Upcs { get; set; }
    }
}
