/*
 * Pins three pricing source values at 0, 1 and 2, with Inventory as the default.
 */
using IxreVio.MobileCore.Models.Attributes;

namespace IxreVio.Tims.Models
{
    public enum OrderLinePricingSource
    {
        Inventory = 0,
        AssemblyComponentsOrStandardManual = 1,
        AssemblyManualOrStandardContract = 2
    }
}
