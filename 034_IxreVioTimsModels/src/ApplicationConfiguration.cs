/*
 * Holds application-wide settings as plain settable properties, each tagged with a bracketed label
 * through DescriptionAttribute. Retrieval status comes from ConfigurationBase, and
 * StaticConfiguration.Application exposes one shared instance.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public class ApplicationConfiguration : ConfigurationBase
    {
        [DescriptionAttribute("[TIMS Version 8+]")]
        public bool AreFieldsExpanded { get; set; }

        [DescriptionAttribute("[PHN_SALESPERSON_CUSTOMERS identifier and MO 16 option]")]
        public bool CanSearchAllCustomers { get; set; }

        /// <summary>
        /// DefaultLocation and StandardLocation are independent strings; nothing here derives one
        /// from the other or rejects null.
        /// </summary>
        [DescriptionAttribute("[OE 88 option]")]
        public string DefaultLocation { get; set; }

        [DescriptionAttribute("[IM 1 option]")]
        public bool DoAllowLocationEntry { get; set; }

        [DescriptionAttribute("[TIMS ACM config]")]
        public bool IsAcmConfigured { get; set; }

        [DescriptionAttribute("[RT 26 option]")]
        public bool IsBulkRentalsEnabled { get; set; }

        [DescriptionAttribute("[OE 288 option]")]
        public bool IsContactSystemEnabled { get; set; }

        [DescriptionAttribute("[AR 208 option]")]
        public bool IsSalesPipelineSystemEnabled { get; set; }

        [DescriptionAttribute("[ZZ 424 option]")]
        public bool IsTaskSystemEnabled { get; set; }

        /// <summary>
        /// Stored as a plain int with no range check in this class, so values outside 0 to 100 are
        /// kept as given.
        /// </summary>
        [DescriptionAttribute("[RF 11 option - Percent used to determine whether to recount]")]
        public int PhysicalInventoryRecountPercent { get; set; }

        [DescriptionAttribute("[RF 14 option - Retain bin in Physical Inventory]")]
        public bool PhysicalInventoryRetainBin { get; set; }

        [DescriptionAttribute("[OE 11 option]")]
        public string StandardLocation { get; set; }
    }
}
