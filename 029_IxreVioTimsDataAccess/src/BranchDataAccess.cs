/*
 * Stores Branch models as BranchEntity rows through the generic DataAccessBase, with GetNewEntity
 * as the model-to-entity conversion.
 */
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    public class BranchDataAccess : DataAccessBase<Branch, BranchEntity>, IBranchDataAccess
    {
        public BranchDataAccess(ISqliteDatabaseUnencrypted database)
        {
            // The database goes into the inherited Database property rather than a base
            // constructor argument.
            Database = database;
        }

        public override BranchEntity GetNewEntity(Branch model)
        {
            return new BranchEntity(model);
        }
    }
}
