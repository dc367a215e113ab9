/*
 * Wraps one ApplicationMode for display in a list, copying its titles, image and type and tracking
 * whether that type is in the user's favorites. The favorite flag is read from
 * StaticConfiguration.UserConfiguration once, in the constructor. Setting IsFavorite updates the
 * star image, writes the change back into that shared configuration and persists it through the
 * lazily resolved data access. Sorting uses the base comparison first and falls back to
 * ExtendedTitle.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Settings;
using IxreVio.Tims.Models;
using ApplicationMode = IxreVio.Tims.Models.ApplicationMode;
using UserConfiguration = IxreVio.Tims.Models.UserConfiguration;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.ViewModels;
using GalaSoft.MvvmLight.Command;
using IApplicationDataAccess = IxreVio.MobileCore.Interfaces.Sqlite.IApplicationDataAccess;

namespace IxreVio.Tims.ViewModels
{
    public class ApplicationModeViewModel : BaseHelperViewModel<ViewModelHelper>
    {
        #region Fields

        public bool mIsFavorite;

        private readonly LazyDependency<IxreVio.MobileCore.Interfaces.Sqlite.IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<IxreVio.MobileCore.Interfaces.Sqlite.IApplicationDataAccess>();

        #endregion

        #region Constructors/Destructors

        public ApplicationModeViewModel(ApplicationMode applicationMode)
        {
            Title = applicationMode.Title;
            ExtendedTitle = applicationMode.ExtendedTitle;
            ImageFile = applicationMode.ImageFile;
            ApplicationModeType = applicationMode.ApplicationModeType;

            // A null favorites list is treated as empty, so a user with no saved favorites starts
            // every mode as not favorite.
            var applicationModeTypeFavorites = StaticConfiguration.UserConfiguration.ApplicationModeTypeFavorites ??
                                               new List<ApplicationModeType>();

            mIsFavorite = applicationModeTypeFavorites.Contains(ApplicationModeType);
        }

        #endregion

        #region Properties

        public ApplicationModeType ApplicationModeType { get; }

        public string ExtendedTitle { get; }

        public string FavoriteSvgImage => mIsFavorite ? "StarOrange.svg" : "StarLightGray.svg";

        public string ImageFile { get; }

        protected IApplicationDataAccess ApplicationDataAccess => mApplicationDataAccess.Value;

        public bool IsFavorite
        {
            get => mIsFavorite;
            set
            {
                mIsFavorite = value;
                
                // Only FavoriteSvgImage is notified here, and the field is written directly.
                // _UpdateFavorites runs after the assignment so it reads the new value.
                RaisePropertyChanged(() => FavoriteSvgImage);

                _UpdateFavorites();
            }
        }

        public RelayCommand<object> ListItemTappedCommand { get; set; }

        public string Title { get; }

        #endregion

        #region Methods

        public override int CompareTo(object obj)
        {
            var result = base.CompareTo(obj);

            if (result == 0)
            {
                // This line is reached only when the base comparison ties, and obj must then be an
                // ApplicationModeViewModel or the cast throws.
                var applicationModeViewModel = (ApplicationModeViewModel)obj;

                result = ExtendedTitle.CompareTo(applicationModeViewModel.ExtendedTitle);
            }

            return result;
        }

        /// <summary>
        /// Reconciles the favorites list with mIsFavorite and persists only on a real change. With
        /// favorites [A] and this mode A, setting IsFavorite to false removes A and saves, and
        /// setting it to true again adds A back. Assigning the value the list already reflects
        /// leaves the list untouched and writes nothing.
        /// </summary>
        private void _UpdateFavorites()
        {
            var isDirty = false;

            var applicationModeTypeFavorites = StaticConfiguration.UserConfiguration.ApplicationModeTypeFavorites ??
                                               new List<ApplicationModeType>();

            if (applicationModeTypeFavorites.Contains(ApplicationModeType))
            {
                if (!mIsFavorite)
                {
                    applicationModeTypeFavorites.Remove(ApplicationModeType);

                    isDirty = true;
                }
            }
            else if (mIsFavorite)
            {
                applicationModeTypeFavorites.Add(ApplicationModeType);

                isDirty = true;
            }

            if (isDirty)
            {
                // Assigning the list back matters when the configuration held null, because the
                // edits were then made to a fresh list. The whole user configuration is then
                // stored under a key built from the current user name.
                StaticConfiguration.UserConfiguration.ApplicationModeTypeFavorites = applicationModeTypeFavorites;

                ApplicationDataAccess.Insert<UserConfiguration>(ApplicationDataAccess.BuildUserConfigKey(ViewModelHelper.LocalSettings.UserName), StaticConfiguration.UserConfiguration);
            }
        }

        #endregion
    }
}
