/*
 * Pairs a serial number with a tag id, both plain strings that may be null.
 */
namespace  IxreVio.Tims.Models
{
    public class TagInfo
    {
        public string SerialNumber { get; set; }
        public string TagId { get; set; }
    }
}
