/*
 * Maps application modes to the colour of the menu group that contains them, and holds shared
 * static menu state: grids and view models keyed by group or mode, plus a flyout grid.
 * ResolveApplicationModeColor first normalizes the mode through ResolveModeType, so modes that
 * share a menu entry get the same colour. It then searches MenuModels.ApplicationModeGroups for a
 * group that lists that mode and reads its colour from ApplicationModeGroupTypeColors.
 */
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{

    public static class MenuUserInterface
    {

        #region Application Mode Group Type Grids

        public static Dictionary<ApplicationModeGroupType, Grid> ApplicationModeGroupTypeGrids;

        #endregion

        #region Application Mode Group Type Colors

        /// <summary>
        /// Colour for each group type; ResolveApplicationModeColor reads it with the indexer, so a
        /// group type missing here throws KeyNotFoundException.
        /// </summary>
        public static Dictionary<ApplicationModeGroupType, Color> ApplicationModeGroupTypeColors = new Dictionary<ApplicationModeGroupType, Color>
        {
            { ApplicationModeGroupType.None, AppColors.BlueTims },
            { ApplicationModeGroupType.Inventory, AppColors.DarkGreen },
            { ApplicationModeGroupType.Accounts, AppColors.BlueLight },
            { ApplicationModeGroupType.Favorites, AppColors.Purple },
            { ApplicationModeGroupType.Settings, AppColors.GrayDark },
            { ApplicationModeGroupType.Cylinders, AppColors.OrangeTims },
            { ApplicationModeGroupType.Tasks, AppColors.Green }
        };

        /// <summary>
        /// Returns the colour of the first group, in dictionary order, whose ApplicationModeTypes
        /// contains the normalized mode, or black when no group lists it.
        /// </summary>
        public static Color ResolveApplicationModeColor(ApplicationModeType applicationModeType)
        {
            var color = AppColors.Black;
            var applicationModeGroupType =
                MenuModels.ApplicationModeGroups.Where(group => 
                    group.Value.ApplicationModeTypes.Any(appMode => appMode == MenuUserInterface.ResolveModeType(applicationModeType))).ToList();
            if (applicationModeGroupType.Count > 0)
            {
                color = 
                    ApplicationModeGroupTypeColors[applicationModeGroupType.Select(mode => mode.Key).First()];
            }
            return color;
        }

        /// <summary>
        /// Folds modes with no menu entry of their own into the mode they appear under, for example
        /// Administration becomes Settings and both locate-by-contact and locate-by-item become
        /// OrderMaintenanceLocateOrder; any other mode is returned unchanged.
        /// </summary>
        public static ApplicationModeType ResolveModeType(ApplicationModeType applicationModeType)
        {
            var applicationModeTypeToUse = applicationModeType;
            if (applicationModeType == ApplicationModeType.Administration)
            {
                applicationModeTypeToUse = ApplicationModeType.Settings;
            }
            else if (applicationModeType == ApplicationModeType.OrderMaintenanceLocateByContact || applicationModeType == ApplicationModeType.OrderMaintenanceLocateByItem)
            {
                applicationModeTypeToUse = ApplicationModeType.OrderMaintenanceLocateOrder;
            }

            return applicationModeTypeToUse;
        }

        #endregion

        #region Application Mode View Models

        public static Dictionary<ApplicationModeType, ApplicationModeViewModel> ApplicationModeViewModels;

        #endregion

        #region FlyOutGrid

        public static FlyoutGrid FlyOutGrid;

        #endregion

    }

}
