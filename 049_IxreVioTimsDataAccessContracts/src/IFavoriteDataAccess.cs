using System.Collections.Generic;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.DataAccess.Contracts
{
    /// <summary>
    /// Favorite lists, one per favorite type, user and application mode.
    /// </summary>
    public interface IFavoriteDataAccess
    {
        void Delete(FavoriteType favoriteType, string username, int applicationMode);

        void Insert(List<Favorite> favorites, string username, int applicationMode);

        List<Favorite> SelectFavorites(FavoriteType favoriteType, string username, int applicationMode);
    }
}
