/*
 * Extends IScanBase with the matched Inventory item and a settable record of how that item
 * matched.
 */
using IxreVio.MobileCore.Core;

namespace IxreVio.Tims.Models
{
    public interface IInventoryScan : IScanBase
    {
        #region Properties

        Inventory InventoryItem { get; }
        InventoryMatchType InventoryMatchType { get; set; }
       
        #endregion
    }
}
