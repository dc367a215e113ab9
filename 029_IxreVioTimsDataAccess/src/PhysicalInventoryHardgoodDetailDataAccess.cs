/*
 * Stores and reads PhysicalInventoryHardgoodDetail models in a SQLite database by deriving from
 * the generic DataAccessBase, with PhysicalInventoryHardgoodDetailEntity as the stored form. The
 * constructor hands the database to the inherited Database member. GetNewEntity supplies the one
 * type-specific step, turning a model into an entity. Every IDataAccessBase member is implemented
 * explicitly as a one-line call to the matching base method, so caching, paging and index lookups
 * behave exactly as the base class defines them.
 */
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    /// <summary>
    /// Listing IDataAccessBase&lt;PhysicalInventoryHardgoodDetail&gt; directly lets the class map
    /// each of its members explicitly to the base implementations below.
    /// </summary>
    public class PhysicalInventoryHardgoodDetailDataAccess: DataAccessBase<PhysicalInventoryHardgoodDetail, PhysicalInventoryHardgoodDetailEntity>, IPhysicalInventoryHardgoodDetailDataAccess, IDataAccessBase<PhysicalInventoryHardgoodDetail>
    {
        /// <summary>
        /// Takes the unencrypted SQLite database that the inherited operations work on; the
        /// argument is stored as given, with no null check here.
        /// </summary>
        public PhysicalInventoryHardgoodDetailDataAccess(ISqliteDatabaseUnencrypted database)
        {
            // Database is not declared in this class, so this sets the base-class member.
            Database = database;
        }

        /// <summary>
        /// Converts a model by passing it to the entity constructor; which fields end up stored is
        /// decided by PhysicalInventoryHardgoodDetailEntity, not here.
        /// </summary>
        public override PhysicalInventoryHardgoodDetailEntity GetNewEntity(PhysicalInventoryHardgoodDetail model)
        {
            return new PhysicalInventoryHardgoodDetailEntity(model);
        }

        /// <summary>
        /// As an explicit implementation, this overload is reachable only through an
        /// IDataAccessBase reference, and base. binds the call to the DataAccessBase method
        /// non-virtually.
        /// </summary>
        void IDataAccessBase<PhysicalInventoryHardgoodDetail>.Delete(System.Guid id) => base.Delete(id);

        void IDataAccessBase<PhysicalInventoryHardgoodDetail>.Delete(string id) => base.Delete(id);

        void IDataAccessBase<PhysicalInventoryHardgoodDetail>.Delete(PhysicalInventoryHardgoodDetail model) => base.Delete(model);

        void IDataAccessBase<PhysicalInventoryHardgoodDetail>.DeleteAll(System.Collections.Generic.List<PhysicalInventoryHardgoodDetail> modelList) => base.DeleteAll(modelList);

        /// <summary>
        /// The secondary-index overloads take the key either as a string or as a Guid and pass it
        /// on unchanged.
        /// </summary>
        void IDataAccessBase<PhysicalInventoryHardgoodDetail>.DeleteByIndex(string secondaryId) => base.DeleteByIndex(secondaryId);

        void IDataAccessBase<PhysicalInventoryHardgoodDetail>.DeleteByIndex(System.Guid secondaryId) => base.DeleteByIndex(secondaryId);

        void IDataAccessBase<PhysicalInventoryHardgoodDetail>.DeleteByTertiaryIndex(string tertiaryId) => base.DeleteByTertiaryIndex(tertiaryId);

        void IDataAccessBase<PhysicalInventoryHardgoodDetail>.DeleteByTertiaryIndex(System.Guid tertiaryId) => base.DeleteByTertiaryIndex(tertiaryId);

        /// <summary>
        /// Forwarded like the rest; this class holds no state of its own for the cache.
        /// </summary>
        void IDataAccessBase<PhysicalInventoryHardgoodDetail>.InitializeCache() => base.InitializeCache();

        void IDataAccessBase<PhysicalInventoryHardgoodDetail>.Save(PhysicalInventoryHardgoodDetail model) => base.Save(model);

        void IDataAccessBase<PhysicalInventoryHardgoodDetail>.Save(System.Collections.Generic.List<PhysicalInventoryHardgoodDetail> modelList) => base.Save(modelList);

        PhysicalInventoryHardgoodDetail IDataAccessBase<PhysicalInventoryHardgoodDetail>.Select(System.Guid id) => base.Select(id);

        PhysicalInventoryHardgoodDetail IDataAccessBase<PhysicalInventoryHardgoodDetail>.Select(string id) => base.Select(id);

        /// <summary>
        /// Page number and key array go straight through, so page size and whether numbering starts
        /// at zero or one follow the base method.
        /// </summary>
        MobileCore.Models.Pagination.PaginatedResponse<PhysicalInventoryHardgoodDetail> IDataAccessBase<PhysicalInventoryHardgoodDetail>.Select(int pageNumber, string[] primaryKeys) => base.Select(pageNumber, primaryKeys);

        System.Collections.Generic.List<PhysicalInventoryHardgoodDetail> IDataAccessBase<PhysicalInventoryHardgoodDetail>.SelectAll() => base.SelectAll();

        MobileCore.Models.Pagination.PaginatedResponse<PhysicalInventoryHardgoodDetail> IDataAccessBase<PhysicalInventoryHardgoodDetail>.SelectAllAsPageByIndex(string secondaryId) => base.SelectAllAsPageByIndex(secondaryId);

        System.Collections.Generic.List<PhysicalInventoryHardgoodDetail> IDataAccessBase<PhysicalInventoryHardgoodDetail>.SelectByIndex(string secondaryId) => base.SelectByIndex(secondaryId);

        System.Collections.Generic.List<PhysicalInventoryHardgoodDetail> IDataAccessBase<PhysicalInventoryHardgoodDetail>.SelectByIndex(System.Guid secondaryId) => base.SelectByIndex(secondaryId);

        System.Collections.Generic.List<PhysicalInventoryHardgoodDetail> IDataAccessBase<PhysicalInventoryHardgoodDetail>.SelectByTertiaryIndex(string tertiaryId) => base.SelectByTertiaryIndex(tertiaryId);

        System.Collections.Generic.List<PhysicalInventoryHardgoodDetail> IDataAccessBase<PhysicalInventoryHardgoodDetail>.SelectByTertiaryIndex(System.Guid tertiaryId) => base.SelectByTertiaryIndex(tertiaryId);
    }
}
