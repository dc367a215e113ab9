using IxreVio.MobileCore.IocService.Contracts;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TruckLoadPage : BaseContentPage
    {
        #region Constructor

        /// <summary>
        /// Registration must run before InitializeComponent and GetViewModel so the page resolves
        /// the same singleton view model on every construction.
        /// </summary>
#if PAGE_COPY // repeats the constructor in TruckLoadPage.xaml.cs
        public TruckLoadPage()
        {
            CUIocContainer.Singleton.RegisterViewModelSingleton<ITruckInventoryViewModel>();
            InitializeComponent();
            // The binding context is set after InitializeComponent, so XAML bindings resolve
            // against the view model once it is assigned.
            BindingContext = GetViewModel<ITruckInventoryViewModel>();
        }
#endif
        #endregion

        #region Item Template

        private sealed partial class ReconcileItemTemplate
        {
            private readonly TruckLoadPage page;

            internal ReconcileItemTemplate(TruckLoadPage page)
            {
                this.page = page;
            }

            /// <summary>
            /// Builds one row: a two-unit status bar, the row content, and a five-unit separator
            /// row beneath. Inventory and order layouts share grid row 1 and only one is visible at
            /// a time, switched by IsOrder.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var viewCell = new ViewCell();

                var cellGrid = new Grid { RowSpacing = 0 };
                cellGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                cellGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });

                var itemGrid = new Grid { RowSpacing = 1, ColumnSpacing = 1 };
                Grid.SetRow(itemGrid, 0);
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2) });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var statusBar = new BoxView();
                Grid.SetRow(statusBar, 0);
                Grid.SetColumn(statusBar, 0);
                // The status bar colour comes from IsFullyLoadedUnloaded through the converter,
                // with BlueLight passed as the converter parameter.
                statusBar.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("IsFullyLoadedUnloaded", converter: GetConverter("IsOppositeErrorToColorConverter"), converterParameter: AppColors.BlueLight));
                itemGrid.Children.Add(statusBar);

                var reconcileListView = new ListViewGrid();
                Grid.SetRow(reconcileListView, 0);
                Grid.SetColumn(reconcileListView, 1);
                // The tap command is bound through the named list element's BindingContext,
                // because inside a cell the context is the row item, not the page view model. When
                // page is null or the name is not found, the source is null and the binding falls
                // back to the row item.
                var listSource = page?.ReconcileListView;
                reconcileListView.SetBinding(ListViewGrid.ExtendedCommandProperty,
                    new Binding("BindingContext.ListItemTappedCommand", source: listSource));
                reconcileListView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
                reconcileListView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                reconcileListView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
                reconcileListView.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                // Inventory item details, shown when the item is not an order
                var inventoryGrid = new Grid { RowSpacing = 2 };
                Grid.SetRow(inventoryGrid, 1);
                // The inventory grid is visible only when IsOrder is false; the order grid at line
                // 196 binds the same flag directly, so the two never show together.
                inventoryGrid.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsOrder", converter: GetConverter("InvertedBooleanConverter")));
                inventoryGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
                inventoryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                inventoryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                inventoryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                inventoryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                inventoryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                inventoryGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                inventoryGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
                inventoryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                inventoryGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var partStack = new StackLayout { Orientation = StackOrientation.Horizontal };
                Grid.SetColumn(partStack, 0);
                Grid.SetRow(partStack, 1);
                Grid.SetColumnSpan(partStack, 2);

                var partLabel = new Label
                {
                    Style = AppStyles.Size18TextStyle,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                partLabel.SetBinding(Label.TextProperty, new Binding("SupplierPart"));
                partLabel.SetBinding(Label.TextColorProperty,
                    new Binding("IsFullyLoadedUnloaded", converter: GetConverter("IsOppositeErrorToColorConverter"), converterParameter: AppColors.BlueTims));
                partStack.Children.Add(partLabel);

                var partLoadedImage = new SvgImageAdvanced
                {
                    Margin = new Thickness(2, 0, 2, 0),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    HeightRequest = AppStyles.DeviceIconSize20,
                    WidthRequest = AppStyles.DeviceIconSize20
                };
                // These row and column values have no effect here, because the image is added to
                // partStack, a StackLayout, not to a grid.
                Grid.SetRow(partLoadedImage, 1);
                Grid.SetColumn(partLoadedImage, 1);
                partLoadedImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFullyLoadedUnloaded"));
                // The file name is set once rather than bound, so every row shows the same check
                // icon and only its visibility changes.
                partLoadedImage.SetValue(SvgImageAdvanced.SvgFileNameProperty, "CheckCircle.svg");
                partStack.Children.Add(partLoadedImage);
                inventoryGrid.Children.Add(partStack);

                var descriptionLabel = new Label
                {
                    TextColor = AppColors.GrayDark,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                descriptionLabel.SetBinding(Label.TextProperty, new Binding("Description"));
                Grid.SetColumn(descriptionLabel, 0);
                Grid.SetRow(descriptionLabel, 2);
                Grid.SetColumnSpan(descriptionLabel, 2);
                // The description label and the placeholder label below share row 2. Opposite
                // converters on the same Description value keep exactly one of them visible.
                descriptionLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Description", converter: GetConverter("StringToVisibilityConverter")));
                inventoryGrid.Children.Add(descriptionLabel);

                var noDescriptionLabel = new Label
                {
                    Text = "No description provided",
                    FontAttributes = FontAttributes.Italic,
                    TextColor = AppColors.GrayDark
                };
                Grid.SetColumn(noDescriptionLabel, 0);
                Grid.SetRow(noDescriptionLabel, 2);
                Grid.SetColumnSpan(noDescriptionLabel, 2);
                noDescriptionLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("Description", converter: GetConverter("InvertedStringToVisibilityConverter")));
                inventoryGrid.Children.Add(noDescriptionLabel);

                // Stock and On Orders share row 3 in the two equal star columns, so each takes
                // half the width.
                var stockStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 4,
                    Margin = new Thickness(0, 2, 0, 0)
                };
                Grid.SetRow(stockStack, 3);
                Grid.SetColumn(stockStack, 0);
                stockStack.Children.Add(new Label { Text = "Stock:" });
                var stockLabel = new Label();
                stockLabel.SetBinding(Label.TextProperty, new Binding("QuantityStock"));
                stockStack.Children.Add(stockLabel);
                inventoryGrid.Children.Add(stockStack);

                var onOrderStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 4,
                    Margin = new Thickness(0, 2, 0, 0)
                };
                Grid.SetRow(onOrderStack, 3);
                Grid.SetColumn(onOrderStack, 1);
                onOrderStack.Children.Add(new Label { Text = "On Orders:" });
                var onOrderLabel = new Label();
                onOrderLabel.SetBinding(Label.TextProperty, new Binding("QuantityOnOrder"));
                onOrderStack.Children.Add(onOrderLabel);
                inventoryGrid.Children.Add(onOrderStack);

                var loadedStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 4,
                    Margin = new Thickness(0, 2, 0, 0)
                };
                // Loaded spans both columns so the quantity and the over/short text sit on one
                // line in bold.
                Grid.SetRow(loadedStack, 4);
                Grid.SetColumn(loadedStack, 0);
                Grid.SetColumnSpan(loadedStack, 2);
                loadedStack.Children.Add(new Label { Text = "Loaded:", Style = AppStyles.Size17BoldTextStyle });
                var loadedLabel = new Label { Style = AppStyles.Size17BoldTextStyle };
                loadedLabel.SetBinding(Label.TextProperty, new Binding("QuantityLoaded"));
                loadedStack.Children.Add(loadedLabel);
                var overOrShortLabel = new Label { Style = AppStyles.Size17BoldTextStyle };
                overOrShortLabel.SetBinding(Label.TextProperty, new Binding("LoadedOverOrShortText"));
                loadedStack.Children.Add(overOrShortLabel);
                inventoryGrid.Children.Add(loadedStack);

                reconcileListView.Children.Add(inventoryGrid);

                // Order item details
                var orderGrid = new Grid { RowSpacing = 2 };
                Grid.SetRow(orderGrid, 1);
                orderGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsOrder"));
                orderGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
                orderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                orderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                orderGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(2) });
                orderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The Auto column takes only the width of the 20-unit check icon, and the part
                // label takes the rest and truncates at the tail.
                orderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var orderPartLabel = new Label
                {
                    Style = AppStyles.Size18TextStyle,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                orderPartLabel.SetBinding(Label.TextProperty, new Binding("SupplierPart"));
                Grid.SetColumn(orderPartLabel, 0);
                Grid.SetRow(orderPartLabel, 1);
                // Order rows colour the part number from the same flag and parameter as inventory
                // rows, so both kinds of row read the same way.
                orderPartLabel.SetBinding(Label.TextColorProperty,
                    new Binding("IsFullyLoadedUnloaded", converter: GetConverter("IsOppositeErrorToColorConverter"), converterParameter: AppColors.BlueTims));
                orderGrid.Children.Add(orderPartLabel);

                var orderLoadedImage = new SvgImageAdvanced
                {
                    Margin = new Thickness(0, 0, 2, 0),
                    VerticalOptions = LayoutOptions.Center,
                    HeightRequest = AppStyles.DeviceIconSize20,
                    WidthRequest = AppStyles.DeviceIconSize20
                };
                Grid.SetRow(orderLoadedImage, 1);
                Grid.SetColumn(orderLoadedImage, 1);
                orderLoadedImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsFullyLoadedUnloaded"));
                orderLoadedImage.SetValue(SvgImageAdvanced.SvgFileNameProperty, "CheckCircle.svg");
                orderGrid.Children.Add(orderLoadedImage);

                reconcileListView.Children.Add(orderGrid);

                itemGrid.Children.Add(reconcileListView);
                cellGrid.Children.Add(itemGrid);

                var separator = new CUListViewSeparator();
                Grid.SetColumn(separator, 0);
                // Row 1 of cellGrid is fixed at five units, so the separator height does not
                // depend on the row content.
                Grid.SetRow(separator, 1);
                cellGrid.Children.Add(separator);

                viewCell.View = cellGrid;
                return viewCell;
            }

            /// <summary>
            /// Page resources are checked before application resources, so a page-level converter
            /// with the same key takes precedence. Returns null when the key is absent in both or
            /// the entry is not an IValueConverter; a binding with a null converter passes the raw
            /// value through.
            /// </summary>
            private IValueConverter GetConverter(string key)
            {
                object value;
                if (page != null && page.Resources != null && page.Resources.TryGetValue(key, out value))
                {
                    return value as IValueConverter;
                }

                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                {
                    return value as IValueConverter;
                }

                return null;
            }
        }
        #endregion
    }
}
