/*
 * Keeps entities in a store reached through Database and, when IsCached is true, mirrors them in
 * an in-memory dictionary keyed by entity Id. Every write goes to Database first and then updates
 * the cache. Every read goes through _ProcessSelectMethod, which creates the cache on first use
 * and fills it once from Database. After that, reads are served from memory. Database must be
 * assigned by a subclass before any call, because every method uses it directly.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Interfaces.Sqlite;

namespace IxreVio.MobileCore.Models.Sqlite
{
    public abstract class SqliteDataAccessBase<TEntity> where TEntity : class, ISqliteIdentifiable, new()
    {
        #region Protected Constructors

        protected SqliteDataAccessBase()
        {
            // default.
        }

        #endregion Protected Constructors

        #region Private Fields

        /// <summary>
        /// Set only by _LoadCache and cleared by DeleteAll and InitializeCache. A false value makes
        /// the next select reload everything from Database.
        /// </summary>
        bool mHasCacheBeenLoaded;

        /// <summary>
        /// Created lazily by _ProcessMethod or _ProcessSelectMethod. Writes made before the first
        /// select add entries here without marking the cache loaded.
        /// </summary>
        ConcurrentDictionary<string, TEntity> mEntityCache;

        #endregion Private Fields

        #region Protected Properties

        protected ISqliteDatabase Database { get; set; }

        #endregion Protected Properties

        #region Public Properties

        /// <summary>
        /// A subclass that returns false sends every select straight to Database. The dictionary is
        /// still created, but it stays unused.
        /// </summary>
        public virtual bool IsCached => true;

        #endregion Public Properties

        #region Public Methods

        public void Delete(TEntity entity)
        {
            _ProcessMethod(() =>
            {
                Database.Delete(entity);
                _DeleteFromCache(new List<TEntity> { entity });
            });
        }

        /// <summary>
        /// Removes the cached entry under the exact key given, so the key must match the entity's
        /// Id string.
        /// </summary>
        public void Delete(string primaryKey)
        {
            _ProcessMethod(() =>
            {
                Database.Delete<TEntity>(primaryKey);
                if (IsCached)
                {
                    TEntity throwAway;
                    mEntityCache.TryRemove(primaryKey, out throwAway);
                }
            });
        }

        /// <summary>
        /// SelectAll loads the cache first if needed, so every stored entity is found before the
        /// delete. The cache is then replaced and marked unloaded, so the next select reloads from
        /// Database.
        /// </summary>
        public void DeleteAll()
        {
            _ProcessMethod(() =>
            {
                var entities = SelectAll();
                if (entities != null && entities.Any())
                {
                    Database.DeleteAll(entities);
                }
                mEntityCache = new ConcurrentDictionary<string, TEntity>();
                mHasCacheBeenLoaded = false;
            });
        }

        public void DeleteAll(List<TEntity> entities)
        {
            _ProcessMethod(() =>
            {
                Database.DeleteAll(entities);
                _DeleteFromCache(entities);
            });
        }

        public void InitializeCache()
        {
            mEntityCache = new ConcurrentDictionary<string, TEntity>();
            mHasCacheBeenLoaded = false;
        }

        /// <summary>
        /// After the insert, an entity whose Id is already cached leaves the old cached instance in
        /// place, because _InsertIntoCache skips existing keys.
        /// </summary>
        public void Insert(TEntity entity)
        {
            _ProcessMethod(() =>
            {
                Database.Insert(entity);
                _InsertIntoCache(new List<TEntity> { entity });
            });
        }

        public void InsertAll(List<TEntity> entities)
        {
            _ProcessMethod(() =>
            {
                Database.InsertAll(entities);
                _InsertIntoCache(entities);
            });
        }

        /// <summary>
        /// Unlike Insert, this overwrites the cached entry, so memory matches the row just written.
        /// </summary>
        public void InsertOrReplace(TEntity entity)
        {
            _ProcessMethod(() =>
            {
                Database.InsertOrReplace(entity);
                _AddOrUpdateCache(new List<TEntity> { entity });
            });
        }

        public void InsertOrReplaceAll(List<TEntity> entities)
        {
            _ProcessMethod(() =>
            {
                Database.InsertOrReplaceAll(entities);
                _AddOrUpdateCache(entities);
            });
        }

        /// <summary>
        /// With the cache on, the filter runs over a snapshot of the cached values. Otherwise it
        /// runs after loading every row from Database.
        /// </summary>
        public List<TEntity> Select(Func<TEntity, bool> whereClause)
        {
            return _ProcessSelectMethod(() => (IsCached)
                ? mEntityCache.Values.Where(whereClause).ToList()
                : Database.Query<TEntity>().Where(whereClause).ToList());
        }

        public List<TEntity> SelectAll()
        {
            return _ProcessSelectMethod(() => (IsCached)
                ? mEntityCache.Values.ToList()
                : Database.Query<TEntity>().ToList());
        }

        /// <summary>
        /// The cached lookup is an exact, case-sensitive key match. It returns null for a missing
        /// key instead of throwing.
        /// </summary>
        public TEntity SelectByPrimaryKey(string id)
        {
            return _ProcessSelectMethod(() => (!IsCached)
                ? Database.Query<TEntity>(id)
                : mEntityCache.ContainsKey(id)
                    ? mEntityCache[id]
                    : default(TEntity));
        }

        /// <summary>
        /// The cached path compares SecondaryId ignoring case under the current culture. The
        /// non-cached path relies on Database.QueryByIndex for matching.
        /// </summary>
        public List<TEntity> SelectBySecondaryId(string secondaryId)
        {
            return _ProcessSelectMethod(() => (!IsCached)
                ? Database.QueryByIndex<TEntity>(secondaryId).ToList()
                : mEntityCache.Values
                    .Where(entity => string.Equals(entity.SecondaryId, secondaryId, StringComparison.CurrentCultureIgnoreCase))
                    .ToList());
        }

        public List<TEntity> SelectByTertiaryId(string tertiaryId)
        {
            return _ProcessSelectMethod(() => (!IsCached)
                ? Database.QueryByTertiaryIndex<TEntity>(tertiaryId).ToList()
                : mEntityCache.Values
                    .Where(entity => string.Equals(entity.TertiaryId, tertiaryId, StringComparison.CurrentCultureIgnoreCase))
                    .ToList());
        }

        #endregion Public Methods

        #region Private Methods

        void _AddOrUpdateCache(List<TEntity> entities)
        {
            if (IsCached)
            {
                foreach (var entity in entities)
                {
                    // The incoming entity replaces any existing value for its Id.
                    mEntityCache.AddOrUpdate(entity.Id, entity, (key, existing) => entity);
                }
            }
        }

        void _DeleteFromCache(List<TEntity> entities)
        {
            if (IsCached)
            {
                foreach (var entity in entities)
                {
                    TEntity throwAway;
                    mEntityCache.TryRemove(entity.Id, out throwAway);
                }
            }
        }

        void _InsertIntoCache(List<TEntity> entities)
        {
            if (IsCached)
            {
                foreach (var entity in entities)
                {
                    // Existing keys are skipped. When _LoadCache runs after earlier writes, those
                    // written instances win over the freshly read rows.
                    if (!mEntityCache.ContainsKey(entity.Id))
                    {
                        mEntityCache.TryAdd(entity.Id, entity);
                    }
                }
            }
        }

        /// <summary>
        /// Reads every row from Database, then sets the loaded flag, so a failed query leaves the
        /// flag false and the next select tries again.
        /// </summary>
        void _LoadCache()
        {
            _InsertIntoCache(Database.Query<TEntity>().ToList());
            mHasCacheBeenLoaded = true;
        }

        /// <summary>
        /// Writes only make sure the dictionary exists. They never trigger a full load.
        /// </summary>
        void _ProcessMethod(Action method)
        {
            if (mEntityCache == null)
            {
                InitializeCache();
            }

            method.Invoke();
        }

        T _ProcessSelectMethod<T>(Func<T> method)
        {
            if (mEntityCache == null)
            {
                InitializeCache();
            }

            // The first select pays for a full read from Database, and later selects use memory
            // until DeleteAll or InitializeCache clears the flag.
            if (IsCached && !mHasCacheBeenLoaded)
            {
                _LoadCache();
            }

            return method.Invoke();
        }

        #endregion Private Methods
    }
}
