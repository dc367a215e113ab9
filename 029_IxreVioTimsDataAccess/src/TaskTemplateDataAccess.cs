/*
 * Stores TaskTemplate models in SQLite by reusing DataAccessBase, with TaskTemplateEntity as the
 * stored representation. The constructor sets the inherited Database, and GetNewEntity gives the
 * base class the way to build an entity from a model. Every IDataAccessBase<TaskTemplate> member
 * is an explicit implementation that immediately calls the matching base method, so selection by
 * key or index, paging, saving, deleting and cache setup all share that one implementation.
 */
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess
{
    /// <summary>
    /// TaskTemplate data access.
    /// </summary>
    public class TaskTemplateDataAccess : DataAccessBase<TaskTemplate, TaskTemplateEntity>, ITaskTemplateDataAccess, IDataAccessBase<TaskTemplate>
    {
        /// <summary>
        /// The database argument is stored without validation and is the target of every operation
        /// below.
        /// </summary>
        public TaskTemplateDataAccess(ISqliteDatabaseUnencrypted database)
        {
            // This is the inherited base-class Database member.
            Database = database;
        }

        /// <summary>
        /// Get new entity.
        /// </summary>
        /// <param name="model">the model.</param>
        /// <returns>the entity.</returns>
        public override TaskTemplateEntity GetNewEntity(TaskTemplate model)
        {
            // Creates the entity by passing the model to the TaskTemplateEntity constructor; field
            // mapping lives there.
            return new TaskTemplateEntity(model);
        }

        /// <summary>
        /// Explicit implementation, so it is visible only through an
        /// IDataAccessBase&lt;TaskTemplate&gt; reference, and base. fixes the call on the
        /// DataAccessBase method.
        /// </summary>
        void IDataAccessBase<TaskTemplate>.Delete(System.Guid id) => base.Delete(id);

        void IDataAccessBase<TaskTemplate>.Delete(string id) => base.Delete(id);

        void IDataAccessBase<TaskTemplate>.Delete(TaskTemplate model) => base.Delete(model);

        void IDataAccessBase<TaskTemplate>.DeleteAll(System.Collections.Generic.List<TaskTemplate> modelList) => base.DeleteAll(modelList);

        void IDataAccessBase<TaskTemplate>.DeleteByIndex(string secondaryId) => base.DeleteByIndex(secondaryId);

        void IDataAccessBase<TaskTemplate>.DeleteByIndex(System.Guid secondaryId) => base.DeleteByIndex(secondaryId);

        void IDataAccessBase<TaskTemplate>.DeleteByTertiaryIndex(string tertiaryId) => base.DeleteByTertiaryIndex(tertiaryId);

        void IDataAccessBase<TaskTemplate>.DeleteByTertiaryIndex(System.Guid tertiaryId) => base.DeleteByTertiaryIndex(tertiaryId);

        /// <summary>
        /// InitializeCache is forwarded unchanged; any cache is held by the base class.
        /// </summary>
        void IDataAccessBase<TaskTemplate>.InitializeCache() => base.InitializeCache();

        void IDataAccessBase<TaskTemplate>.Save(TaskTemplate model) => base.Save(model);

        void IDataAccessBase<TaskTemplate>.Save(System.Collections.Generic.List<TaskTemplate> modelList) => base.Save(modelList);

        TaskTemplate IDataAccessBase<TaskTemplate>.Select(System.Guid id) => base.Select(id);

        TaskTemplate IDataAccessBase<TaskTemplate>.Select(string id) => base.Select(id);

        MobileCore.Models.Pagination.PaginatedResponse<TaskTemplate> IDataAccessBase<TaskTemplate>.Select(int pageNumber, string[] primaryKeys) => base.Select(pageNumber, primaryKeys);

        System.Collections.Generic.List<TaskTemplate> IDataAccessBase<TaskTemplate>.SelectAll() => base.SelectAll();

        /// <summary>
        /// Returns the base result for the given secondary-index key as a PaginatedResponse instead
        /// of a List.
        /// </summary>
        MobileCore.Models.Pagination.PaginatedResponse<TaskTemplate> IDataAccessBase<TaskTemplate>.SelectAllAsPageByIndex(string secondaryId) => base.SelectAllAsPageByIndex(secondaryId);

        System.Collections.Generic.List<TaskTemplate> IDataAccessBase<TaskTemplate>.SelectByIndex(string secondaryId) => base.SelectByIndex(secondaryId);

        System.Collections.Generic.List<TaskTemplate> IDataAccessBase<TaskTemplate>.SelectByIndex(System.Guid secondaryId) => base.SelectByIndex(secondaryId);

        /// <summary>
        /// The tertiary-index lookups take string or Guid keys and return the base method's list
        /// directly.
        /// </summary>
        System.Collections.Generic.List<TaskTemplate> IDataAccessBase<TaskTemplate>.SelectByTertiaryIndex(string tertiaryId) => base.SelectByTertiaryIndex(tertiaryId);

        System.Collections.Generic.List<TaskTemplate> IDataAccessBase<TaskTemplate>.SelectByTertiaryIndex(System.Guid tertiaryId) => base.SelectByTertiaryIndex(tertiaryId);
    }
}
