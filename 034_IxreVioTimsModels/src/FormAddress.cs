/*
 * Flat address record with text lines, city, state and zip, an int AddressType and a Code string.
 */
namespace IxreVio.Tims.Models
{
    public class FormAddress
    {
        public string AddressLine1 { get; set; }

        public string AddressLine2 { get; set; }

        public int AddressType { get; set; }

        public string City { get; set; }

        public string Code { get; set; }

        /// <summary>
        /// Phone and fax are nullable longs, so null means no number, and leading zeros or
        /// separators cannot be kept.
        /// </summary>
        public long? FaxNumber { get; set; }

        public long? PhoneNumber { get; set; }

        public string Recipient { get; set; }

        public string State { get; set; }

        public string Zip { get; set; }
    }
}
