/*
 * Stores CustomerArDocument models as CustomerArDocumentEntity rows through DataAccessBase,
 * turning each model into an entity with GetNewEntity.
 */
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class CustomerArDocumentDataAccess : DataAccessBase<CustomerArDocument, CustomerArDocumentEntity>, ICustomerArDocumentDataAccess
    {
        public CustomerArDocumentDataAccess(ISqliteDatabaseUnencrypted database)
        {
            Database = database;
        }

        /// <summary>
        /// Overrides the inherited IsCached to false for this type, while the other data access
        /// classes here keep the base value.
        /// </summary>
        public override bool IsCached => false;

        public override CustomerArDocumentEntity GetNewEntity(CustomerArDocument model)
        {
            return new CustomerArDocumentEntity(model);
        }
    }
}
