/*
 * Shows a row of tappable tiles, one per unit of measure, and puts a check icon on the tile whose
 * name matches the selected unit. Assigning UnitOfMeasures rebuilds every tile through Build.
 * Assigning SelectedUnitOfMeasure only toggles check icons on the existing tiles through
 * UpdateSelectedUnitOfMeasure. Build reapplies the current selection at its end, so the two
 * properties can be set in either order. UnitOfMeasureGrids is the state the two paths share:
 * Build fills it and the selection update walks it.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;

namespace IxreVio.Tims.Views
{
    public class UnitOfMeasureSelector : Grid
    {
        /// <summary>
        /// Build fills this in list order, one tile per unit. It is the only set of tiles the
        /// selection update visits, and it is empty after an empty list is built.
        /// </summary>
        internal UomGrid[] UnitOfMeasureGrids;

        public static readonly BindableProperty SelectedUnitOfMeasureProperty =
            BindableProperty.Create(
                propertyName: nameof(SelectedUnitOfMeasure),
                returnType: typeof(UnitOfMeasure),
                declaringType: typeof(UnitOfMeasureSelector),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay,
                validateValue: null,
                propertyChanged: _OnSelectedUnitOfMeasureChanged);

        public UnitOfMeasure SelectedUnitOfMeasure
        {
            get => (UnitOfMeasure)GetValue(SelectedUnitOfMeasureProperty);
            set => SetValue(SelectedUnitOfMeasureProperty, value);
        }

        public static readonly BindableProperty UnitOfMeasuresProperty =
            BindableProperty.Create(
                propertyName: nameof(UnitOfMeasures),
                returnType: typeof(IList<UnitOfMeasure>),
                declaringType: typeof(UnitOfMeasureSelector),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay,
                validateValue: null,
                propertyChanged: _OnUnitOfMeasuresChanged);

        public IList<UnitOfMeasure> UnitOfMeasures
        {
            get => (IList<UnitOfMeasure>)GetValue(UnitOfMeasuresProperty);
            set => SetValue(UnitOfMeasuresProperty, value);
        }

        /// <summary>
        /// One auto-height row and three equal star columns; Build puts the i-th tile in column i
        /// of that row, so three units share the width evenly.
        /// </summary>
        public UnitOfMeasureSelector()
        {
            RowDefinitions = new RowDefinitionCollection
            {
                FormsExtension.AutoRow()
            };

            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            };
        }

        /// <summary>
        /// Nothing happens when the new value is null or the list has no data, so setting the
        /// selection to null leaves the previous check shown. If the list arrives later, Build
        /// applies the stored selection.
        /// </summary>
        private static void _OnSelectedUnitOfMeasureChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var selector = bindable as UnitOfMeasureSelector;

            var newUom = newValue as UnitOfMeasure;
            if (newUom != null && selector != null && selector.UnitOfMeasures.HasData())
            {
                selector.UpdateSelectedUnitOfMeasure(newUom);
            }
        }

        /// <summary>
        /// Only a non-null list triggers a rebuild; setting null keeps the tiles already on screen.
        /// </summary>
        private static void _OnUnitOfMeasuresChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var selector = bindable as UnitOfMeasureSelector;

            var newUnitOfMeasures = newValue as IList<UnitOfMeasure>;
            if (newUnitOfMeasures != null && selector != null)
            {
                selector.Build(newUnitOfMeasures);
            }
        }

        protected void Build(IList<UnitOfMeasure> unitOfMeasures)
        {
            // The array and the children are replaced together. A count of zero gives an empty
            // array, so a later selection update does nothing.
            UnitOfMeasureGrids = new UomGrid[unitOfMeasures.Count];
            Children.Clear();
            int i = 0;
            if (unitOfMeasures.Any())
            {
                foreach (var uom in unitOfMeasures)
                {
                    var grid = new UomGrid
                    {
                        BoxView = new BoxView { Color = AppColors.GrayLight, CornerRadius = 5, Opacity = 0.3 },
                        Name = uom.Name,
                        CheckImage = new SvgImageAdvanced
                        {
                            ImageHeightWidth = AppStyles.DeviceIconSize15,
                            SvgFileName = "CheckCircle.svg",
                            VerticalOptions = LayoutOptions.Start,
                            HorizontalOptions = LayoutOptions.End,
                            Margin = new Thickness(0, 2, 2, 0),
                            IsVisible = false
                        },
                        RowDefinitions = new RowDefinitionCollection
                        {
                            FormsExtension.AutoRow(),
                            FormsExtension.AutoRow()
                        }
                    };
                    // The background box spans both rows, so it sits behind the name label in row
                    // 0 and the count label in row 1.
                    grid.AddChild(grid.BoxView, 0, 0, 2);

                    grid.AddChild(
                        new Label
                        {
                            Text = uom.Name,
                            HorizontalOptions = LayoutOptions.Center,
                            Margin = new Thickness(0, 5, 0, 0)
                        },
                        0, 0);

                    // The count is formatted with the unit's own DecimalsInQuantity.
                    grid.AddChild(
                        new Label
                        {
                            Text = "Count: " + uom.Count.ToStringUsingDecimalPlaces(uom.DecimalsInQuantity),
                            HorizontalOptions = LayoutOptions.Center,
                            Style = AppStyles.Size14TextStyle,
                            Margin = new Thickness(5, 0, 5, 5)
                        },
                        1, 0);

                    // The icon is added after the labels so it draws above them. It is pinned to
                    // the top-right of row 0 and stays hidden until selected.
                    grid.AddChild(grid.CheckImage, 0, 0);

                    // The path resolves against the tile's inherited binding context, so the
                    // command comes from the object the selector is bound to. CommandParameter
                    // passes it the unit this tile stands for.
                    grid.SetBinding(ClickableGrid.ExtendedCommandProperty, "SelectUnitOfMeasureCommand");
                    grid.CommandParameter = uom;

                    this.AddChild(grid, 0, i);
                    UnitOfMeasureGrids[i] = grid;

                    i++;
                }

                // New tiles start with hidden icons, so this restores the check after a rebuild,
                // including when the selection was set before the list.
                if (SelectedUnitOfMeasure != null)
                {
                    UpdateSelectedUnitOfMeasure(SelectedUnitOfMeasure);
                }
                return;
            }

            // For an empty list, a single gray "No / UOM" placeholder goes in column 0. It has no
            // command bound, so tapping it does nothing.
            var grayGrid = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    FormsExtension.AutoRow(),
                    FormsExtension.AutoRow()
                }
            };
            grayGrid.AddChild(
                new BoxView { Color = AppColors.GrayLight, CornerRadius = 5, Opacity = 0.3 }, 0, 0, 2);
            grayGrid.AddChild(
                new Label
                {
                    Text = "No",
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 5, 0, 0),
                    TextColor = AppColors.Gray
                },
                0, 0);
            grayGrid.AddChild(
                new Label
                {
                    Text = "UOM",
                    Style = AppStyles.Size14TextStyle,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(5, 0, 5, 5),
                    TextColor = AppColors.Gray
                },
                1, 0);

            this.AddChild(grayGrid, 0, 0);
        }

        /// <summary>
        /// Tiles are compared by Name with Matches, not by reference, so a unit object from another
        /// source still marks its tile. Every tile whose name matches is checked and every other
        /// tile is cleared.
        /// </summary>
        protected void UpdateSelectedUnitOfMeasure(UnitOfMeasure uom)
        {
            foreach (var grid in UnitOfMeasureGrids)
            {
                if (grid.Name.Matches(uom.Name))
                {
                    grid.CheckImage.IsVisible = true;
                }
                else
                {
                    grid.CheckImage.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// ClickableGrid supplies the Name and command properties used in Build. CheckImage is kept
        /// on the tile so the selection update can toggle it without searching the tile's children.
        /// </summary>
        internal class UomGrid : ClickableGrid
        {
            public SvgImageAdvanced CheckImage { get; set; }
        }
    }
}
