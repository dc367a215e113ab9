/*
 * Holds one customer contact and has no behavior. Phone is a nullable long, so a missing number is
 * null and leading zeros are not kept.
 */
using System;

namespace IxreVio.MobileCore.Models
{
    public class CustomerContact
    {
        public string Contact { get; set; }
        public Guid CustomerId { get; set; }
        public Guid DefaultCustContactId { get; set; }
        public string Email { get; set; }
        public bool IsNewContact { get; set; }
        public DateTime LastUsed { get; set; }
        public long? Phone { get; set; }
        public string Title { get; set; }
    }
}
