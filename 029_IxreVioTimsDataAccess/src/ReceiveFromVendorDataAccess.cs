/*
 * Persists ReceiveFromVendor models in a SQLite database through the generic DataAccessBase, with
 * ReceiveFromVendorEntity as the row type. The only code specific to this type is the constructor,
 * which sets the inherited Database, and GetNewEntity, which wraps a model in a new entity. All
 * IDataAccessBase members are explicit one-line forwards to the base class, so reads, writes,
 * deletes and the cache all run through the same shared implementation.
 */
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    /// <summary>
    /// Naming IDataAccessBase&lt;ReceiveFromVendor&gt; here allows the explicit member
    /// implementations that follow.
    /// </summary>
    public class ReceiveFromVendorDataAccess: DataAccessBase<ReceiveFromVendor, ReceiveFromVendorEntity>, IReceiveFromVendorDataAccess, IDataAccessBase<ReceiveFromVendor>
    {
        /// <summary>
        /// The database passed in is assigned without a check and is what every forwarded call
        /// operates on.
        /// </summary>
        public ReceiveFromVendorDataAccess(ISqliteDatabaseUnencrypted database)
        {
            Database = database;
        }

        /// <summary>
        /// Builds the stored form by handing the whole model to the ReceiveFromVendorEntity
        /// constructor.
        /// </summary>
        public override ReceiveFromVendorEntity GetNewEntity(ReceiveFromVendor model)
        {
            return new ReceiveFromVendorEntity(model);
        }

        /// <summary>
        /// Explicit implementation: callers need an IDataAccessBase&lt;ReceiveFromVendor&gt;
        /// reference, and the base. call always targets DataAccessBase's own method.
        /// </summary>
        void IDataAccessBase<ReceiveFromVendor>.Delete(System.Guid id) => base.Delete(id);

        void IDataAccessBase<ReceiveFromVendor>.Delete(string id) => base.Delete(id);

        void IDataAccessBase<ReceiveFromVendor>.Delete(ReceiveFromVendor model) => base.Delete(model);

        /// <summary>
        /// The list is passed to the base method as the same reference, without copying or
        /// filtering here.
        /// </summary>
        void IDataAccessBase<ReceiveFromVendor>.DeleteAll(System.Collections.Generic.List<ReceiveFromVendor> modelList) => base.DeleteAll(modelList);

        void IDataAccessBase<ReceiveFromVendor>.DeleteByIndex(string secondaryId) => base.DeleteByIndex(secondaryId);

        void IDataAccessBase<ReceiveFromVendor>.DeleteByIndex(System.Guid secondaryId) => base.DeleteByIndex(secondaryId);

        /// <summary>
        /// Tertiary-index deletes exist in string and Guid forms; both forward their key unchanged.
        /// </summary>
        void IDataAccessBase<ReceiveFromVendor>.DeleteByTertiaryIndex(string tertiaryId) => base.DeleteByTertiaryIndex(tertiaryId);

        void IDataAccessBase<ReceiveFromVendor>.DeleteByTertiaryIndex(System.Guid tertiaryId) => base.DeleteByTertiaryIndex(tertiaryId);

        void IDataAccessBase<ReceiveFromVendor>.InitializeCache() => base.InitializeCache();

        void IDataAccessBase<ReceiveFromVendor>.Save(ReceiveFromVendor model) => base.Save(model);

        void IDataAccessBase<ReceiveFromVendor>.Save(System.Collections.Generic.List<ReceiveFromVendor> modelList) => base.Save(modelList);

        ReceiveFromVendor IDataAccessBase<ReceiveFromVendor>.Select(System.Guid id) => base.Select(id);

        ReceiveFromVendor IDataAccessBase<ReceiveFromVendor>.Select(string id) => base.Select(id);

        /// <summary>
        /// The paged lookup returns the base class's PaginatedResponse as is.
        /// </summary>
        MobileCore.Models.Pagination.PaginatedResponse<ReceiveFromVendor> IDataAccessBase<ReceiveFromVendor>.Select(int pageNumber, string[] primaryKeys) => base.Select(pageNumber, primaryKeys);

        System.Collections.Generic.List<ReceiveFromVendor> IDataAccessBase<ReceiveFromVendor>.SelectAll() => base.SelectAll();

        MobileCore.Models.Pagination.PaginatedResponse<ReceiveFromVendor> IDataAccessBase<ReceiveFromVendor>.SelectAllAsPageByIndex(string secondaryId) => base.SelectAllAsPageByIndex(secondaryId);

        System.Collections.Generic.List<ReceiveFromVendor> IDataAccessBase<ReceiveFromVendor>.SelectByIndex(string secondaryId) => base.SelectByIndex(secondaryId);

        System.Collections.Generic.List<ReceiveFromVendor> IDataAccessBase<ReceiveFromVendor>.SelectByIndex(System.Guid secondaryId) => base.SelectByIndex(secondaryId);

        System.Collections.Generic.List<ReceiveFromVendor> IDataAccessBase<ReceiveFromVendor>.SelectByTertiaryIndex(string tertiaryId) => base.SelectByTertiaryIndex(tertiaryId);

        System.Collections.Generic.List<ReceiveFromVendor> IDataAccessBase<ReceiveFromVendor>.SelectByTertiaryIndex(System.Guid tertiaryId) => base.SelectByTertiaryIndex(tertiaryId);
    }
}
