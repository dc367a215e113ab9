/*
 * Generic persistence for one model type. Records are addressed by a primary id, a secondary index
 * or a tertiary index, each given as a Guid or a string.
 */
using IxreVio.MobileCore.Models.Pagination;
using System;
using System.Collections.Generic;

namespace IxreVio.MobileCore.Interfaces.Sqlite
{
    public interface IDataAccessBase<TModel> where TModel : class
    {
        void Delete(Guid id);

        void Delete(string id);

        void Delete(TModel model);

        void DeleteAll();

        void DeleteAll(List<TModel> modelList);

        /// <summary>
        /// Deletes by secondary index. The Guid overload below covers the same index.
        /// </summary>
        void DeleteByIndex(string secondaryId);

        void DeleteByIndex(Guid secondaryId);

        void DeleteByTertiaryIndex(string tertiaryId);

        void DeleteByTertiaryIndex(Guid tertiaryId);

        /// <summary>
        /// A cache setup call exposed separately from the reads and writes.
        /// </summary>
        void InitializeCache();

        void Save(TModel model);

        void Save(List<TModel> modelList);

        TModel Select(Guid id);

        TModel Select(string id);

        /// <summary>
        /// Pages over an explicit set of primary keys rather than over the whole table.
        /// </summary>
        PaginatedResponse<TModel> Select(int pageNumber, string[] primaryKeys);

        List<TModel> SelectAll();

        PaginatedResponse<TModel> SelectAllAsPageByIndex(string secondaryId);

        List<TModel> SelectByIndex(string secondaryId);

        List<TModel> SelectByIndex(Guid secondaryId);

        List<TModel> SelectByTertiaryIndex(string tertiaryId);

        List<TModel> SelectByTertiaryIndex(Guid tertiaryId);
    }
}
