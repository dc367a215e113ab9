/*
 * Provides SQLite storage for Salesperson models by specialising DataAccessBase with
 * SalespersonEntity as the persisted type. The constructor attaches the database to the inherited
 * Database member, and GetNewEntity is the single conversion step from model to entity. Each
 * IDataAccessBase member is written as an explicit implementation that calls the base method of
 * the same name and signature, so this class adds no query or caching logic of its own.
 */
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    /// <summary>
    /// Salesperson data access.
    /// </summary>
    public class SalespersonDataAccess : DataAccessBase<Salesperson, SalespersonEntity>, ISalespersonDataAccess, IDataAccessBase<Salesperson>
    {
        /// <summary>
        /// Receives the unencrypted SQLite database used by every base operation; a null value
        /// would be stored as is.
        /// </summary>
        public SalespersonDataAccess(ISqliteDatabaseUnencrypted database)
        {
            // Database belongs to the base class.
            Database = database;
        }

        /// <summary>
        /// Get new entity.
        /// </summary>
        /// <param name="model">the model.</param>
        /// <returns>the entity.</returns>
        public override SalespersonEntity GetNewEntity(Salesperson model)
        {
            // The SalespersonEntity constructor decides how the model's values are copied into the
            // stored entity.
            return new SalespersonEntity(model);
        }

        /// <summary>
        /// Reachable only through IDataAccessBase&lt;Salesperson&gt;; base. makes this call go to
        /// the DataAccessBase method directly, even if this class later declared a member of the
        /// same name.
        /// </summary>
        void IDataAccessBase<Salesperson>.Delete(System.Guid id) => base.Delete(id);

        void IDataAccessBase<Salesperson>.Delete(string id) => base.Delete(id);

        void IDataAccessBase<Salesperson>.Delete(Salesperson model) => base.Delete(model);

        void IDataAccessBase<Salesperson>.DeleteAll(System.Collections.Generic.List<Salesperson> modelList) => base.DeleteAll(modelList);

        /// <summary>
        /// Secondary-index deletes accept either a string or a Guid key and forward it untouched.
        /// </summary>
        void IDataAccessBase<Salesperson>.DeleteByIndex(string secondaryId) => base.DeleteByIndex(secondaryId);

        void IDataAccessBase<Salesperson>.DeleteByIndex(System.Guid secondaryId) => base.DeleteByIndex(secondaryId);

        void IDataAccessBase<Salesperson>.DeleteByTertiaryIndex(string tertiaryId) => base.DeleteByTertiaryIndex(tertiaryId);

        void IDataAccessBase<Salesperson>.DeleteByTertiaryIndex(System.Guid tertiaryId) => base.DeleteByTertiaryIndex(tertiaryId);

        void IDataAccessBase<Salesperson>.InitializeCache() => base.InitializeCache();

        /// <summary>
        /// Single-model and list Save overloads both delegate, so any insert-or-update rules are
        /// the base class's.
        /// </summary>
        void IDataAccessBase<Salesperson>.Save(Salesperson model) => base.Save(model);

        void IDataAccessBase<Salesperson>.Save(System.Collections.Generic.List<Salesperson> modelList) => base.Save(modelList);

        Salesperson IDataAccessBase<Salesperson>.Select(System.Guid id) => base.Select(id);

        Salesperson IDataAccessBase<Salesperson>.Select(string id) => base.Select(id);

        /// <summary>
        /// Page number and primary keys reach the base method unchanged, and its PaginatedResponse
        /// is returned as is.
        /// </summary>
        MobileCore.Models.Pagination.PaginatedResponse<Salesperson> IDataAccessBase<Salesperson>.Select(int pageNumber, string[] primaryKeys) => base.Select(pageNumber, primaryKeys);

        System.Collections.Generic.List<Salesperson> IDataAccessBase<Salesperson>.SelectAll() => base.SelectAll();

        MobileCore.Models.Pagination.PaginatedResponse<Salesperson> IDataAccessBase<Salesperson>.SelectAllAsPageByIndex(string secondaryId) => base.SelectAllAsPageByIndex(secondaryId);

        System.Collections.Generic.List<Salesperson> IDataAccessBase<Salesperson>.SelectByIndex(string secondaryId) => base.SelectByIndex(secondaryId);

        System.Collections.Generic.List<Salesperson> IDataAccessBase<Salesperson>.SelectByIndex(System.Guid secondaryId) => base.SelectByIndex(secondaryId);

        System.Collections.Generic.List<Salesperson> IDataAccessBase<Salesperson>.SelectByTertiaryIndex(string tertiaryId) => base.SelectByTertiaryIndex(tertiaryId);

        System.Collections.Generic.List<Salesperson> IDataAccessBase<Salesperson>.SelectByTertiaryIndex(System.Guid tertiaryId) => base.SelectByTertiaryIndex(tertiaryId);
    }
}
