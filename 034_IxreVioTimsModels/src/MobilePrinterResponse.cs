/*
 * Describes one mobile printer model by its resolution in dots per millimeter and dots per row,
 * and whether it is the default.
 */
namespace IxreVio.Tims.Models
{
    public class MobilePrinterResponse
    {
        public string Description { get; set; }

        public int DotsPerMillimeter { get; set; }

        public int DotsPerRow { get; set; }

        public bool IsDefault { get; set; }

        public string ModelName { get; set; }
    }
}
