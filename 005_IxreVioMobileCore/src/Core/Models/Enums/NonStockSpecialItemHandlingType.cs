/*
 * Three implicit values numbered 0 to 2. The default is ExcludeFromItemsList.
 */
namespace IxreVio.MobileCore.Core.Models.Enums
{
    public enum NonStockSpecialItemHandlingType
    {
        ExcludeFromItemsList,
        IncludeInItemsList,
        ShowOnlyNonStockSpecialItems
    }
}
