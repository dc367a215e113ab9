/*
 * Builds the Xamarin.Forms menu views: one page grid for each application-mode group, and a shared
 * flyout grid that lists each shown group's modes with their sub-modes nested under them.
 * BuildGroupPagesAndFlyOutMenu walks MenuModels.ApplicationModeGroups. For each authorized group
 * it builds a page grid through BuildApplicationModesMenu, and for groups shown on the menu it
 * appends a section to MenuUserInterface.FlyOutGrid, which is created on the first such call. Both
 * paths filter a group's modes through _ResolveModeTypesForGroupType and draw icons with
 * BuildImageBoxView. The views carry only binding paths and command parameters, so their commands
 * and settings values come from whatever BindingContext the hosting page supplies.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.Interfaces.DeviceInformation;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.Converters;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Views
{
    /// <summary>
    /// Holds no state of its own beyond three lazily resolved dependencies. Everything it builds is
    /// returned or stored in static collections on MenuUserInterface and on its flyout grid.
    /// </summary>
    public static class MenuBuilder
    {
        /// <summary>
        /// Resolved through the lazy dependency declared at the bottom. _BuildSettings reads
        /// AppStoreVersion and AppVersion from it.
        /// </summary>
        public static IDeviceInfo DeviceInfo                                    => mDeviceInfo.Value;
        /// <summary>
        /// Supplies the user name shown in settings and the Authorizations list that
        /// _ResolveModeTypesForGroupType matches each mode against.
        /// </summary>
        public static ILocalSettings LocalSettings                              => mLocalSettings.Value;

        /// <summary>
        /// Builds one group page: a header with the group icon and name, a separator in the group
        /// color, and a scrolling inner grid. The inner grid holds the group's modes, or the
        /// settings form for the Settings group. Each mode row is a ClickableGrid bound to
        /// ChangeModeCommand with a star bound to FavoriteCommand, and every command path resolves
        /// against the BindingContext the page later gives this grid.
        /// </summary>
        public static Grid BuildApplicationModesMenu(ApplicationModeGroupType applicationModeGroupType)
        {
            // Row 0 holds the header, row 1 the separator, and the star-sized row 2 takes the
            // remaining height for the scroll view. Column 0 sizes to the icon and column 1 takes
            // the rest. The AddChild calls below read as row, column, then optional row span and
            // column span.
            var groupGrid = new Grid()
            {
                BackgroundColor = AppColors.White,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) }
                },
                RowSpacing = 0
            };

            // The box and the image are put into the same cell, so the colored rounded square sits
            // behind the SVG icon. Adding the box first keeps it underneath the image.
            var imageTupple = BuildImageBoxView(AppStyles.DeviceIconSize35, MenuUserInterface.ApplicationModeGroupTypeColors[applicationModeGroupType], MenuModels.ApplicationModeGroups[applicationModeGroupType].ImageFile);
            groupGrid.AddChild(imageTupple.Item1, 0, 0);
            groupGrid.AddChild(imageTupple.Item2, 0, 0);

            groupGrid.AddChild(new Label
            {
                LineBreakMode = LineBreakMode.NoWrap,
                Style = AppStyles.Size32TextStyle,
                Text = applicationModeGroupType.ToDescription(),
                VerticalOptions = LayoutOptions.Center
            }, 0, 1);

            // Spans both columns of row 1, so the separator line runs beneath both the icon and
            // the title.
            groupGrid.AddChild(new BoxView
            {
                HeightRequest = 1,
                Color = MenuUserInterface.ApplicationModeGroupTypeColors[applicationModeGroupType],
                Margin = new Thickness(0, 10, 0, 10)
            }, 1, 0, 1, 2);

            // Rows are added one per mode in the loop below. Column 0 stretches to hold each mode
            // row and column 1 stays auto-sized.
            var innerGrid = new Grid { RowDefinitions = new RowDefinitionCollection() };
            innerGrid.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Auto) }
            };
            // Spacing between mode rows. _BuildSettings lowers this to 5 and replaces the columns
            // when the group is Settings.
            innerGrid.RowSpacing = 20;

            // The Settings group has no mode list. Its page is the settings page, and its
            // header icon opens settings through TapSettingsCommand.
            if (applicationModeGroupType == ApplicationModeGroupType.Settings)
            {
                // A single recognizer is attached to both the box and the icon drawn over it, so a
                // tap on either the colored margin or the icon runs the same command.
                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, "TapSettingsCommand");
                imageTupple.Item1.GestureRecognizers.Add(tapGesture);
                imageTupple.Item2.GestureRecognizers.Add(tapGesture);

                // Fills the inner grid in place; the grid is then wrapped in the scroll view like
                // any other group.
                _BuildSettings(innerGrid);
            }
            else
            {
                // Already filtered to modes that exist in MenuModels.ApplicationModes and that the
                // user is authorized for. For Favorites this list may be empty.
                var applicationModeTypes = _ResolveModeTypesForGroupType(applicationModeGroupType);

                // Starts at -1 and is incremented at the top of each pass, so the first mode lands
                // in row 0 and the counter always equals the last row used. The empty-favorites
                // block below relies on that value.
                var rowCounter = -1;
                foreach (var applicationModeType in applicationModeTypes)
                {
                    rowCounter++;
                    innerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                    // Three columns: auto for the icon, star for the mode name, and auto for the
                    // favorite star.
                    var modeModule = new ClickableGrid
                    {
                        RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) } },
                        ColumnDefinitions = new ColumnDefinitionCollection
                        {
                            new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Auto) },
                            new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) },
                            new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Auto) }
                        },
                        AnimationType = AnimationType.ScaleUpDownwards
                    };

                    // On the Favorites page the modes come from different groups, so each icon
                    // takes the color resolved for its own mode. Elsewhere every icon uses the
                    // group's color.
                    var color = applicationModeGroupType == ApplicationModeGroupType.Favorites ?
                                MenuUserInterface.ResolveApplicationModeColor(applicationModeType) :
                                MenuUserInterface.ApplicationModeGroupTypeColors[applicationModeGroupType];

                    var modeTupple = BuildImageBoxView(AppStyles.DeviceIconSize30, color, MenuModels.ApplicationModes[applicationModeType].ImageFile);
                    // Making the icon input-transparent lets taps fall through to the
                    // ClickableGrid, so the whole row reacts as one target.
                    modeTupple.Item1.InputTransparent = true;
                    modeTupple.Item2.InputTransparent = true;

                    // Only the page rows assign the box to ClickableGrid.BoxView; the flyout rows
                    // built later leave it unset.
                    modeModule.BoxView = modeTupple.Item1;
                    modeModule.AddChild(modeTupple.Item1, 0, 0);
                    modeModule.AddChild(modeTupple.Item2, 0, 0);

                    modeModule.AddChild(new Label
                    {
                        LineBreakMode = LineBreakMode.NoWrap,
                        Style = AppStyles.Size22TextStyle,
                        Text = applicationModeType.ToDescription(),
                        VerticalOptions = LayoutOptions.Center
                    }, 0, 1);

                    // View models are cached per mode type in
                    // MenuUserInterface.ApplicationModeViewModels. A mode that appears both in its
                    // own group and on the Favorites page therefore shares one instance, and both
                    // star icons bind to it. The cache outlives this call, so later rebuilds reuse
                    // the same instances.
                    ApplicationModeViewModel vm;
                    if (!MenuUserInterface.ApplicationModeViewModels.TryGetValue(applicationModeType, out vm))
                    {
                        vm = new ApplicationModeViewModel(MenuModels.ApplicationModes[applicationModeType]);
                        MenuUserInterface.ApplicationModeViewModels[applicationModeType] = vm;
                    }

                    // The container's FavoriteCommand is looked up on the inherited page
                    // BindingContext, not on vm. vm only travels as the command parameter,
                    // identifying which mode's favorite state is toggled.
                    var favoriteContainer = new ClickableContentView
                    {
                        Padding = new Thickness(10, 0, 0, 0),
                        CommandParameter = vm
                    };
                    favoriteContainer.SetBinding(ClickableContentView.ExtendedCommandProperty, new Binding("FavoriteCommand"));

                    var favoriteImage = new SvgImageAdvanced
                    {
                        HeightRequest = AppStyles.DeviceIconSize25,
                        WidthRequest = AppStyles.DeviceIconSize25,
                        HorizontalOptions = LayoutOptions.End,
                        VerticalOptions = LayoutOptions.Center,
                        InputTransparent = true
                    };
                    favoriteImage.SetBinding(SvgImageAdvanced.SvgFileNameProperty, "FavoriteSvgImage");
                    // Setting BindingContext to vm makes FavoriteSvgImage read from the mode's own
                    // view model. The container's command binding, by contrast, stays on the page
                    // context.
                    favoriteImage.BindingContext = vm;

                    favoriteContainer.Content = favoriteImage;

                    modeModule.AddChild(favoriteContainer, 0, 2);

                    // A tap sends a ChangeModeModel holding the mode and its first listed
                    // sub-mode, or ApplicationSubModeType.None when the mode has no sub-modes. For
                    // a mode with sub-modes [S1, S2], a tap here selects S1.
                    modeModule.SetBinding(ClickableGrid.ExtendedCommandProperty, new Binding("ChangeModeCommand"));
                    modeModule.CommandParameter = new ChangeModeModel
                    {
                        ApplicationModeType = applicationModeType,
                        ApplicationSubModeType = MenuModels.ApplicationModes[applicationModeType].ApplicationSubModeTypes.HasData() 
                                                 ? MenuModels.ApplicationModes[applicationModeType].ApplicationSubModeTypes[0] 
                                                 : ApplicationSubModeType.None
                    };

                    // Each mode row goes into column 0 of the row just added; this loop places
                    // nothing in column 1 of the inner grid.
                    innerGrid.AddChild(modeModule, rowCounter, 0);
                }

                // Only the Favorites page shows a hint when its filtered list is empty; any other
                // group with no authorized modes ends up with an empty scroll view. rowCounter
                // moves from -1 to 0, so the hint takes the first row.
                if (applicationModeTypes.Count == 0 && applicationModeGroupType == ApplicationModeGroupType.Favorites)
                {
                    rowCounter++;
                    innerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    innerGrid.AddChild(new Label
                    {
                        Text = "No favorites currently exist. To favorite an application function, tap the star icon to the right of the function.",
                        Style = AppStyles.Size16TextStyle,
                        TextColor = AppColors.Gray
                    }, rowCounter, 0);
                }
            }
            
            // The scroll view fills the star-sized row 2 across both columns, so a long mode list
            // scrolls while the header and separator stay fixed.
            groupGrid.AddChild(new ScrollView
            {
                Content = innerGrid
            }, 2, 0, 1, 2);

            return groupGrid;
        }

        /// <summary>
        /// Pass-through to BuildApplicationModesMenu. Each call returns a new grid and does not
        /// touch MenuUserInterface.ApplicationModeGroupTypeGrids.
        /// </summary>
        public static Grid BuildDynamicGroupPage(ApplicationModeGroupType applicationModeGroupType)
        {
            return BuildApplicationModesMenu(applicationModeGroupType);
        }

        /// <summary>
        /// Visits groups in the enumeration order of MenuModels.ApplicationModeGroups, so flyout
        /// sections are appended in that order. Unauthorized groups are skipped entirely. A group
        /// gets a page grid when it is shown on the menu or has a submenu, but only ShowOnMenu
        /// groups get a flyout section. The method contains no await, so all the work finishes
        /// before the task is returned.
        /// </summary>
        public async static Task BuildGroupPagesAndFlyOutMenu()
        {
            foreach (var applicationModeGroup in MenuModels.ApplicationModeGroups)
            {
                if (applicationModeGroup.Value.IsAuthorized)
                {
                    if (applicationModeGroup.Value.ShowOnMenu || applicationModeGroup.Value.HasSubMenu)
                    {
                        // Stored under the group type so the page can be looked up later. The page
                        // grid and the flyout section are built separately and share no views.
                        MenuUserInterface.ApplicationModeGroupTypeGrids.Add(applicationModeGroup.Key, BuildApplicationModesMenu(applicationModeGroup.Key));

                        if (applicationModeGroup.Value.ShowOnMenu)
                            _AppendGroupToFlyOutMenuGrid(applicationModeGroup.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a colored rounded square and an SVG icon meant to be stacked in one grid cell.
        /// The size is truncated to an int, and the box asks for ten more than the icon, leaving a
        /// border of color around it. For example, an imageSize of 30.6 becomes 30, so the box
        /// requests GetDeviceIconSize(40) and the icon GetDeviceIconSize(30). Both are centered, so
        /// the icon sits in the middle of the square.
        /// </summary>
        public static Tuple<BoxView, Image> BuildImageBoxView(double imageSize, Color boxViewColor, string imageFile)
        {
            var imageSizeAsInt = (int)imageSize;

            var modeBoxView = new BoxView
            {
                BackgroundColor = boxViewColor,
                CornerRadius = new CornerRadius(5),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = AppStyles.GetDeviceIconSize(imageSizeAsInt + 10),
                WidthRequest = AppStyles.GetDeviceIconSize(imageSizeAsInt + 10)
            };

            var modeImage = new SvgImageAdvanced
            {
                SvgFileName = imageFile,
                ImageHeightWidth = AppStyles.GetDeviceIconSize(imageSizeAsInt),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            return new Tuple<BoxView, Image>(modeBoxView, modeImage);
        }

        #region Private Properties
        /// <summary>
        /// Used by _BuildSettings to decide whether the cylinder geocoding and physical inventory
        /// switches appear.
        /// </summary>
        static IConfigurationManager ConfigurationManager                       => mConfigurationManager.Value;
        #endregion

        #region Private Methods
        /// <summary>
        /// Appends one group section to the shared flyout grid: a separator, the group name
        /// upper-cased in the group color, then one row per authorized mode with its sub-modes
        /// nested inside. The grid is created on the first call, which also adds its header rows.
        /// Along the way it records, in dictionaries on the flyout grid, each mode's row and view,
        /// its sub-mode views and, for single-mode groups, the group label.
        /// </summary>
        private static void _AppendGroupToFlyOutMenuGrid(ApplicationModeGroupType applicationModeGroupType)
        {
            if (MenuUserInterface.FlyOutGrid == null)
            {
                // CurrentMode starts as an empty ContentView; nothing in this method places it or
                // fills it.
                MenuUserInterface.FlyOutGrid = new FlyoutGrid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    },
                    RowDefinitions = new RowDefinitionCollection(),
                    RowSpacing = 0,
                    CurrentMode = new ContentView()
                };

                // AppMode is resolved on the flyout grid's BindingContext and pushed into
                // FlyoutGrid.ApplicationModeProperty.
                MenuUserInterface.FlyOutGrid.SetBinding(FlyoutGrid.ApplicationModeProperty, "AppMode");

                // Three header rows: row 0 holds a separator, row 1 the CURRENT FUNCTION caption,
                // and row 2 receives no child in this method.
                MenuUserInterface.FlyOutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                MenuUserInterface.FlyOutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                MenuUserInterface.FlyOutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                MenuUserInterface.FlyOutGrid.AddChild(new BoxView
                {
                    HeightRequest = 1,
                    Color = AppColors.GrayVeryLight,
                    Margin = new Thickness(0,8,0,0)
                },0,0);

                MenuUserInterface.FlyOutGrid.AddChild(new Label
                {
                    LineBreakMode = LineBreakMode.NoWrap,
                    TextColor = AppColors.Gray,
                    Style = AppStyles.Size18TextStyle,
                    Text = "CURRENT FUNCTION",
                    Margin = new Thickness(5, 8, 0, 0)
                },1,0);
            }
            
            // Each section starts after every row already in the grid. For the first group, the
            // three header rows make rowCounter 3: separator in row 3, group label in row 4, first
            // mode in row 5. The next group then starts from the updated row count.
            var rowCounter = MenuUserInterface.FlyOutGrid.RowDefinitions.Count;
            // Reserves the two rows for the separator and the group label. Each mode adds its own
            // row inside the loop.
            MenuUserInterface.FlyOutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            MenuUserInterface.FlyOutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
            
            MenuUserInterface.FlyOutGrid.AddChild(new BoxView
            {
                HeightRequest = 1,
                Color = AppColors.GrayVeryLight,
                Margin = new Thickness(0, 8, 0, 0)
            }, rowCounter, 0);

            rowCounter++;
            // Kept in a variable because, for a group with exactly one visible mode, it is
            // registered below in ModeGroupTypeViewsWithSingleModeType.
            var modeGroupLabel = new Label
            {
                LineBreakMode = LineBreakMode.NoWrap,
                TextColor = MenuUserInterface.ApplicationModeGroupTypeColors[applicationModeGroupType],
                Style = AppStyles.Size18TextStyle,
                Text = applicationModeGroupType.ToDescription().ToUpper(),
                Margin = new Thickness(5, 8, 0, 0)
            };

            MenuUserInterface.FlyOutGrid.AddChild(modeGroupLabel, rowCounter, 0);
            rowCounter++;

            // Uses the same filter as the page grid, so the flyout and the page list the same
            // modes for a group.
            var applicationModeTypes = _ResolveModeTypesForGroupType(applicationModeGroupType);
            
            foreach (var applicationModeType in applicationModeTypes)
            {
                // Starts with one row for the icon and name. Each sub-mode adds a further row to
                // this grid below.
                var modeModule = new ClickableGrid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Auto) },
                        new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) }
                    },
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                    },
                    Padding = new Thickness(5, 8, 5, 8),
                    RowSpacing = 0,
                    AnimationType = AnimationType.ScaleUpLeftwards
                };

                // One flyout row per mode; rowCounter already points at it.
                MenuUserInterface.FlyOutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                var color = applicationModeGroupType == ApplicationModeGroupType.Favorites ?
                            MenuUserInterface.ResolveApplicationModeColor(applicationModeType) :
                            MenuUserInterface.ApplicationModeGroupTypeColors[applicationModeGroupType];

                // Uses a smaller icon than the page rows, colored by the same Favorites rule.
                var modeTupple = BuildImageBoxView(AppStyles.DeviceIconSize20, color, MenuModels.ApplicationModes[applicationModeType].ImageFile);
                modeTupple.Item1.InputTransparent = true;
                modeTupple.Item2.InputTransparent = true;

                modeModule.AddChild(modeTupple.Item1, 0, 0);
                modeModule.AddChild(modeTupple.Item2, 0, 0);

                modeModule.AddChild(new Label
                {
                    LineBreakMode = LineBreakMode.NoWrap,
                    Style = AppStyles.Size18TextStyle,
                    Text = applicationModeType.ToDescription(),
                    VerticalOptions = LayoutOptions.Center
                }, 0, 1);

                // A null source keeps ordinary BindingContext resolution, so ChangeModeCommand
                // comes from the flyout's context. The parameter again selects the first sub-mode,
                // or None.
                modeModule.SetBinding(ClickableGrid.ExtendedCommandProperty, new Binding("ChangeModeCommand", source: null));
                modeModule.CommandParameter = new ChangeModeModel
                {
                    ApplicationModeType = applicationModeType,
                    ApplicationSubModeType = MenuModels.ApplicationModes[applicationModeType].ApplicationSubModeTypes.HasData()
                                             ? MenuModels.ApplicationModes[applicationModeType].ApplicationSubModeTypes[0]
                                             : ApplicationSubModeType.None
                };

                // Collects this mode's sub-mode rows so they can be stored under the mode type in
                // SubModeViews.
                var subModeGrids = new List<View>();

                if (MenuModels.ApplicationModes[applicationModeType].ApplicationSubModeTypes.HasData())
                {
                    foreach (var applicationSubMode in MenuModels.ApplicationModes[applicationModeType].ApplicationSubModeTypes)
                    {
                        // After this Add, the new row index is Count - 1. The first sub-mode
                        // therefore goes into row 1 beneath the icon and name, the second into row
                        // 2, and so on.
                        modeModule.RowDefinitions.Add(FormsExtension.AutoRow());

                        // Sub-mode rows start hidden, and this method never makes them visible.
                        var subModeModule = new ClickableGrid
                        {
                            ColumnDefinitions = new ColumnDefinitionCollection
                            {
                                new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Auto) },
                                new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) }
                            },
                            RowDefinitions = new RowDefinitionCollection
                            {
                                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
                            },
                            Margin = new Thickness(0, 10, 0, 0),
                            IsVisible = false,
                            RowSpacing = 0
                        };

                        // Sub-mode icons take the parent mode's color. The box's opacity is bound
                        // through BooleanToModeBoxViewOpacityConverter, with the sub-mode value
                        // itself as the binding source.
                        var subModeTupple = BuildImageBoxView(AppStyles.DeviceIconSize18, color, MenuModels.ApplicationSubModes[applicationSubMode].ImageFile);
                        subModeTupple.Item1.SetBinding(Image.OpacityProperty, new Binding("ApplicationSubMode", 
                                                                                            source: applicationSubMode,
                                                                                            converter: new BooleanToModeBoxViewOpacityConverter()));
                        subModeModule.AddChild(subModeTupple.Item1, 0, 0);
                        subModeModule.AddChild(subModeTupple.Item2, 0, 0);

                        subModeModule.AddChild(new Label
                        {
                            Text = applicationSubMode.ToDescription(),
                            VerticalOptions = LayoutOptions.Center,
                            Style = AppStyles.Size16TextStyle,
                            LineBreakMode = LineBreakMode.NoWrap
                        }, 0, 1);

                        // A tap on a sub-mode row sends that exact sub-mode, unlike the parent
                        // row, which always sends the first one.
                        subModeModule.SetBinding(ClickableGrid.ExtendedCommandProperty, new Binding("ChangeModeCommand", source: null));
                        subModeModule.CommandParameter = new ChangeModeModel
                        {
                            ApplicationModeType = applicationModeType,
                            ApplicationSubModeType = applicationSubMode
                        };

                        // Column 1 lines the sub-mode rows up under the mode name rather than
                        // under the icon.
                        modeModule.AddChild(subModeModule, modeModule.RowDefinitions.Count - 1, 1);

                        subModeGrids.Add(subModeModule);
                    }
                }

                // ModeTypeViews keeps the flyout row index together with the view for each mode
                // type.
                MenuUserInterface.FlyOutGrid.AddChild(modeModule, rowCounter, 0);
                MenuUserInterface.FlyOutGrid.ModeTypeViews.Add(applicationModeType, new Tuple<int, View>(rowCounter, modeModule));
                // Every mode gets an entry here, including an empty list when it has no sub-modes.
                MenuUserInterface.FlyOutGrid.SubModeViews.Add(applicationModeType, subModeGrids);

                // Counts the filtered list, so a group whose other modes were filtered out by
                // authorization still registers its label here.
                if (applicationModeTypes.Count == 1)
                    MenuUserInterface.FlyOutGrid.ModeGroupTypeViewsWithSingleModeType.Add(applicationModeType, modeGroupLabel);

                // Moves to the row the next mode will add.
                rowCounter++;
            }
        }

        /// <summary>
        /// Fills the Settings group's inner grid in a four-column layout. Rows 0 to 4 hold the
        /// profile caption, user name, version, build and registration in columns 0 and 1, while
        /// the log-out button spans those five rows in columns 2 and 3. Below come the preference
        /// switches, the management links and a development section. Each switch and link carries
        /// only a binding path, so its value or command comes from the settings page's
        /// BindingContext.
        /// </summary>
        private static void _BuildSettings(Grid innerGrid)
        {
            innerGrid.RowSpacing = 5;
            // Four columns replace the two set by the caller. Switch rows put their label across
            // columns 0 to 2 and the switch in column 3.
            innerGrid.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Auto) },
                new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) }
            };

            // Each row is added just before its child, so RowDefinitions.Count - 1 always points
            // at the new row.
            innerGrid.RowDefinitions.Add(FormsExtension.AutoRow());
            innerGrid.AddChild(new Label
            {
                LineBreakMode = LineBreakMode.NoWrap,
                Text = "PROFILE",
                TextColor = AppColors.BlueTims
            }, innerGrid.RowDefinitions.Count - 1, 0, 1, 2);

            innerGrid.RowDefinitions.Add(FormsExtension.AutoRow());
            innerGrid.AddChild(new Label
            {
                LineBreakMode = LineBreakMode.NoWrap,
                Text = MenuBuilder.LocalSettings.UserName
            }, innerGrid.RowDefinitions.Count - 1, 0, 1, 2);

            innerGrid.RowDefinitions.Add(FormsExtension.AutoRow());
            // This row shows AppStoreVersion; the next row shows the build from AppVersion.
            innerGrid.AddChild(new Label
            {
                LineBreakMode = LineBreakMode.NoWrap,
                Text = "Version: " + MenuBuilder.DeviceInfo.AppStoreVersion
            }, innerGrid.RowDefinitions.Count - 1, 0, 1, 2);


            innerGrid.RowDefinitions.Add(FormsExtension.AutoRow());
            innerGrid.AddChild(new Label
            {
                LineBreakMode = LineBreakMode.NoWrap,
                Text = "Build: " + MenuBuilder.DeviceInfo.AppVersion,
            }, innerGrid.RowDefinitions.Count - 1, 0, 1, 2);

            innerGrid.RowDefinitions.Add(FormsExtension.AutoRow());
            var regLabel = new Label
            {
                LineBreakMode = LineBreakMode.NoWrap,
                FormattedText = new FormattedString()
            };
            regLabel.FormattedText.Spans.Add(new Span
            {
                Text = "Registration: "
            });
            // Only the code part is bound, to RegistrationCode on the inherited context; the
            // caption span stays fixed.
            var regCodeSpan = new Span();
            regCodeSpan.SetBinding(Span.TextProperty, "RegistrationCode");
            regLabel.FormattedText.Spans.Add(regCodeSpan);
            innerGrid.AddChild(regLabel, innerGrid.RowDefinitions.Count - 1, 0, 1, 2);
                                        
            // The five-unit absolute columns at both ends pad the icon and the text inside the
            // orange box that spans all four columns.
            var logOffClickGrid = new ClickableGrid
            {
                RowDefinitions = new RowDefinitionCollection { new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) } },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
                    new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) }
                },
                ColumnSpacing = 5,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.End,
                AnimationType = AnimationType.ScaleUpDownwards
            };

            // LogoffCommand is resolved on the settings page's BindingContext.
            logOffClickGrid.SetBinding(ClickableGrid.CommandProperty, "LogoffCommand");
            var logOffTupple = BuildImageBoxView(AppStyles.DeviceIconSize25, AppColors.OrangeTims, "LogOutWhite.svg");
            logOffTupple.Item1.InputTransparent = true;
            logOffTupple.Item2.InputTransparent = true;

            logOffClickGrid.BoxView = logOffTupple.Item1;
            // WidthRequest -1 drops the fixed width BuildImageBoxView set, and Fill lets the box
            // stretch across all four columns behind the icon and the text. The icon square
            // thereby becomes the button background.
            logOffTupple.Item1.WidthRequest = -1;
            logOffTupple.Item1.HorizontalOptions = LayoutOptions.Fill;
            logOffClickGrid.AddChild(logOffTupple.Item1, 0, 0, 1, 4);
            logOffClickGrid.AddChild(logOffTupple.Item2, 0, 1, 1, 1);
            logOffClickGrid.AddChild(new Label { Text = "Log Out", VerticalOptions = LayoutOptions.Center, LineBreakMode = LineBreakMode.NoWrap, TextColor = AppColors.White, InputTransparent = true }, 
                                        0, 2, 1, 1);

            // Added only after the five profile rows exist. It spans rows 0 to 4 in columns 2 and
            // 3, so it sits to the right of the profile text.
            innerGrid.AddChild(logOffClickGrid, 0, 2, 5, 2);

            innerGrid.RowDefinitions.Add(FormsExtension.AutoRow());
            innerGrid.AddChild(_CreateSettingsHeader("PREFERENCES"), innerGrid.RowDefinitions.Count - 1, 0, 1, 4);

            innerGrid.RowDefinitions.Add(FormsExtension.AutoRow());
            // As with every switch row, the switch goes in column 3 and its prompt spans columns 0
            // to 2.
            var externalScanner = _CreateSettingsSwitch("Use external scanner", 
                                                        "Configure the application to use an external scanner instead of the camera", 
                                                        "UseBluetoothScanner");
            innerGrid.AddChild(externalScanner.Item1, innerGrid.RowDefinitions.Count - 1, 3);
            innerGrid.AddChild(externalScanner.Item2, innerGrid.RowDefinitions.Count - 1, 0, 1, 3);

            innerGrid.RowDefinitions.Add(FormsExtension.AutoRow());
            var favoritesAsDefault = _CreateSettingsSwitch("Favorites as default screen", 
                                                           "Make the Favorites screen the default on the TIMS Main Menu", 
                                                           "UseFavoritesAsDefault");
            innerGrid.AddChild(favoritesAsDefault.Item1, innerGrid.RowDefinitions.Count - 1, 3);
            innerGrid.AddChild(favoritesAsDefault.Item2, innerGrid.RowDefinitions.Count - 1, 0, 1, 3);

            // Only users authorized for cylinder operations get the geocoding switch. When it is
            // absent, later rows simply move up, which the Count - 1 indexing absorbs.
            if (ConfigurationManager.IsAuthorizedForCylinderOperations())
            {
                innerGrid.RowDefinitions.Add(FormsExtension.AutoRow());
                var geolocation = _CreateSettingsSwitch("Use cylinder geocoding", 
                                                        "Capture the latitude and longitude values for every cylinder that is processed", 
                                                        "UseGeolocation");
                innerGrid.AddChild(geolocation.Item1, innerGrid.RowDefinitions.Count - 1, 3);
                innerGrid.AddChild(geolocation.Item2, innerGrid.RowDefinitions.Count - 1, 0, 1, 3);
            }

            // Likewise, the physical inventory switch appears only for users authorized for
            // physical inventory.
            if (ConfigurationManager.IsAuthorizedForPhysicalInventory())
            {
                innerGrid.RowDefinitions.Add(FormsExtension.AutoRow());
                var scanForDefaultPhysicalInventoryEntry = _CreateSettingsSwitch("Scan physical inventory data", 
                                                                                 "Default to the scan page for entering items and bins", 
                                                                                 "UseScanningForDefaultPhysicalInventoryEntry");
                innerGrid.AddChild(scanForDefaultPhysicalInventoryEntry.Item1, innerGrid.RowDefinitions.Count - 1, 3);
                innerGrid.AddChild(scanForDefaultPhysicalInventoryEntry.Item2, innerGrid.RowDefinitions.Count - 1, 0, 1, 3);
            }
            
            innerGrid.RowDefinitions.Add(FormsExtension.AutoRow());
            innerGrid.AddChild(_CreateSettingsHeader("MANAGEMENT"), innerGrid.RowDefinitions.Count - 1, 0, 1, 4);

            innerGrid.RowDefinitions.Add(FormsExtension.AutoRow());
            // The management links span all four columns, and each binds its own command path.
            var dataSetLabel = _CreateRightArrowStack("Data sets", "ConfigurationCommand", "Manage data sets downloaded to the application");
            innerGrid.AddChild(dataSetLabel, innerGrid.RowDefinitions.Count - 1, 0, 1, 4);

            innerGrid.RowDefinitions.Add(FormsExtension.AutoRow());
            innerGrid.AddChild(_CreateRightArrowStack("Permissions", "PermissionsCommand", "Manage application permissions"), 
                                innerGrid.RowDefinitions.Count - 1, 0, 1, 4);

            // A separate grid, so that one binding can show or hide the whole development section.
            var developmentGrid = new Grid { RowSpacing = 5, ColumnDefinitions = new ColumnDefinitionCollection
                                                {
                                                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Auto) },
                                                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Auto) },
                                                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) },
                                                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Auto) }
                                                } };
            // Serves both as the On switch's binding and as the section's visibility binding, so
            // the two follow one property.
            var bindableProperty = "IsDeveloperMode";

            developmentGrid.RowDefinitions.Add(FormsExtension.AutoRow());
            developmentGrid.AddChild(_CreateSettingsHeader("DEVELOPMENT"), 
                                      developmentGrid.RowDefinitions.Count - 1, 0, 1, 4);

            developmentGrid.RowDefinitions.Add(FormsExtension.AutoRow());
            // The description warns that turning this off purges the JSON logs; that purge happens
            // outside this view.
            var onOff = _CreateSettingsSwitch("On", "Turning off development mode will purge all json logs", bindableProperty);
            developmentGrid.AddChild(onOff.Item1, developmentGrid.RowDefinitions.Count - 1, 3);
            developmentGrid.AddChild(onOff.Item2, developmentGrid.RowDefinitions.Count - 1, 0, 1, 3);

            developmentGrid.RowDefinitions.Add(FormsExtension.AutoRow());
            developmentGrid.AddChild(_CreateRightArrowStack("JSON Logging", "LoggingCommand", "Investigate client/server JSON communication"),
                                      developmentGrid.RowDefinitions.Count - 1, 0, 1, 4);

            developmentGrid.RowDefinitions.Add(FormsExtension.AutoRow());
            developmentGrid.AddChild(_CreateRightArrowStack("Insights", "InsightsCommand", "Insights into the saved data elements and statistics"),
                                      developmentGrid.RowDefinitions.Count - 1, 0, 1, 4);

            // Because the On switch lives inside developmentGrid, the whole section, including
            // that switch, is hidden whenever IsDeveloperMode is false.
            developmentGrid.SetBinding(VisualElement.IsVisibleProperty, bindableProperty);

            // A star row takes any remaining height, placing the development section last.
            innerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            innerGrid.AddChild(developmentGrid, innerGrid.RowDefinitions.Count - 1, 0, 1, 4);
        }
        /// <summary>
        /// Builds a tappable row with a prompt, an optional gray description on a second line, and
        /// a right arrow at the end. The arrow is input-transparent so taps reach the grid, which
        /// binds its command by the given path on the inherited BindingContext.
        /// </summary>
        private static View _CreateRightArrowStack(string prompt, string commandBinding, string description)
        {
            var labelClickGrid = new ClickableGrid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                                                    {
                                                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
                                                    },
                ColumnSpacing = 10,
                Padding = new Thickness(0, 3, 0, 3),
                AnimationType = AnimationType.ScaleUpLeftwards
            };

            var promptLabel = new Label
            {
                FormattedText = new FormattedString(),
                VerticalOptions = LayoutOptions.Center
            };

            promptLabel.FormattedText.Spans.Add(new Span
            {
                Text = prompt,
                FontSize = AppStyles.Size17TextSize
            });

            // A null or empty description leaves a single-line prompt. Otherwise a newline span
            // separates the prompt from the smaller gray description.
            if (!string.IsNullOrEmpty(description))
            {
                promptLabel.FormattedText.Spans.Add(new Span { Text = Environment.NewLine });
                promptLabel.FormattedText.Spans.Add(new Span
                {
                    Text = description,
                    FontSize = AppStyles.DeviceTextSize14,
                    TextColor = AppColors.Gray
                });
            }

            labelClickGrid.AddChild(promptLabel, 0, 0);
            labelClickGrid.AddChild(new SvgImageAdvanced
            {
                HeightRequest = AppStyles.DeviceIconSize18,
                SvgFileName = "ArrowRightBlackThin.svg",
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = AppStyles.DeviceIconSize18,
                HorizontalOptions = LayoutOptions.End,
                InputTransparent = true
            }, 0, 1);

            labelClickGrid.SetBinding(ClickableGrid.CommandProperty, commandBinding);
            return labelClickGrid;
        }
        /// <summary>
        /// Section caption in the settings blue, with a top margin separating it from the rows
        /// above.
        /// </summary>
        private static Label _CreateSettingsHeader(string text)
        {
            return new Label
            {
                LineBreakMode = LineBreakMode.NoWrap,
                Text = text,
                TextColor = AppColors.BlueTims,
                Margin = new Thickness(0, 15, 0, 0)
            };
        }
        /// <summary>
        /// Returns the switch and its label separately so the caller can place the switch in column
        /// 3 and the label across columns 0 to 2. The switch holds no value of its own: IsToggled
        /// follows the property named by toggledProperty on the inherited BindingContext.
        /// </summary>
        private static Tuple<YesNoSwitch, Label> _CreateSettingsSwitch(string prompt, string description, string toggledProperty)
        {
            var yesno = new YesNoSwitch
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 3, 0, 0)
            };
            yesno.SetBinding(Switch.IsToggledProperty, toggledProperty);

            var promptLabel = new Label
            {
                FormattedText = new FormattedString(),
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 3, 0, 0)
            };

            promptLabel.FormattedText.Spans.Add(new Span
            {
                Text = prompt,
                FontSize = AppStyles.Size17TextSize
            });

            // Same rule as the arrow rows: the description line is added only when the text is
            // non-empty.
            if (!string.IsNullOrEmpty(description))
            {
                promptLabel.FormattedText.Spans.Add(new Span { Text = Environment.NewLine });
                promptLabel.FormattedText.Spans.Add(new Span
                {
                    Text = description,
                    FontSize = AppStyles.DeviceTextSize14,
                    TextColor = AppColors.Gray
                });
            }

            return new Tuple<YesNoSwitch, Label>(yesno, promptLabel);
        }

        /// <summary>
        /// Takes the group's mode list, or for Favorites the user's favorites (an empty list when
        /// none are configured). It keeps only modes that exist in MenuModels.ApplicationModes and
        /// share at least one authorization with LocalSettings.Authorizations; a mode whose
        /// Authorizations is null is dropped through the ?? false. Order is preserved and a new
        /// list is returned, so callers' Count checks see the filtered set. For example, favorites
        /// [A, B] where only A's authorizations overlap the user's give [A].
        /// </summary>
        private static List<ApplicationModeType> _ResolveModeTypesForGroupType(ApplicationModeGroupType applicationModeGroupType)
        {
            List<ApplicationModeType> applicationModeTypes;

            if (applicationModeGroupType == ApplicationModeGroupType.Favorites)
                applicationModeTypes = StaticConfiguration.UserConfiguration.ApplicationModeTypeFavorites ?? new List<ApplicationModeType>();
            else
               applicationModeTypes = MenuModels.ApplicationModeGroups[applicationModeGroupType].ApplicationModeTypes;

            return applicationModeTypes.Where(type => MenuModels.ApplicationModes.ContainsKey(type) && 
                                                     (MenuModels.ApplicationModes[type].Authorizations?.Any(authorization => LocalSettings.Authorizations.Contains(authorization)) ?? false)).ToList();
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// These dependencies are read only through the DeviceInfo, LocalSettings and
        /// ConfigurationManager properties above, via Value.
        /// </summary>
        private static readonly LazyDependency<IDeviceInfo> mDeviceInfo                         = new LazyDependency<IDeviceInfo>();
        private static readonly LazyDependency<ILocalSettings> mLocalSettings                   = new LazyDependency<ILocalSettings>();
        private static readonly LazyDependency<IConfigurationManager> mConfigurationManager     = new LazyDependency<IConfigurationManager>();
        #endregion
    }
}
