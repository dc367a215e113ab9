/*
 * Wraps one shared sqlite-net connection to a database file in the app's personal folder and
 * exposes typed create, read, update and delete calls for models keyed by a string Id. Initialize
 * or Open must run first, since every data method calls straight through SharedDatabaseConnection.
 * Open also begins a transaction that stays open until Close commits it. Most calls run under one
 * lock object, and queries build their lists before the lock is released.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using IxreVio.MobileCore.Interfaces.Sqlite;

using SQLite;

namespace IxreVio.MobileCore.Sqlite.Droid
{
    public class AndroidSqliteDatabase : ISqliteDatabaseUnencrypted
    {
        #region "Public Properties"

        public virtual string DatabaseFilename { get; set; }

        /// <summary>
        /// Null until Initialize or Open runs; Close sets it back to null.
        /// </summary>
        public SQLiteConnection SharedDatabaseConnection { get; set; } = null;

        /// <summary>
        /// Every data method and Open take this lock; Close checks for null before taking it and
        /// again inside it.
        /// </summary>
        private readonly object _connectionLock = new object();

        #endregion

        #region "Public Methods"

       
        public void Close()
        {
            // A quick return without locking when already closed; the check inside the lock
            // catches another thread closing in between.
            if (SharedDatabaseConnection == null)
            {
                return;
            }

            lock (_connectionLock)
            {
                if (SharedDatabaseConnection != null)
                {
                    // Commits the transaction that Open began before the connection is disposed.
                    SharedDatabaseConnection.Commit();
                    SharedDatabaseConnection.Dispose();
                    SharedDatabaseConnection = null;
                }
            }
        }

        public int Delete<T>(T model) where T : ISqliteIdentifiable
        {
            lock (_connectionLock)
            {
                // Deletes by the model's primary key value, so only Id is read from the model.
                return SharedDatabaseConnection.Delete<T>(model.Id);
            }
        }

        public int Delete<T>(string id) where T : ISqliteIdentifiable
        {
            lock (_connectionLock)
            {
                return SharedDatabaseConnection.Delete<T>(id);
            }
        }

        public int DeleteAll<T>()
        {
            lock (_connectionLock)
            {
                return SharedDatabaseConnection.DeleteAll<T>();
            }
        }

        public int DeleteAll<T>(IEnumerable<T> models) where T : ISqliteIdentifiable, new()
        {
            var deletedRowCount = 0;

            lock (_connectionLock)
            {
                // Casting to object selects the non-generic Delete, which maps each model by its
                // runtime type; the lambda adds the summed row count to the captured local, so an
                // empty list yields 0.
                SharedDatabaseConnection.RunInTransaction(() => deletedRowCount += models.Cast<object>().Sum(model => SharedDatabaseConnection.Delete(model)));
            }

            return deletedRowCount;
        }

        public void Destroy()
        {
            // Closing first commits pending work and releases the file before it is deleted.
            Close();

            File.Delete(_GetDbPath());
        }

        public int ExecuteWithSql(string sql, params object[] bindings)
        {
            lock (_connectionLock)
            {
                return SharedDatabaseConnection.Execute(sql, bindings);
            }
        }

        public void Initialize()
        {
            // Keeps any existing connection and, unlike Open, begins no transaction.
            if (SharedDatabaseConnection == null)
            {
                SharedDatabaseConnection = GetDatabaseConnection();
            }
        }

        public void Initialize(string databaseFilename)
        {
            // If a connection is already open it is kept, so the new name only affects later
            // connections and the path Destroy deletes.
            DatabaseFilename = databaseFilename;

            Initialize();
        }

        public int Insert<T>(T model) where T : ISqliteIdentifiable, new()
        {
            lock (_connectionLock)
            {
                return SharedDatabaseConnection.Insert(model);
            }
        }

        public int InsertAll<T>(IEnumerable<T> models) where T : ISqliteIdentifiable, new()
        {
            lock (_connectionLock)
            {
                // The true argument makes sqlite-net run all the inserts inside one transaction.
                return SharedDatabaseConnection.InsertAll(models, true);
            }
        }

        public int InsertOrReplace<T>(T model) where T : ISqliteIdentifiable, new()
        {
            lock (_connectionLock)
            {
                return SharedDatabaseConnection.InsertOrReplace(model);
            }
        }

        public int InsertOrReplaceAll<T>(IEnumerable<T> models) where T : ISqliteIdentifiable, new()
        {
            var updatedRowsCount = 0;

            lock (_connectionLock)
            {
                // Same pattern as DeleteAll: each model is written by its runtime type inside one
                // transaction and the counts are summed.
                SharedDatabaseConnection.RunInTransaction(() => updatedRowsCount += models.Cast<object>().Sum(model => SharedDatabaseConnection.InsertOrReplace(model)));
            }

            return updatedRowsCount;
        }

        public void Open()
        {
            lock (_connectionLock)
            {
                // Any current connection is committed and closed first.
                Close();

                SharedDatabaseConnection = GetDatabaseConnection();

                SharedDatabaseConnection.BeginTransaction();
            }
        }

        public IEnumerable<T> Query<T>() where T : class, ISqliteIdentifiable, new()
        {
            lock (_connectionLock)
            {
                // ToList runs the query while the lock is held; returning the bare table query
                // would defer execution until after the lock is released.
                return SharedDatabaseConnection.Table<T>().ToList();
            }
        }

        public T Query<T>(string id) where T : class, ISqliteIdentifiable, new()
        {
            lock (_connectionLock)
            {
                // Returns null when no row has this Id.
                return SharedDatabaseConnection.Table<T>().Where(item => item.Id == id).FirstOrDefault();
            }
        }

        public List<T> Query<T>(string[] primaryKeys) where T : class, ISqliteIdentifiable, new()
        {
            lock (_connectionLock)
            {
                // Rows come back in the order of the given keys; a key with no row yields no item.
                return SharedDatabaseConnection.Table<T>().Where(item => Enumerable.Contains(primaryKeys, item.Id)).ToList()
                    .OrderBy(item => Array.IndexOf(primaryKeys, item.Id)).ToList();
            }
        }

        public List<T> QueryByIndex<T>(string secondaryIndex) where T : class, ISqliteIdentifiable, new()
        {
            lock (_connectionLock)
            {
                // Matches rows whose SecondaryId equals the argument.
                return SharedDatabaseConnection.Table<T>().Where(item => secondaryIndex == item.SecondaryId).ToList();
            }
        }

        public List<T> QueryByTertiaryIndex<T>(string tertiaryIndex) where T : class, ISqliteIdentifiable, new()
        {
            lock (_connectionLock)
            {
                return SharedDatabaseConnection.Table<T>().Where(item => tertiaryIndex == item.TertiaryId).ToList();
            }
        }

        public IEnumerable<T> QueryWithSql<T>(string sql, params object[] bindings) where T : class, new()
        {
            lock (_connectionLock)
            {
                return SharedDatabaseConnection.Query<T>(sql, bindings);
            }
        }

        public int Update<T>(T model) where T : ISqliteIdentifiable, new()
        {
            lock (_connectionLock)
            {
                return SharedDatabaseConnection.Update(model);
            }
        }

        public int UpdateAll<T>(IEnumerable<T> models) where T : ISqliteIdentifiable, new()
        {
            lock (_connectionLock)
            {
                // The true argument wraps all updates in one transaction.
                return SharedDatabaseConnection.UpdateAll(models, true);
            }
        }


        public int CreateTable<T>(bool isIndexed)
        {
            lock (_connectionLock) {
                // ImplicitPK is always set, making a property named Id the primary key; indexing
                // adds ImplicitIndex, which indexes properties whose names end in Id.
                SharedDatabaseConnection.CreateTable<T>(isIndexed ? CreateFlags.ImplicitPK | CreateFlags.ImplicitIndex : CreateFlags.ImplicitPK);
            }

            // Always returns 0, whatever the library reports.
            return 0;
        }

        public int CreateTables<T, T2>(bool tablesAreIndexed)
            where T : ISqliteIdentifiable, new()
            where T2 : ISqliteIdentifiable, new()
        {
            lock (_connectionLock) {
                // Uses the same flag choice as CreateTable, applied to both types.
                SharedDatabaseConnection.CreateTables<T, T2>(tablesAreIndexed ? CreateFlags.ImplicitPK | CreateFlags.ImplicitIndex : CreateFlags.ImplicitPK);
            }

            return 0;
        }

        public int CreateTables<T, T2, T3>(bool tablesAreIndexed)
            where T: ISqliteIdentifiable, new()
            where T2 : ISqliteIdentifiable, new()
            where T3 : ISqliteIdentifiable, new()
        {
            lock (_connectionLock) {
                SharedDatabaseConnection.CreateTables<T, T2, T3>(tablesAreIndexed ? CreateFlags.ImplicitPK | CreateFlags.ImplicitIndex : CreateFlags.ImplicitPK);
            }

            return 0;
        }


        public int CreateTables<T, T2, T3, T4>(bool tablesAreIndexed)
            where T : ISqliteIdentifiable, new()
            where T2 : ISqliteIdentifiable, new()
            where T3 : ISqliteIdentifiable, new()
            where T4 : ISqliteIdentifiable, new()
        {
            lock (_connectionLock) {
                SharedDatabaseConnection.CreateTables<T, T2, T3, T4>(tablesAreIndexed ? CreateFlags.ImplicitPK | CreateFlags.ImplicitIndex : CreateFlags.ImplicitPK);
            }

            return 0;

        }

        public int CreateTables<T, T2, T3, T4, T5>(bool tablesAreIndexed)
            where T : ISqliteIdentifiable, new()
            where T2 : ISqliteIdentifiable, new()
            where T3 : ISqliteIdentifiable, new()
            where T4 : ISqliteIdentifiable, new()
            where T5 : ISqliteIdentifiable, new()
        {
            lock (_connectionLock) {
                SharedDatabaseConnection.CreateTables<T, T2, T3, T4, T5>(tablesAreIndexed ? CreateFlags.ImplicitPK | CreateFlags.ImplicitIndex : CreateFlags.ImplicitPK);
            }

            return 0;
        }

        #endregion

        #region "Protected Methods"

        protected virtual SQLiteConnection GetDatabaseConnection()
        {
            // With a BusyTimeout of 30 seconds, a call on a locked database waits up to that long
            // before it fails.
            return new SQLiteConnection(_GetDbPath(), true)
            {
                BusyTimeout = TimeSpan.FromSeconds(30),
            };
        }

        #endregion

        #region "Private Methods"

        private string _GetDbPath()
        {
            // DatabaseFilename must be set first, because Path.Combine throws on a null part.
            return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), DatabaseFilename);
        }

        #endregion
    }
}
