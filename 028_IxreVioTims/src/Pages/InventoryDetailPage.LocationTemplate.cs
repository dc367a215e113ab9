/*
 * Builds, in code, the row template for the page's locations list. Each row is a ViewCell whose
 * outer grid holds a content row above a 5-unit separator. The template factory runs each time a
 * cell is created. Most bindings resolve against the location item bound to that cell. The side
 * bar colour and the content grid's selectability instead read CanUseButtonGroup from
 * LocationsListView's own BindingContext. Static helpers fill a three-column quantity grid, and
 * FindConverter looks up a converter in page resources before application resources.
 */
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class InventoryDetailPage : BaseContentPage
    {
        /// <summary>
        /// Returns the template; the grids and labels are created afresh inside the factory, so no
        /// view instance is shared between cells.
        /// </summary>
        private DataTemplate CreateLocationTemplate()
        {
            // LocationsListView and FindConverter are evaluated each time this lambda runs, so the
            // list view field must be set before the first cell is realized.
            return new DataTemplate(() =>
            {
                // Row 0 is sized by its content and row 1 is a fixed 5-unit strip for the
                // separator.
                var cellGrid = new Grid { RowSpacing = 0 };
                cellGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                cellGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });

                var rowGrid = new Grid { RowSpacing = 1, ColumnSpacing = 1 };
                rowGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                // A 2-unit column for the coloured side bar, with the rest going to the content.
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2) });
                rowGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var sideBar = new BoxView();
                // The binding source is the list view rather than the cell item, so every row's
                // bar follows one page-level flag; the converter maps that flag to a colour.
                sideBar.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("BindingContext.CanUseButtonGroup",
                        converter: FindConverter("ListViewSideBarSelectableColorConverter"),
                        source: LocationsListView));
                Grid.SetRow(sideBar, 0);
                Grid.SetColumn(sideBar, 0);
                rowGrid.Children.Add(sideBar);

                var contentGrid = new ListViewGrid();
                // Uses the same page-level flag as the side bar, so a row is shown as selectable
                // exactly when its bar takes the converter's selectable colour.
                contentGrid.SetBinding(ListViewGrid.CanBeSelectedProperty,
                    new Binding("BindingContext.CanUseButtonGroup", source: LocationsListView));
                // Rows 0 and 4 are 2-unit padding. The description and marks sit in row 1 and the
                // detail grid in row 3. Row 2 has no child, so its Auto height is zero.
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The marks column is Auto and the description column Star, so a long description
                // is tail-truncated instead of pushing the Default label or check icon out of
                // view.
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                Grid.SetRow(contentGrid, 0);
                Grid.SetColumn(contentGrid, 1);

                var descriptionLabel = new Label
                {
                    Style = AppStyles.Size17BoldTextStyle,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                descriptionLabel.SetBinding(Label.TextProperty, "FormattedLocationDescription");
                Grid.SetRow(descriptionLabel, 1);
                Grid.SetColumn(descriptionLabel, 0);
                contentGrid.Children.Add(descriptionLabel);

                // The left margin of 5 keeps the marks apart from a truncated description.
                var markStack = new StackLayout
                {
                    Margin = new Thickness(5, 0, 0, 0),
                    Orientation = StackOrientation.Horizontal
                };
                Grid.SetRow(markStack, 1);
                Grid.SetColumn(markStack, 1);

                var defaultLabel = new Label
                {
                    Text = "Default",
                    TextColor = AppColors.BlueLight,
                    Style = AppStyles.Size15TextStyle,
                    Margin = new Thickness(0, 0, 5, 0)
                };
                // Shown only for the location flagged as default; the check icon below is shown
                // independently when the item is selected, so both can appear together.
                defaultLabel.SetBinding(VisualElement.IsVisibleProperty, "IsDefaultLocation");
                markStack.Children.Add(defaultLabel);

                var selectedImage = new SvgImageAdvanced
                {
                    Margin = new Thickness(0, 0, 5, 0)
                };
                selectedImage.SetValue(SvgImageAdvanced.SvgFileNameProperty, "CheckCircle.svg");
                selectedImage.SetValue(SvgImageAdvanced.ImageHeightWidthProperty, AppStyles.DeviceIconSize20);
                selectedImage.SetBinding(VisualElement.IsVisibleProperty, "IsSelected");
                markStack.Children.Add(selectedImage);

                contentGrid.Children.Add(markStack);

                // Three equal Star columns give each quantity a third of the width. Row 0 holds
                // captions, row 1 values, row 2 the list price and row 3 the customer price and
                // cost.
                var detailGrid = new Grid { RowSpacing = 2 };
                detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                Grid.SetRow(detailGrid, 3);
                Grid.SetColumn(detailGrid, 0);
                Grid.SetColumnSpan(detailGrid, 2);

                // Caption and value for the same quantity share a column index, for example
                // "Committed" and QuantityCommitted both use column 1.
                AddQuantityCaption(detailGrid, "On hand", 0);
                AddQuantityCaption(detailGrid, "Committed", 1);
                AddQuantityCaption(detailGrid, "On order", 2);

                AddQuantityValue(detailGrid, "QuantityOnHand", 0);
                AddQuantityValue(detailGrid, "QuantityCommitted", 1);
                AddQuantityValue(detailGrid, "QuantityOnOrder", 2);

                var listPriceLabel = new Label
                {
                    Style = AppStyles.Size15TextStyle,
                    Margin = new Thickness(0, 0, 0, 4)
                };
                listPriceLabel.SetBinding(Label.TextProperty, "FormattedListPrice");
                Grid.SetRow(listPriceLabel, 2);
                Grid.SetColumn(listPriceLabel, 0);
                Grid.SetColumnSpan(listPriceLabel, 3);
                detailGrid.Children.Add(listPriceLabel);

                // The whole stack is hidden until HasBeenPriced is true. Inside it, the cost label
                // is further gated by CanViewCost, so cost needs both flags.
                var priceStack = new StackLayout { Orientation = StackOrientation.Horizontal };
                priceStack.SetBinding(VisualElement.IsVisibleProperty, "HasBeenPriced");
                Grid.SetRow(priceStack, 3);
                Grid.SetColumn(priceStack, 0);
                Grid.SetColumnSpan(priceStack, 3);

                var customerPriceLabel = new Label
                {
                    Margin = new Thickness(0, 0, 5, 0),
                    Style = AppStyles.Size15TextStyle
                };
                customerPriceLabel.SetBinding(Label.TextProperty, "FormattedCustomerPrice");
                priceStack.Children.Add(customerPriceLabel);

                var listCostLabel = new Label
                {
                    Margin = new Thickness(0, 0, 5, 0),
                    Style = AppStyles.Size15TextStyle,
                    HorizontalOptions = LayoutOptions.End
                };
                listCostLabel.SetBinding(Label.TextProperty, "FormattedListCost");
                listCostLabel.SetBinding(VisualElement.IsVisibleProperty, "CanViewCost");
                priceStack.Children.Add(listCostLabel);

                detailGrid.Children.Add(priceStack);
                contentGrid.Children.Add(detailGrid);
                rowGrid.Children.Add(contentGrid);

                Grid.SetRow(rowGrid, 0);
                cellGrid.Children.Add(rowGrid);

                // Goes into the 5-unit row 1 of the outer grid, under the content.
                var separator = new CUListViewSeparator();
                Grid.SetColumn(separator, 0);
                Grid.SetRow(separator, 1);
                cellGrid.Children.Add(separator);

                return new ViewCell { View = cellGrid };
            });
        }

        /// <summary>
        /// Adds a gray caption in row 0 of the given column. It is hidden together with its value
        /// when IsQuantityControlled is false, and since both rows are Auto they then collapse to
        /// zero height.
        /// </summary>
        private static void AddQuantityCaption(Grid grid, string text, int column)
        {
            var label = new Label
            {
                Text = text,
                Style = AppStyles.Size15TextStyle,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = AppColors.Gray
            };
            label.SetBinding(VisualElement.IsVisibleProperty, "IsQuantityControlled");
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, column);
            grid.Children.Add(label);
        }

        /// <summary>
        /// Adds the bound quantity value in row 1 under the caption of the same column. The path is
        /// a property name on the cell's item.
        /// </summary>
        private static void AddQuantityValue(Grid grid, string path, int column)
        {
            var label = new Label
            {
                Style = AppStyles.Size15TextStyle,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 0, 0, 4)
            };
            label.SetBinding(VisualElement.IsVisibleProperty, "IsQuantityControlled");
            label.SetBinding(Label.TextProperty, path);
            Grid.SetRow(label, 1);
            Grid.SetColumn(label, column);
            grid.Children.Add(label);
        }

        /// <summary>
        /// Page resources are searched first. If the key is found there but the value is not an
        /// IValueConverter, the `as` cast yields null and application resources are not consulted.
        /// A key found in neither place returns null, and a Binding with a null converter passes
        /// the source value through unchanged.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value as IValueConverter;
            }

            // The null-conditional guards against no current Application, for example when the
            // page is built outside a running app.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as IValueConverter;
            }

            return null;
        }
    }
}
