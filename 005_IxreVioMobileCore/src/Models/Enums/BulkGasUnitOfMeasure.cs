/*
 * Bulk gas units, each carrying a Description text. CF through Gallon run from 1 to 4, while
 * Liters sits at Int32.MaxValue, apart from the rest.
 */
using IxreVio.MobileCore.Models.Attributes;
using System;

namespace IxreVio.MobileCore.Models.Enums
{
    public enum BulkGasUnitOfMeasure
    {
        [Description("CF")]
        CF = 1,
        [Description("CFF")]
        CFF = 2,
        [Description("LB")]
        LB = 3,
        [Description("GAL")]
        Gallon = 4,
        [Description("LITERS")]
        Liters = Int32.MaxValue
    }
}
