/*
 * Holds one cylinder's record data: branch and department, invoice number, date and price,
 * manufacturer code and serial number, lot, order, purchase order, sequence number and tag id. It
 * also carries an integer ownership type and a quantity.
 */
using System;

using IxreVio.Tims.Models;

namespace IxreVio.Tims.Models
{
    public class CylinderDetail
    {
        public string Branch { get; set; }

        public string DepartmentName { get; set; }

        public DateTime? InvoiceDate { get; set; }

        public string InvoiceNumber { get; set; }

        public decimal? InvoicePrice { get; set; }

        public string LotNumber { get; set; }

        public string ManufacturerCode { get; set; }

        public string ManufacturerSerialNumber { get; set; }

        public int? OrderNumber { get; set; }

        /// <summary>
        /// A plain int here, whereas CylinderInformation uses the CylinderOwnershipTypes enum.
        /// </summary>
        public int OwnershipType { get; set; }

        public string PurchaseOrder { get; set; }

        public int Quantity { get; set; }

        public int? SequenceNumber { get; set; }

        public string TagId { get; set; }
    }
}
