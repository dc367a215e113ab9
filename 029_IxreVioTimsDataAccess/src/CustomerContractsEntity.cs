/*
 * Stores a customer's CustomerContracts as one keyed row whose key is the CustomerId as text, so
 * contracts with the same CustomerId share a key.
 */
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class CustomerContractsEntity : BaseEntity<CustomerContracts>
    {
        public CustomerContractsEntity() : base() { }

        public CustomerContractsEntity(CustomerContracts contracts)
            : base(contracts, contracts.CustomerId.ToString()) { }

        public void UpdateModel(CustomerContracts contracts)
        {
            base.ResetModel(contracts, contracts.CustomerId.ToString());
        }
    }
}
