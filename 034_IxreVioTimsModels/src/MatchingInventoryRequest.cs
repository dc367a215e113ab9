/*
 * Asks for inventory matching SearchText, with separate gas, hardgood and rental locations, a
 * source, a match kind and a medical-data flag.
 */
namespace IxreVio.Tims.Models
{
    public class MatchingInventoryRequest
    {
        public string GasLocation { get; set; }
        public string HardgoodLocation { get; set; }
        public bool IncludeMedicalData { get; set; }
        public InventorySource InventorySource { get; set; }
        public string RentalLocation { get; set; }
        public RetrieveMatchingInventoryType RetrieveMatchingInventoryType { get; set; }
        public string SearchText { get; set; }
    }
}
