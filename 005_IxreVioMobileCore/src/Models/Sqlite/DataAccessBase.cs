/*
 * Adds a model layer over the entity cache and store in SqliteDataAccessBase. Each method turns
 * models into entities with GetNewEntity, calls the entity-level base method, and unwraps results
 * through entity.Model. Guid overloads convert the id with ToString and forward to the string
 * version. Reads by secondary or tertiary index pass through the base select methods, which load
 * the cache on first use. The one exception is the keyed page select, which queries Database
 * directly.
 */
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Pagination;
using System;
using System.Collections.Generic;
using System.Linq;
namespace IxreVio.MobileCore.Models.Sqlite
{
    public abstract class DataAccessBase<TModel, TEntity> : SqliteDataAccessBase<TEntity>
        where TModel : class
        where TEntity : class, ISqliteIdentifiableModel<TModel>, new()
    {
        #region Public Methods

        /// <summary>
        /// This is the single point where a model becomes an entity. Save, Delete and every
        /// delete-by-index method depend on it producing the same Id for the same model.
        /// </summary>
        public abstract TEntity GetNewEntity(TModel model);

        public void Delete(Guid id)
        {
            Delete(id.ToString());
        }

        /// <summary>
        /// Builds a throwaway entity only to read its Id, then deletes by that key.
        /// </summary>
        public void Delete(TModel model)
        {
            Delete(GetNewEntity(model).Id);
        }

        public void DeleteAll(List<TModel> modelList)
        {
            DeleteAll(modelList.Select(model => GetNewEntity(model)).ToList());
        }

        public void DeleteByIndex(Guid secondaryId)
        {
            DeleteByIndex(secondaryId.ToString());
        }

        /// <summary>
        /// Reads the matching models, rebuilds their entities with GetNewEntity, and deletes them
        /// in one batch. It does nothing when HasData reports no data.
        /// </summary>
        public void DeleteByIndex(string secondaryId)
        {
            var list = SelectByIndex(secondaryId);
            if(list.HasData())
            {
                DeleteAll(list.Select(model => GetNewEntity(model)).ToList());
            }
        }

        public void DeleteByTertiaryIndex(Guid tertiaryId)
        {
            DeleteByTertiaryIndex(tertiaryId.ToString());
        }

        public void DeleteByTertiaryIndex(string tertiaryId)
        {
            var list = SelectByTertiaryIndex(tertiaryId);
            if (list.HasData())
            {
                DeleteAll(list.Select(model => GetNewEntity(model)).ToList());
            }
        }

        public void Save(TModel model)
        {
            InsertOrReplace(GetNewEntity(model));
        }

        public void Save(List<TModel> models)
        {
            InsertOrReplaceAll(models.Select(model => GetNewEntity(model)).ToList());
        }

        public TModel Select(Guid id)
        {
            return Select(id.ToString());
        }

        /// <summary>
        /// Returns null when there is no entity for the key. With the cache on, that includes keys
        /// that differ only in letter case, because the cache lookup is exact.
        /// </summary>
        public TModel Select(string primaryKey)
        {
            var entity = SelectByPrimaryKey(primaryKey);
            return entity == null ? default(TModel) : entity.Model;
        }

        /// <summary>
        /// Goes to Database directly, not through the cache, so it works even before the cache is
        /// loaded. PageSize and TotalCount stay null.
        /// </summary>
        public PaginatedResponse<TModel> Select(int pageNumber, string[] primaryKeys)
        {
            return new PaginatedResponse<TModel>
            {
                PageNumber = pageNumber,
                Page = Database.Query<TEntity>(primaryKeys).Select(entity => entity.Model).ToList()
            };
        }

        /// <summary>
        /// Hides the base SelectAll. Calls made inside the base class, such as in DeleteAll, still
        /// bind to the entity-returning version.
        /// </summary>
        public List<TModel> SelectAll()
        {
            return base.SelectAll().Select(entity => entity.Model).ToList();
        }

        /// <summary>
        /// Returns every match for the index as a single page numbered 0.
        /// </summary>
        public PaginatedResponse<TModel> SelectAllAsPageByIndex(string secondaryId)
        {
            return new PaginatedResponse<TModel>
            {
                PageNumber = 0,
                Page = SelectByIndex(secondaryId)
            };
        }

        public List<TModel> SelectByIndex(Guid secondaryId)
        {
            return SelectByIndex(secondaryId.ToString());
        }

        public List<TModel> SelectByIndex(string secondaryId)
        {
            var models = new List<TModel>();
            var entities = SelectBySecondaryId(secondaryId);
            if (entities.HasData())
            {
                models.AddRange(entities.Select(entity => entity.Model));
            }
            return models;
        }

        public List<TModel> SelectByTertiaryIndex(Guid tertiaryId)
        {
            return SelectByTertiaryIndex(tertiaryId.ToString());
        }

        public List<TModel> SelectByTertiaryIndex(string tertiaryId)
        {
            var models = new List<TModel>();
            var entities = SelectByTertiaryId(tertiaryId);
            if (entities.HasData())
            {
                models.AddRange(entities.Select(entity => entity.Model));
            }
            return models;
        }

        /// <summary>
        /// Pages are zero-based. For example, pageNumber 2 and pageSize 25 skip 50 items and return
        /// items 50 to 74. A null pageSize returns the whole list.
        /// </summary>
        public List<TModel> SelectPageByIndex(string secondaryId, int pageNumber, int? pageSize)
        {
            var models = SelectByIndex(secondaryId);
            return pageSize == null
                ? models
                : models
                    .Skip(pageNumber * (int)pageSize)
                    .Take((int)pageSize).ToList();
        }

        public List<TModel> SelectPageByIndex(Guid secondaryId, int pageNumber, int? pageSize)
        {
            return SelectPageByIndex(secondaryId.ToString(), pageNumber, pageSize);
        }

        #endregion Public Methods
    }
}
