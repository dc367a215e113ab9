using System.Collections.Generic;
using IxreVio.MobileCore.Core;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Quick order search result, with the same members as FrontCounterResponse: the echoed text,
    /// match type, customers, orders and cylinder data.
    /// </summary>
    public class QuickOrderResponse
    {
        public List<Customer> Customers { get; set; }

        public Cylinder Cylinder { get; set; }

        public long? CylinderOrderNumber { get; set; }

        public FrontCounterMatchType MatchType { get; set; }

        public List<Order> Orders { get; set; }

        public string SearchText { get; set; }
    }
}
