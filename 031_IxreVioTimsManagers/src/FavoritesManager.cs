/*
 * Stores and ranks a user's favorites of a given type, resolving its data access and local
 * settings lazily on first use. Every read, write and delete is scoped by the current user name
 * and application mode taken from local settings. Updates modify the caller's list before writing
 * it back as a whole.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
namespace IxreVio.Tims.Managers
{
  [ExportDependency(typeof(IFavoritesManager), DependencyScope.Transient, true)]
  public class FavoritesManager : IFavoritesManager
  {
    private readonly LazyDependency<IFavoriteDataAccess> mFavoriteDataAccess = new LazyDependency<IFavoriteDataAccess>();
    private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

    protected IFavoriteDataAccess FavoriteDataAccess
    {
      get { return mFavoriteDataAccess.Value; }
    }

    protected ILocalSettings LocalSettings
    {
      get { return mLocalSettings.Value; }
    }

    public void DeleteFavorites(FavoriteType favoriteType)
    {
      FavoriteDataAccess.Delete(favoriteType, LocalSettings.UserName, (int)LocalSettings.ApplicationModeType);
    }

    /// <summary>
    /// Returns at most five items. With five or fewer they come back in input order; otherwise they
    /// are ordered by SelectedCount descending, with ties going to the most recent
    /// LastSelectedDateTime.
    /// </summary>
    public List<Favorite> GetTopFavorites(List<Favorite> favorites)
    {
      List<Favorite> topFavorites = new List<Favorite>();

      if (favorites.Count <= 5)
      {
        topFavorites.AddRange(favorites);
      }
      else
      {
        var top = 0;
        foreach (var fav in favorites.OrderByDescending(fav => fav.SelectedCount).ThenByDescending(fav => fav.LastSelectedDateTime))
        {
          if (top >= 5)
            break;

          topFavorites.Add(fav);
          top++;
        }
      }

      return topFavorites;
    }

    public List<Favorite> SelectFavorites(FavoriteType favoriteType)
    {
      return FavoriteDataAccess.SelectFavorites(favoriteType, LocalSettings.UserName, (int)LocalSettings.ApplicationModeType);
    }

    /// <summary>
    /// Changes the passed list in place. The first favorite whose Key matches gets its count and
    /// timestamp bumped; otherwise the creation callback runs once and its result is appended
    /// unchanged. The whole list is then passed to Insert.
    /// </summary>
    public void UpdateFavorites(List<Favorite> favorites, Func<Favorite> favoriteCreationMethod, string matchKey)
    {
      var match = favorites.FirstOrDefault(loc => loc.Key.Matches(matchKey));
      if (match != null)
      {
        match.SelectedCount++;
        match.LastSelectedDateTime = DateTime.Now;
      }
      else
      {
        var fav = favoriteCreationMethod();
        favorites.Add(fav);
      }

      FavoriteDataAccess.Insert(favorites, LocalSettings.UserName, (int)LocalSettings.ApplicationModeType);
    }
  }
}
