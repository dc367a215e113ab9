/*
 * Holds an order line, its component lines and an IsFromOrderLinePage flag as settable properties.
 */
using System.Collections.Generic;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class InventoryLocationListPageData
    {
        public List<OrderLine> ComponentLines { get; set; }
        public bool IsFromOrderLinePage { get; set; }
        public OrderLine OrderLine { get; set; }
    }
}
