/*
 * Wraps an Order for SQLite storage, keyed by OrderId as text, with the CustomerId as text as the
 * second value.
 */
using IxreVio.MobileCore.Models.Sqlite;
using Newtonsoft.Json;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class OrderEntity : BaseEntityIndexed<Order>
    {
        public OrderEntity() : base() { }

        public OrderEntity(Order order)
            : base(order, order.OrderId.ToString(), order.CustomerId.ToString()) { }

        public void UpdateModel(Order order)
        {
            base.ResetModel(order, order.OrderId.ToString(), order.CustomerId.ToString());
        }
    }
}
