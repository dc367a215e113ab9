/*
 * Stores CustomerAutoPay models as CustomerAutoPayEntity rows through DataAccessBase; GetNewEntity
 * wraps a model in a new entity, and the constructor sets the inherited Database property.
 */
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class CustomerAutoPayDataAccess : DataAccessBase<CustomerAutoPay, CustomerAutoPayEntity>, ICustomerAutoPayDataAccess
    {
        public CustomerAutoPayDataAccess(ISqliteDatabaseUnencrypted database)
        {
            Database = database;
        }

        public override CustomerAutoPayEntity GetNewEntity(CustomerAutoPay model)
        {
            return new CustomerAutoPayEntity(model);
        }
    }
}
