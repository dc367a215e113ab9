/*
 * Wraps a Customer for SQLite storage, with the CustomerId as text forming the key and the
 * CustomerCode passed as the second value; UpdateModel derives both the same way.
 */
using IxreVio.MobileCore.Models.Sqlite;
using Newtonsoft.Json;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class CustomerEntity : BaseEntityIndexed<Customer>
    {
        public CustomerEntity() : base() { }

        public CustomerEntity(Customer customer)
            : base(customer, customer.CustomerId.ToString(), customer.CustomerCode) { }

        public void UpdateModel(Customer customer)
        {
            base.ResetModel(customer, customer.CustomerId.ToString(), customer.CustomerCode);
        }
    }
}
