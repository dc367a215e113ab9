/*
 * Persists favorites in the unencrypted SQLite database as one row per favorite type, user name
 * and application mode, with the whole list as the row's model; every method finds that row
 * through FavoriteDataEntity.BuildPrimaryKey.
 */
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;
using System.Collections.Generic;

namespace IxreVio.Tims.DataAccess
{
    public class FavoriteDataAccess : SqliteDataAccessBase<FavoriteDataEntity>, IFavoriteDataAccess
    {
        public FavoriteDataAccess(ISqliteDatabaseUnencrypted database)
        {
            Database = database;
        }

        public override bool IsCached => false;

        public void Delete(FavoriteType favoriteType, string username, int applicationMode)
        {
            Delete(FavoriteDataEntity.BuildPrimaryKey(favoriteType, username, applicationMode));
        }

        public void Insert(List<Favorite> favorites, string username, int applicationMode)
        {
            // InsertOrReplace overwrites any list already stored under the same key, and the
            // entity reads favorites[0], so an empty list throws.
            InsertOrReplace(new FavoriteDataEntity(favorites, username, applicationMode));
        }

        public List<Favorite> SelectFavorites(FavoriteType favoriteType, string username, int applicationMode)
        {
            var entity = SelectByPrimaryKey(FavoriteDataEntity.BuildPrimaryKey(favoriteType, username, applicationMode));

            // A missing row yields a new empty list, not null.
            if (entity == null) return new List<Favorite>(); 
            
            return entity.Model;
        }
    }
}
