/*
 * Wraps the array of Inventory items found by a matching search.
 */
namespace IxreVio.Tims.Models
{
    public class MatchingInventoryResponse
    {
        public Inventory[] InventoryItems { get; set; }
    }
}
