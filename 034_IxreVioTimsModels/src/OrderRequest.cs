/*
 * Request for one order, identified by its Guid.
 */
using System;

namespace IxreVio.Tims.Models
{
    public class OrderRequest
    {
        public Guid OrderId { get; set; }
    }
}
