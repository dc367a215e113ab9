/*
 * Stores CustomerContracts models as CustomerContractsEntity rows through DataAccessBase;
 * GetNewEntity wraps each model in a new entity, and the constructor puts the unencrypted database
 * into the inherited Database property.
 */
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class CustomerContractsDataAccess : DataAccessBase<CustomerContracts, CustomerContractsEntity>, ICustomerContractsDataAccess
    {
        public CustomerContractsDataAccess(ISqliteDatabaseUnencrypted database)
        {
            Database = database;
        }

        public override CustomerContractsEntity GetNewEntity(CustomerContracts model)
        {
            return new CustomerContractsEntity(model);
        }
    }
}
