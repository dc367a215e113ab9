/*
 * Wraps an OrderHistory entry for SQLite storage, keyed by its Identity as text rather than an
 * order id, with the CustomerId as text as the second value.
 */
using IxreVio.MobileCore.Models.Sqlite;
using Newtonsoft.Json;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class OrderHistoryEntity : BaseEntityIndexed<OrderHistory>
    {
        public OrderHistoryEntity() : base() { }

        public OrderHistoryEntity(OrderHistory history)
            : base(history, history.Identity.ToString(), history.CustomerId.ToString()) { }

        public void UpdateModel(OrderHistory history)
        {
            base.ResetModel(history, history.Identity.ToString(), history.CustomerId.ToString());
        }
    }
}
