using IxreVio.MobileCore.Models;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Represents a CalculatedPrice
    /// </summary>
    public class CalculatedPrice
    {
        /// <summary>
        /// Represents FreightCost
        /// </summary>
        public decimal? FreightCost { get; set; }

        /// <summary>
        /// <para>BCF96T</para>
        /// </summary>
        public decimal? IsFreightIncludedInCost { get; set; }

        /// <summary>
        /// Represents Location
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// Represents Part
        /// </summary>
        public string Part { get; set; }

        /// <summary>
        /// Represents ReplacmentCost
        /// </summary>
        public decimal? ReplacmentCost { get; set; }

        /// <summary>
        /// Represents Supplier
        /// </summary>
        public string Supplier { get; set; }
    }
}
