using System;
using System.Collections.Generic;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Managers.Contracts
{
	/// <summary>
	/// The user's favourites (locations, workflow states) per application mode.
	/// </summary>
	public interface IFavoritesManager
	{
		void DeleteFavorites(FavoriteType favoriteType);

		List<Favorite> GetTopFavorites(List<Favorite> favorites);

		List<Favorite> SelectFavorites(FavoriteType favoriteType);

		void UpdateFavorites(List<Favorite> favorites, Func<Favorite> favoriteCreationMethod, string matchKey);
	}
}
