/*
 * Stores a favorites list as one row keyed by favorite type, user name and application mode.
 */
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.Models;
using System;
using System.Collections.Generic;

namespace IxreVio.Tims.DataAccess
{
    public class FavoriteDataEntity : BaseEntity<List<Favorite>>
    {
        public FavoriteDataEntity() : base() { }

        /// <summary>
        /// Takes the type from favorites[0] only, so an empty list throws.
        /// </summary>
        public FavoriteDataEntity(List<Favorite> favorites, string username, int applicationMode)
            : base(favorites, BuildPrimaryKey(favorites[0].Type, username, applicationMode))
        { }

        /// <summary>
        /// Type X, user driver1 and mode 2 give "X_driver1_2", with the enum written by its name.
        /// </summary>
        public static string BuildPrimaryKey(FavoriteType favoriteType, string username, int applicationMode)
        {
            return $"{favoriteType}_{username}_{applicationMode}";
        }
    }
}
