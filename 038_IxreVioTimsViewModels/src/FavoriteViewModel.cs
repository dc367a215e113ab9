/*
 * Base for list items that sort favorites ahead of the rest, carry a use count and expose a
 * section header that follows the favorite flag.
 */
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.Tims.ViewModels
{
    public abstract class FavoriteViewModel : BaseViewModel
    {
        #region Fields

        private bool mIsFavorite;

        #endregion

        #region Properties

        public int FavoriteCount { get; set; }

        public string Header => IsFavorite ? "FAVORITES" : "ALL OTHERS";

        public bool IsFavorite
        {
            get => mIsFavorite;
            set => Set(() => IsFavorite, ref mIsFavorite, value);
        }

        public bool IsFirstInGrouping { get; set; }
        
        #endregion

        #region Methods

        public override int CompareTo(object obj)
        {
            var favoriteViewModel = (FavoriteViewModel)obj;

            // The arguments are reversed so the order is descending: favorites come before
            // non-favorites, then higher FavoriteCount comes first. For example, counts 5 and 2
            // put the 5 first. Only a full tie falls through to the base comparison.
            var retVal = favoriteViewModel.IsFavorite.CompareTo(IsFavorite);

            if (retVal == 0)
            {
                retVal = favoriteViewModel.FavoriteCount.CompareTo(FavoriteCount);

                if (retVal == 0)
                {
                    retVal = base.CompareTo(favoriteViewModel);
                }
            }

            return retVal;
        }

        #endregion
    }
}
