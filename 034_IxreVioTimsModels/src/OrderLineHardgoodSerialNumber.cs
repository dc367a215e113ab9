/*
 * One hardgood serial number on an order line.
 */
namespace IxreVio.Tims.Models
{
    public class OrderLineHardgoodSerialNumber
    {
        public string SerialNumber { get; set; }
    }
}
