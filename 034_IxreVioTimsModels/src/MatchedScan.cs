/*
 * A scan already matched to an inventory item. The constructor stores the match kind twice: as an
 * enum and cast to int in Type.
 */
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.Models
{
    public class MatchedScan : BaseInventoryScan
    {
        public MatchedScan(string barcode, Inventory item, InventoryMatchType matchType)
            : base(barcode)
        {
            InventoryItem = item;
            // MatchType reads this int back, so Type and InventoryMatchType agree only until one
            // of them is changed on its own.
            Type = (int)matchType;
            InventoryMatchType = matchType;
        }

        public override bool IsMatched => true;

        public override bool IsMatchInProgress => false;

        public override string MatchType
        {
            // Casts Type back to InventoryMatchType and returns its ToDescription text; writes are
            // discarded.
            get => ((InventoryMatchType)Type).ToDescription();
            set { }
        }
    }
}
