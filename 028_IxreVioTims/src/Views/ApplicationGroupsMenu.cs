/*
 * Builds the home-menu grid of application mode groups that the current user may open, based on
 * authorizations read from local settings. The constructor first resets MenuUserInterface's shared
 * fly-out grid and lookup dictionaries. It then recomputes each group's IsAuthorized flag on the
 * shared MenuModels data and starts MenuBuilder's page and fly-out construction. Finally it lays
 * out one clickable tile per authorized group, and each tile sends its group type as an int to the
 * bound ChangeGroupCommand.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class ApplicationGroupsMenu : Grid
    {
        /// <summary>
        /// Settings are resolved lazily through the LocalSettings property, on first use.
        /// </summary>
        private readonly LazyDependency<ILocalSettings> mLocalSettings;

        public ApplicationGroupsMenu()
        {
            mLocalSettings = new LazyDependency<ILocalSettings>();

            // Shared static menu state is replaced on every construction, so lookups from an
            // earlier menu do not carry over into this one.
            MenuUserInterface.FlyOutGrid = null;
            MenuUserInterface.ApplicationModeGroupTypeGrids =
                new System.Collections.Generic.Dictionary<ApplicationModeGroupType, Grid>();
            MenuUserInterface.ApplicationModeViewModels =
                new System.Collections.Generic.Dictionary<ApplicationModeType,
                    ViewModels.ApplicationModeViewModel>();

            // The flags live on the shared group models, so every eligible group is cleared first;
            // without this, a group authorized for an earlier user would stay visible.
            foreach (var group in
                MenuModels.ApplicationModeGroups.Values.Where(
                    group => group.ApplicationModeTypes != null && group.ShowOnMenu))
            {
                group.IsAuthorized = false;
            }

            foreach (var group in
                MenuModels.ApplicationModeGroups.Values.Where(
                    group => group.ApplicationModeTypes != null && group.ShowOnMenu))
            {
                // A matching group-level authorization grants the whole group; None never does, so
                // those groups fall through to the per-mode check.
                if (group.ApplicationGroupAuthorization != ApplicationGroupAuthorization.None &&
                    LocalSettings.ApplicationGroupAuthorizations.Contains(group.ApplicationGroupAuthorization))
                {
                    group.IsAuthorized = true;
                }
                else
                {
                    // Otherwise the group is authorized when at least one of its modes lists an
                    // authorization the user holds; a mode with null Authorizations counts as no
                    // match through the ?. and == true comparison.
                    foreach (var applicationModeType in group.ApplicationModeTypes)
                    {
                        if (MenuModels.ApplicationModes[applicationModeType].Authorizations?.Any(
                            authorization => LocalSettings.Authorizations.Contains(authorization)) == true)
                        {
                            group.IsAuthorized = true;
                        }
                    }
                }
            }

            // The constructor continues with the layout without waiting for the returned task.
            MenuBuilder.BuildGroupPagesAndFlyOutMenu().ConfigureAwait(false);

            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
            };

            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}
            };

            RowSpacing = 25;

            var row = 0;
            var column = 0;
            // Groups with null ApplicationModeTypes are skipped by both loops above, so they
            // appear here only if their IsAuthorized flag was already true.
            foreach (var group in
                MenuModels.ApplicationModeGroups.Values.Where(group => group.ShowOnMenu && group.IsAuthorized))
            {
                var applicationModeGroupGrid = new ClickableGrid
                {
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)}
                    },
                    HorizontalOptions = LayoutOptions.Center,
                    AnimationType = AnimationType.None
                };

                // The icon's background color and image are both looked up by the group's type, at
                // the 60-unit device icon size.
                var (boxView, image) = MenuBuilder.BuildImageBoxView(
                    AppStyles.DeviceIconSize60,
                    MenuUserInterface.ApplicationModeGroupTypeColors[group.ApplicationModeGroupType],
                    MenuModels.ApplicationModeGroups[group.ApplicationModeGroupType].ImageFile);
                // Making the box and image input-transparent lets taps fall through to the
                // ClickableGrid that owns the command.
                boxView.InputTransparent = true;
                image.InputTransparent = true;
                applicationModeGroupGrid.BoxView = boxView;

                applicationModeGroupGrid.AddChild(boxView, 0, 0);
                applicationModeGroupGrid.AddChild(image, 0, 0);

                // The title goes in the tile's second row, under the icon.
                applicationModeGroupGrid.AddChild(new Label
                {
                    Text = group.Title,
                    Style = AppStyles.Size16TextStyle,
                    HorizontalOptions = LayoutOptions.Center
                }, 1, 0);

                this.AddChild(applicationModeGroupGrid, row, column);

                // The command is resolved by name on the binding context this view inherits.
                applicationModeGroupGrid.SetBinding(ClickableGrid.ExtendedCommandProperty,
                    new Binding(nameof(ViewModels.MenuPageViewModel.ChangeGroupCommand)));

                applicationModeGroupGrid.CommandParameter = (int) group.ApplicationModeGroupType;

                // The column never changes, so tiles stack vertically in column 0, in the
                // enumeration order of MenuModels.ApplicationModeGroups.Values.
                row++;
            }
        }

        protected ILocalSettings LocalSettings => mLocalSettings.Value;

        private bool HasAuthorization(Models.Authorizations authorization)
        {
            return LocalSettings.Authorizations.Contains(authorization);
        }
    }
}
