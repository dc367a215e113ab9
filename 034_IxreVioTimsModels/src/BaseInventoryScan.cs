/*
 * Inventory scan base that holds the matched Inventory item and its match kind. Subclasses such as
 * MatchedScan set these values and override the scan's reporting members.
 */
using IxreVio.MobileCore.Models;

namespace IxreVio.Tims.Models
{
    public abstract class BaseInventoryScan : BaseScan, IInventoryScan
    {

        protected BaseInventoryScan(string barcode)
            : base(barcode)
        {
        }

        public Inventory InventoryItem { get; set; }

        public InventoryMatchType InventoryMatchType { get; set; }

        /// <summary>
        /// The base always reports an empty match type and ignores writes, so a subclass must
        /// override this to show anything.
        /// </summary>
        public override string MatchType
        {
            get => string.Empty;
            set { }
        }
        public override int Type { get; set; }
    }
}
