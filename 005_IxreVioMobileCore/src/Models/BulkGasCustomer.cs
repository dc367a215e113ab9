/*
 * Data holder that links a bulk gas record to a customer id, with its bulk gas type, PO number and
 * route code.
 */
using System;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.MobileCore.Models
{
    public class BulkGasCustomer
    {
        public Guid BulkGasCustomerId { get; set; }
        public BulkGasType BulkGasType { get; set; }
        public Guid CustomerId { get; set; }
        public string PurchaseOrderNumber { get; set; }
        public string RouteCode { get; set; }
    }
}
