/*
 * Builds the inventory detail page in code as a five-row grid: navigation bar, banner, a tappable
 * header that toggles details, a locations list filling leftover height, and a price button.
 */
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using JetBrains.Annotations;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlFilePath("Pages/InventoryDetailPage.xaml")]
    public partial class InventoryDetailPage : BaseContentPage
    {
        [UsedImplicitly]
        public InventoryDetailPage()
        {
            InitializeComponent();
        }

        #region from xaml

        /// <summary>
        /// Set during InitializeComponent to the list bound to FinalizedItemList.
        /// </summary>
        private CUListView LocationsListView;

        /// <summary>
        /// The two converter keys must already exist in Application.Current.Resources, or the cast
        /// lookup fails.
        /// </summary>
        private void InitializeComponent()
        {
            Visual = VisualMarker.Material;
            BackgroundColor = AppColors.GrayVeryLight;

            var pageGrid = new Grid { RowSpacing = 0d };
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var navigationBar = new StandardSearchableNavigationBar();
            Grid.SetRow(navigationBar, 0);
            pageGrid.Children.Add(navigationBar);

            var customerPricedView = new LightBlueInformationalContentView();
            Grid.SetRow(customerPricedView, 1);
            customerPricedView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCustomerPriced"));
            customerPricedView.SetValue(LightBlueInformationalContentView.TextSizeProperty, 15);
            pageGrid.Children.Add(customerPricedView);

            var headerGrid = new ClickableGrid
            {
                BackgroundColor = AppColors.White,
                RowSpacing = 2d
            };
            Grid.SetRow(headerGrid, 2);
            headerGrid.SetBinding(ClickableGrid.CommandProperty, new Binding("ShowHideDetailsCommand"));
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var supplierPartLabel = new Label
            {
                Margin = new Thickness(5d, 2d, 2d, 0d),
                Style = AppStyles.Size18BoldTextStyle
            };
            Grid.SetRow(supplierPartLabel, 0);
            Grid.SetColumn(supplierPartLabel, 0);
            Grid.SetColumnSpan(supplierPartLabel, 2);
            supplierPartLabel.SetBinding(Label.TextProperty, new Binding("InventoryViewModel.SupplierPartUpper"));
            headerGrid.Children.Add(supplierPartLabel);

            var showHideToRotationConverter = (IValueConverter)Application.Current.Resources["ShowHideToRotationConverter"];
            var stringToVisibilityConverter = (IValueConverter)Application.Current.Resources["StringToVisibilityConverter"];

            var detailsArrow = new SvgImageAdvanced
            {
                HorizontalOptions = LayoutOptions.End,
                SvgFileName = "ArrowRightBlackThin.svg",
                ImageHeightWidth = AppStyles.DeviceIconSize20,
                Margin = new Thickness(5d, 0d, 8d, 0d),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(detailsArrow, 0);
            Grid.SetColumn(detailsArrow, 1);
            detailsArrow.SetBinding(VisualElement.RotationProperty, new Binding("ShowDetails", converter: showHideToRotationConverter));
            headerGrid.Children.Add(detailsArrow);

            var descriptionLabel = new Label
            {
                Margin = new Thickness(5d, 0d, 5d, 0d),
                LineBreakMode = LineBreakMode.TailTruncation
            };
            Grid.SetRow(descriptionLabel, 1);
            Grid.SetColumn(descriptionLabel, 0);
            Grid.SetColumnSpan(descriptionLabel, 2);
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("InventoryViewModel.FullDescription"));
            descriptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("InventoryViewModel.FullDescription", converter: stringToVisibilityConverter));
            headerGrid.Children.Add(descriptionLabel);

            var detailsGrid = new Grid
            {
                RowSpacing = 2d,
                Margin = new Thickness(5d, 0d, 0d, 0d),
                Padding = new Thickness(0d, 0d, 0d, 2d)
            };
            Grid.SetRow(detailsGrid, 2);
            Grid.SetColumn(detailsGrid, 0);
            Grid.SetColumnSpan(detailsGrid, 2);
            detailsGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowDetails"));
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var typeCaption = new Label { Text = "Type", TextColor = AppColors.Gray };
            Grid.SetRow(typeCaption, 0);
            Grid.SetColumn(typeCaption, 0);
            detailsGrid.Children.Add(typeCaption);

            var typeValue = new Label();
            Grid.SetRow(typeValue, 0);
            Grid.SetColumn(typeValue, 1);
            typeValue.SetBinding(Label.TextProperty, new Binding("InventoryViewModel.FormattedItemType"));
            detailsGrid.Children.Add(typeValue);

            var uomsCaption = new Label { Text = "UOMs", TextColor = AppColors.Gray };
            Grid.SetRow(uomsCaption, 1);
            Grid.SetColumn(uomsCaption, 0);
            detailsGrid.Children.Add(uomsCaption);

            var uomsValue = new Label();
            Grid.SetRow(uomsValue, 1);
            Grid.SetColumn(uomsValue, 1);
            uomsValue.SetBinding(Label.TextProperty, new Binding("InventoryViewModel.FormattedUoms"));
            detailsGrid.Children.Add(uomsValue);

            var listPriceCaption = new Label { Text = "List price", TextColor = AppColors.Gray };
            Grid.SetRow(listPriceCaption, 2);
            Grid.SetColumn(listPriceCaption, 0);
            detailsGrid.Children.Add(listPriceCaption);

            var listPriceValue = new Label();
            Grid.SetRow(listPriceValue, 2);
            Grid.SetColumn(listPriceValue, 1);
            listPriceValue.SetBinding(Label.TextProperty, new Binding("InventoryViewModel.FormattedListPrice"));
            detailsGrid.Children.Add(listPriceValue);

            var costCaption = new Label { Text = "Cost", TextColor = AppColors.Gray };
            Grid.SetRow(costCaption, 3);
            Grid.SetColumn(costCaption, 0);
            costCaption.SetBinding(VisualElement.IsVisibleProperty, new Binding("InventoryViewModel.CanViewCost"));
            detailsGrid.Children.Add(costCaption);

            var costValue = new Label();
            Grid.SetRow(costValue, 3);
            Grid.SetColumn(costValue, 1);
            costValue.SetBinding(Label.TextProperty, new Binding("InventoryViewModel.FormattedListCost"));
            costValue.SetBinding(VisualElement.IsVisibleProperty, new Binding("InventoryViewModel.CanViewCost"));
            detailsGrid.Children.Add(costValue);

            var manufacturerCaption = new Label { Text = "Mfg", TextColor = AppColors.Gray };
            Grid.SetRow(manufacturerCaption, 4);
            Grid.SetColumn(manufacturerCaption, 0);
            manufacturerCaption.SetBinding(VisualElement.IsVisibleProperty, new Binding("InventoryViewModel.ManufacturersPartNumber", converter: stringToVisibilityConverter));
            detailsGrid.Children.Add(manufacturerCaption);

            var manufacturerValue = new Label();
            Grid.SetRow(manufacturerValue, 4);
            Grid.SetColumn(manufacturerValue, 1);
            manufacturerValue.SetBinding(Label.TextProperty, new Binding("InventoryViewModel.ManufacturersPartNumber"));
            manufacturerValue.SetBinding(VisualElement.IsVisibleProperty, new Binding("InventoryViewModel.ManufacturersPartNumber", converter: stringToVisibilityConverter));
            detailsGrid.Children.Add(manufacturerValue);

            headerGrid.Children.Add(detailsGrid);
            pageGrid.Children.Add(headerGrid);

            var locationsLayout = new StackLayout
            {
                BackgroundColor = AppColors.White,
                Spacing = 0d,
                Margin = new Thickness(0d, 5d, 0d, 0d)
            };
            Grid.SetRow(locationsLayout, 3);

            var locationsCaption = new Label
            {
                Text = "LOCATIONS",
                TextColor = AppColors.BlueTims,
                Style = AppStyles.Size16TextStyle,
                Margin = new Thickness(5d, 5d, 0d, 5d)
            };
            locationsLayout.Children.Add(locationsCaption);

            var locationsListView = new CUListView
            {
                Margin = new Thickness(5d, 0d, 5d, 0d)
            };
            LocationsListView = locationsListView;
            locationsListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, new Binding("FinalizedItemList"));

            var locationTemplate = CreateLocationTemplate();
            locationsListView.SetValue(ItemsView<Cell>.ItemTemplateProperty, locationTemplate);
            locationsLayout.Children.Add(locationsListView);
            pageGrid.Children.Add(locationsLayout);

            var buttonGroup = new StandardButtonGroup
            {
                BackgroundColor = AppColors.White
            };
            Grid.SetRow(buttonGroup, 4);
            buttonGroup.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanUseButtonGroup"));
            buttonGroup.SetValue(StandardButtonGroup.SaveButtonTextProperty, "PRICE");
            buttonGroup.SetBinding(StandardButtonGroup.SaveButtonCommandProperty, new Binding("PriceCommand"));
            buttonGroup.SetValue(StandardButtonGroup.CancelButtonIsVisibleProperty, false);
            pageGrid.Children.Add(buttonGroup);

            Content = pageGrid;
        }

        #endregion
    }
}
