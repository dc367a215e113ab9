/*
 * Builds the cylinder detail page's layout in code. A root grid holds five auto rows (navigation
 * bar, customer bar, detail block, separator, result count) and a star row for the item list.
 * Detail labels bind to CylinderCurrentResponseViewModel paths, and IsAcmCustomer picks which of
 * two balance grids shows in the shared row 3.
 */
using Xamarin.Forms.Xaml;
using BaseContentPage = IxreVio.MobileCore.UserInterface.Pages.BaseContentPage;
using IxreVio.Tims.Views;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CylinderDetailPage : BaseContentPage
    {
        private void InitializeComponent()
        {
            Visual = VisualMarker.Material;

            var rootGrid = new Grid { RowSpacing = 0d };
            AddAutoRows(rootGrid, 5);
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var navigationBar = new StandardSearchableNavigationBar();
            Grid.SetRow(navigationBar, 0);
            rootGrid.Children.Add(navigationBar);

            var customerCriteriaBar = new CustomerCriteriaInformationBar();
            Grid.SetRow(customerCriteriaBar, 1);
            rootGrid.Children.Add(customerCriteriaBar);

            var detailGrid = new Grid { Margin = new Thickness(5d, 0d, 5d, 0d) };
            Grid.SetRow(detailGrid, 2);
            AddAutoRows(detailGrid, 4);

            // Header: supplier part and method rate
            var headerGrid = new Grid();
            Grid.SetRow(headerGrid, 0);
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var supplierPartLabel = new Label
            {
                Style = AppStyles.Size19BoldTextStyle,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Grid.SetRow(supplierPartLabel, 0);
            Grid.SetColumn(supplierPartLabel, 0);
            supplierPartLabel.SetBinding(Label.TextProperty, "CylinderCurrentResponseViewModel.FormattedSupplierPartUpper");
            headerGrid.Children.Add(supplierPartLabel);

            var methodRateLabel = new Label
            {
                Style = AppStyles.Size14TextStyle,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(methodRateLabel, 0);
            Grid.SetColumn(methodRateLabel, 1);
            methodRateLabel.SetBinding(Label.TextProperty, "CylinderCurrentResponseViewModel.MethodRate");
            headerGrid.Children.Add(methodRateLabel);

            detailGrid.Children.Add(headerGrid);

            // Description, or a placeholder when none is given
            var descriptionLabel = new Label
            {
                Style = AppStyles.Size18TextStyle,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Grid.SetRow(descriptionLabel, 1);
            descriptionLabel.SetBinding(Label.TextProperty, "CylinderCurrentResponseViewModel.ItemDescription");
            descriptionLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("CylinderCurrentResponseViewModel.ItemDescription", converter: FindConverter("StringToVisibilityConverter")));
            detailGrid.Children.Add(descriptionLabel);

            var noDescriptionLabel = new Label
            {
                Text = "No description provided",
                Style = AppStyles.Size18TextStyle,
                TextColor = AppColors.GrayDark
            };
            Grid.SetRow(noDescriptionLabel, 1);
            noDescriptionLabel.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("CylinderCurrentResponseViewModel.ItemDescription", converter: FindConverter("InvertedStringToVisibilityConverter")));
            detailGrid.Children.Add(noDescriptionLabel);

            // Movement totals
            var movementGrid = new Grid();
            Grid.SetRow(movementGrid, 2);
            AddAutoRows(movementGrid, 2);
            AddStarColumns(movementGrid, 3);

            movementGrid.Children.Add(CreateCaptionValueStack("Begin: ", "CylinderCurrentResponseViewModel.BeginningBalance", AppStyles.Size15TextStyle, 0, 0));
            movementGrid.Children.Add(CreateCaptionValueStack("Ships: ", "CylinderCurrentResponseViewModel.Ships", AppStyles.Size15TextStyle, 1, 0));
            movementGrid.Children.Add(CreateCaptionValueStack("Returns: ", "CylinderCurrentResponseViewModel.Returns", AppStyles.Size15TextStyle, 2, 0));

            var acmEndingStack = CreateCaptionValueStack("End: ", "CylinderCurrentResponseViewModel.EndingBalance", AppStyles.Size15BoldTextStyle, 0, 1);
            Grid.SetColumnSpan(acmEndingStack, 3);
            acmEndingStack.SetBinding(VisualElement.IsVisibleProperty, "IsAcmCustomer");
            movementGrid.Children.Add(acmEndingStack);

            detailGrid.Children.Add(movementGrid);

            // Balances for other customers
            var balanceGrid = new Grid();
            Grid.SetRow(balanceGrid, 3);
            balanceGrid.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsAcmCustomer", converter: FindConverter("InvertedBooleanConverter")));
            AddStarColumns(balanceGrid, 3);

            balanceGrid.Children.Add(CreateCaptionValueStack("End: ", "CylinderCurrentResponseViewModel.EndingBalance", AppStyles.Size15BoldTextStyle, 0, 0));
            balanceGrid.Children.Add(CreateCaptionValueStack("Leases: ", "CylinderCurrentResponseViewModel.Leases", AppStyles.Size15TextStyle, 1, 0));
            balanceGrid.Children.Add(CreateCaptionValueStack("Net: ", "CylinderCurrentResponseViewModel.NetBalance", AppStyles.Size15BoldTextStyle, 2, 0));

            detailGrid.Children.Add(balanceGrid);

            // Balances for Acm customers
            var acmBalanceGrid = new Grid();
            Grid.SetRow(acmBalanceGrid, 3);
            acmBalanceGrid.SetBinding(VisualElement.IsVisibleProperty, "IsAcmCustomer");
            AddAutoRows(acmBalanceGrid, 2);
            AddStarColumns(acmBalanceGrid, 3);

            acmBalanceGrid.Children.Add(CreateCaptionValueStack("Leases: ", "CylinderCurrentResponseViewModel.Leases", AppStyles.Size15TextStyle, 0, 0));
            acmBalanceGrid.Children.Add(CreateCaptionValueStack("Contested: ", "CylinderCurrentResponseViewModel.Contested", AppStyles.Size15TextStyle, 1, 0));
            acmBalanceGrid.Children.Add(CreateCaptionValueStack("Cus Owned: ", "CylinderCurrentResponseViewModel.CustomerOwned", AppStyles.Size15TextStyle, 2, 0));

            var acmNetStack = CreateCaptionValueStack("Net: ", "CylinderCurrentResponseViewModel.NetBalance", AppStyles.Size15BoldTextStyle, 0, 1);
            Grid.SetColumnSpan(acmNetStack, 3);
            acmBalanceGrid.Children.Add(acmNetStack);

            detailGrid.Children.Add(acmBalanceGrid);

            rootGrid.Children.Add(detailGrid);

            var separator = new BoxView
            {
                Color = AppColors.GrayVeryLight,
                HeightRequest = 5d,
                VerticalOptions = LayoutOptions.Center,
                Opacity = 0.5,
                Margin = new Thickness(0d, 5d, 0d, 0d)
            };
            Grid.SetRow(separator, 3);
            Grid.SetColumn(separator, 0);
            rootGrid.Children.Add(separator);

            var resultCountLabel = new Label
            {
                Style = AppStyles.Size13TextStyle,
                Margin = new Thickness(5d, 5d, 0d, 0d)
            };
            resultCountLabel.SetBinding(Label.TextProperty, "ResultCountText");
            Grid.SetRow(resultCountLabel, 4);
            rootGrid.Children.Add(resultCountLabel);

            var itemListView = new CUListView();
            Grid.SetRow(itemListView, 5);
            itemListView.SetBinding(ListView.ItemsSourceProperty, "FinalizedItemList");

            var itemTemplateLoader = new CylinderItemTemplate();
            var itemTemplate = new DataTemplate(itemTemplateLoader.LoadDataTemplate);
            itemTemplateLoader.ParentValues = new object[] { itemTemplate, itemListView, rootGrid, this };
            itemTemplateLoader.Root = this;
            itemListView.ItemTemplate = itemTemplate;
            rootGrid.Children.Add(itemListView);

            Content = rootGrid;
        }

        private static void AddAutoRows(Grid grid, int count)
        {
            for (var i = 0; i < count; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
        }

        private static void AddStarColumns(Grid grid, int count)
        {
            for (var i = 0; i < count; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }
        }

        /// <summary>
        /// Places the caption and bound value side by side and presets the grid column and row; the
        /// caller must still add the stack to a grid.
        /// </summary>
        private static StackLayout CreateCaptionValueStack(string caption, string valuePath, Style style, int column, int row)
        {
            var captionLabel = new Label { Text = caption, Style = style };
            var valueLabel = new Label { Style = style };
            valueLabel.SetBinding(Label.TextProperty, valuePath);

            var stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 2d,
                HorizontalOptions = LayoutOptions.Start
            };
            stack.Children.Add(captionLabel);
            stack.Children.Add(valueLabel);
            Grid.SetColumn(stack, column);
            Grid.SetRow(stack, row);
            return stack;
        }

        /// <summary>
        /// Page resources win over application resources; a missing key yields null, so the binding
        /// runs without a converter, and a resource that is not a converter throws on the cast.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            object converter;
            if (Resources != null && Resources.TryGetValue(key, out converter))
            {
                return (IValueConverter)converter;
            }

            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out converter))
            {
                return (IValueConverter)converter;
            }

            return null;
        }
    }
}
