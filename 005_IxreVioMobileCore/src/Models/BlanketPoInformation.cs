/*
 * Holds the details of one blanket purchase order and has no behavior. Start and expiration dates
 * are nullable, so either may be absent.
 */
using System;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Models
{
    public class BlanketPoInformation
    {
        public int BlanketPoId { get; set; }
        public string CustomerCode { get; set; }
        public string Description { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public string PoNumber { get; set; }
        public PurchaseOrderType PurchaseOrderType { get; set; }
        public DateTime? StartDate { get; set; }
    }
}
