using System.Collections.Generic;
using IxreVio.MobileCore.Core;

namespace IxreVio.Tims.Models
{
    /// <summary>
    /// Result of a front counter search. It echoes the search text and match type, and can carry
    /// customers, orders, a cylinder and a nullable cylinder order number.
    /// </summary>
    public class FrontCounterResponse
    {
        public List<Customer> Customers { get; set; }

        public Cylinder Cylinder { get; set; }

        public long? CylinderOrderNumber { get; set; }

        public FrontCounterMatchType MatchType { get; set; }

        public List<Order> Orders { get; set; }

        public string SearchText { get; set; }
    }
}
