/*
 * Builds the truck load page's visual tree in code as a seven-row grid: navigation bar, an
 * ITEMS/ORDERS tab strip, a filter and count row, the reconcile list, floating add and scan
 * buttons, and cancel/save buttons. Elements bind by property name to the page's binding context.
 * Tabs send their mode through ChangeModeCommand, while tab highlighting and the add and scan
 * buttons read FilterHardgoodsType through converters looked up by resource key.
 */
using IxreVio.MobileCore.IocService.Contracts;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Pages
{
    [XamlFilePath("Pages/TruckLoadPage.xaml")]
    public partial class TruckLoadPage : IxreVio.MobileCore.UserInterface.Pages.BaseContentPage
    {
        private Grid TabGrid;
        private CUListView ReconcileListView;

        /// <summary>
        /// The list spans rows 3 to 5, so the add button (row 4) and scan button (rows 5 and 6)
        /// float over it; the 10-unit row 5 lets the scan button straddle the button group.
        /// </summary>
        private void InitializeComponent()
        {
            Visual = VisualMarker.Material;

            var mainGrid = new Grid { RowSpacing = 0 };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var navigationBar = new StandardSearchableNavigationBar();
            Grid.SetRow(navigationBar, 0);
            mainGrid.Children.Add(navigationBar);

            // Tabs switching between items and orders
            TabGrid = new Grid
            {
                ColumnSpacing = 0,
                Padding = new Thickness(0, 5, 0, 1),
                BackgroundColor = AppColors.BlueTims
            };
            Grid.SetRow(TabGrid, 1);
            TabGrid.SetBinding(VisualElement.IsVisibleProperty, "LoadHardgoodsByOrder");
            TabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            TabGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            TabGrid.Children.Add(CreateTab("ITEMS", TruckLoadUnloadHardgoodsType.ByItem, 0));
            TabGrid.Children.Add(CreateTab("ORDERS", TruckLoadUnloadHardgoodsType.ByOrder, 1));
            mainGrid.Children.Add(TabGrid);

            var filterLayout = new ClickableStackLayout
            {
                Margin = new Thickness(5, 5, 5, 0),
                Orientation = StackOrientation.Horizontal
            };
            filterLayout.SetBinding(ClickableStackLayout.CommandProperty, "RightNavBarIconCommand");
            Grid.SetRow(filterLayout, 2);

            var resultCountLabel = new Label
            {
                Style = AppStyles.Size13TextStyle,
                InputTransparent = true
            };
            resultCountLabel.SetBinding(Label.TextProperty, "ResultCountText");
            filterLayout.Children.Add(resultCountLabel);

            var filterTypeLabel = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                Style = AppStyles.Size13TextStyle,
                TextColor = AppColors.OrangeTims,
                InputTransparent = true
            };
            filterTypeLabel.SetBinding(Label.TextProperty, "FilterType");
            filterTypeLabel.SetBinding(VisualElement.IsVisibleProperty, "IsFilterTypeVisible");
            filterLayout.Children.Add(filterTypeLabel);
            mainGrid.Children.Add(filterLayout);

            var totalLoadedLabel = new Label
            {
                Style = AppStyles.Size13TextStyle,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 5, 5, 0)
            };
            totalLoadedLabel.SetBinding(Label.TextProperty, "TotalLoadedQuantity");
            Grid.SetRow(totalLoadedLabel, 2);
            mainGrid.Children.Add(totalLoadedLabel);

            ReconcileListView = new CUListView();
            Grid.SetRow(ReconcileListView, 3);
            Grid.SetRowSpan(ReconcileListView, 3);
            ReconcileListView.SetBinding(ItemsView<Cell>.ItemsSourceProperty, "FinalizedItemList");
            ReconcileListView.SetValue(ItemsView<Cell>.ItemTemplateProperty,
                new DataTemplate(new ReconcileItemTemplate(this).LoadDataTemplate));
            mainGrid.Children.Add(ReconcileListView);

            var addItemButton = new FloatingSvgImageView { Margin = new Thickness(0, 0, 10, 0) };
            Grid.SetRow(addItemButton, 4);
            addItemButton.SetValue(ClickableSvgImageView.SvgFileNameProperty, "AddCircle.svg");
            addItemButton.SetBinding(ClickableSvgImageView.CommandProperty, "AddItemCommand");
            addItemButton.SetBinding(VisualElement.IsVisibleProperty, CreateModeBinding("TabPageModeToBooleanConverter", TruckLoadUnloadHardgoodsType.ByItem));
            mainGrid.Children.Add(addItemButton);

            var buttonGroup = new StandardButtonGroup();
            Grid.SetRow(buttonGroup, 6);
            buttonGroup.SetBinding(StandardButtonGroup.CancelButtonCommandProperty, "BackCommand");
            buttonGroup.SetBinding(StandardButtonGroup.SaveButtonCommandProperty, "SaveCommand");
            mainGrid.Children.Add(buttonGroup);

            var scanButton = new FloatingSvgImageView
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(scanButton, 5);
            Grid.SetRowSpan(scanButton, 2);
            scanButton.SetValue(ClickableSvgImageView.SvgFileNameProperty, "BarcodeCircle.svg");
            scanButton.SetBinding(ClickableSvgImageView.CommandProperty, "ScanCommand");
            scanButton.SetBinding(VisualElement.IsVisibleProperty, CreateModeBinding("TabPageModeToBooleanConverter", TruckLoadUnloadHardgoodsType.ByItem));
            mainGrid.Children.Add(scanButton);

            Content = mainGrid;
        }

        private ClickableStackLayout CreateTab(string text, TruckLoadUnloadHardgoodsType mode, int column)
        {
            var tab = new ClickableStackLayout();
            // Tapping runs ChangeModeCommand with this tab's mode as the parameter.
            tab.SetBinding(ClickableStackLayout.ExtendedCommandProperty, "ChangeModeCommand");
            tab.SetValue(ClickableStackLayout.CommandParameterProperty, mode);
            Grid.SetColumn(tab, column);

            var label = new Label
            {
                Text = text,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = AppColors.White
            };
            label.SetBinding(VisualElement.OpacityProperty, CreateModeBinding("TabPageModeToOpacityConverter", mode));
            tab.Children.Add(label);

            var underline = new BoxView
            {
                HeightRequest = 3,
                Color = AppColors.White
            };
            // The underline shows only for the tab whose mode matches FilterHardgoodsType.
            underline.SetBinding(VisualElement.IsVisibleProperty, CreateModeBinding("TabPageModeToBooleanConverter", mode));
            tab.Children.Add(underline);

            return tab;
        }

        private Binding CreateModeBinding(string converterKey, TruckLoadUnloadHardgoodsType mode)
        {
            return new Binding("FilterHardgoodsType", converter: FindConverter(converterKey), converterParameter: mode);
        }

        /// <summary>
        /// Page resources are checked before application resources; a missing key or a
        /// non-IValueConverter resource returns null, and the binding then runs without a
        /// converter.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            object converter;
            if (Resources != null && Resources.TryGetValue(key, out converter))
                return converter as IValueConverter;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out converter))
                return converter as IValueConverter;
            return null;
        }
    }
}
