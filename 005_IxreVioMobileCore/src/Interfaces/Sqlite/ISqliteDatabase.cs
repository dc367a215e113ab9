/*
 * Wraps a SQLite file with table creation, insert, update, delete and query calls. Most calls
 * return an int. Setup goes through Initialize, Open, Close and Destroy, and the interface itself
 * enforces no calling order.
 */
using System.Collections.Generic;

namespace IxreVio.MobileCore.Interfaces.Sqlite
{
    public interface ISqliteDatabase
    {
        string DatabaseFilename { get; set; }

        void Close();

        /// <summary>
        /// Unlike the CreateTables overloads, this has no ISqliteIdentifiable constraint.
        /// </summary>
        int CreateTable<T>(bool isIndexed);

        /// <summary>
        /// Overloads for two to five types apply one indexing flag to every table they create.
        /// </summary>
        int CreateTables<T, T2>(bool tablesAreIndexed)
            where T : ISqliteIdentifiable, new()
            where T2 : ISqliteIdentifiable, new();

        int CreateTables<T, T2, T3>(bool tablesAreIndexed)
            where T : ISqliteIdentifiable, new()
            where T2 : ISqliteIdentifiable, new()
            where T3 : ISqliteIdentifiable, new();

        int CreateTables<T, T2, T3, T4>(bool tablesAreIndexed)
            where T : ISqliteIdentifiable, new()
            where T2 : ISqliteIdentifiable, new()
            where T3 : ISqliteIdentifiable, new()
            where T4 : ISqliteIdentifiable, new();

        int CreateTables<T, T2, T3, T4, T5>(bool tablesAreIndexed)
            where T : ISqliteIdentifiable, new()
            where T2 : ISqliteIdentifiable, new()
            where T3 : ISqliteIdentifiable, new()
            where T4 : ISqliteIdentifiable, new()
            where T5 : ISqliteIdentifiable, new();

        int Delete<T>(string id) where T : ISqliteIdentifiable;

        int Delete<T>(T model) where T : ISqliteIdentifiable;

        int DeleteAll<T>();

        int DeleteAll<T>(IEnumerable<T> models) where T : ISqliteIdentifiable, new();

        void Destroy();

        /// <summary>
        /// Pass values through the bindings array instead of building them into the sql text.
        /// </summary>
        int ExecuteWithSql(string sql, params object[] bindings);

        void Initialize();

        void Initialize(string databaseFilename);

        int Insert<T>(T model) where T : ISqliteIdentifiable, new();

        int InsertAll<T>(IEnumerable<T> models) where T : ISqliteIdentifiable, new();

        /// <summary>
        /// Insert, InsertOrReplace and Update each have a matching All form taking an enumerable.
        /// </summary>
        int InsertOrReplace<T>(T model) where T : ISqliteIdentifiable, new();

        int InsertOrReplaceAll<T>(IEnumerable<T> models) where T : ISqliteIdentifiable, new();

        void Open();

        IEnumerable<T> Query<T>() where T : class, ISqliteIdentifiable, new();

        T Query<T>(string id) where T : class, ISqliteIdentifiable, new();

        /// <summary>
        /// Fetches several rows at once by their primary key strings.
        /// </summary>
        List<T> Query<T>(string[] primaryKeys) where T : class, ISqliteIdentifiable, new();

        List<T> QueryByIndex<T>(string secondaryIndex) where T : class, ISqliteIdentifiable, new();

        List<T> QueryByTertiaryIndex<T>(string tertiaryIndex) where T : class, ISqliteIdentifiable, new();

        /// <summary>
        /// Requires only class and new(), not ISqliteIdentifiable, so results can map to arbitrary
        /// row shapes.
        /// </summary>
        IEnumerable<T> QueryWithSql<T>(string sql, params object[] bindings) where T : class, new();

        int Update<T>(T model) where T : ISqliteIdentifiable, new();

        int UpdateAll<T>(IEnumerable<T> models) where T : ISqliteIdentifiable, new();
    }
}
