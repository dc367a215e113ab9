/*
 * Builds the count file detail page in code: a header, count-process switches and a count sheet,
 * each bound by path to the page's binding context.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Acr.UserDialogs;

using GalaSoft.MvvmLight.Ioc;

using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.UserInterface;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.SvgImageService;

using IxreVio.Tims.ViewModels;


namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhysicalInventoryCountFileDetailPage : BaseContentPage
    {
        /// <summary>
        /// Page resources win over application resources with the same key.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Switches bind OneWayToSource, so the view model receives toggles but cannot set them.
        /// </summary>
        private void InitializeComponent()
        {
            Visual = VisualMarker.Material;
            BackgroundColor = AppColors.GrayVeryLight;

            var invertedBooleanConverter = (IValueConverter)GetStaticResource("InvertedBooleanConverter");
            var booleanToOpacityConverter = (IValueConverter)GetStaticResource("BooleanToOpacityConverter");
            var stringToVisibilityConverter = (IValueConverter)GetStaticResource("StringToVisibilityConverter");

            var mainGrid = new Grid { RowSpacing = 0 };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var navigationBar = new StandardNavigationBar();
            Grid.SetRow(navigationBar, 0);
            mainGrid.Children.Add(navigationBar);

            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 1);

            var contentGrid = new Grid { RowSpacing = 0 };
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Count file header
            var headerGrid = new Grid
            {
                Padding = new Thickness(5, 2, 5, 2),
                BackgroundColor = Color.White
            };
            Grid.SetRow(headerGrid, 0);
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var nameLabel = new Label { Style = AppStyles.Size18BoldTextStyle, LineBreakMode = LineBreakMode.NoWrap };
            Grid.SetRow(nameLabel, 0);
            Grid.SetColumn(nameLabel, 0);
            Grid.SetColumnSpan(nameLabel, 2);
            nameLabel.SetBinding(Label.TextProperty, new Binding("PhysicalInventoryViewModel.Name", BindingMode.OneTime));
            headerGrid.Children.Add(nameLabel);

            var descriptionLabel = new Label { Style = AppStyles.Size17TextStyle, LineBreakMode = LineBreakMode.TailTruncation };
            Grid.SetRow(descriptionLabel, 1);
            Grid.SetColumn(descriptionLabel, 0);
            Grid.SetColumnSpan(descriptionLabel, 2);
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("PhysicalInventoryViewModel.Description", BindingMode.OneTime));
            headerGrid.Children.Add(descriptionLabel);

            var locationCaptionLabel = new Label { Text = "Location", TextColor = AppColors.Gray, LineBreakMode = LineBreakMode.NoWrap };
            Grid.SetRow(locationCaptionLabel, 2);
            Grid.SetColumn(locationCaptionLabel, 0);
            headerGrid.Children.Add(locationCaptionLabel);

            var locationLabel = new Label { LineBreakMode = LineBreakMode.NoWrap };
            Grid.SetRow(locationLabel, 2);
            Grid.SetColumn(locationLabel, 1);
            locationLabel.SetBinding(Label.TextProperty, new Binding("PhysicalInventoryViewModel.Location", BindingMode.OneTime));
            headerGrid.Children.Add(locationLabel);

            var creationCaptionLabel = new Label { Text = "Creation", TextColor = AppColors.Gray, LineBreakMode = LineBreakMode.NoWrap };
            Grid.SetRow(creationCaptionLabel, 3);
            Grid.SetColumn(creationCaptionLabel, 0);
            headerGrid.Children.Add(creationCaptionLabel);

            var creationDateLabel = new Label { LineBreakMode = LineBreakMode.NoWrap };
            Grid.SetRow(creationDateLabel, 3);
            Grid.SetColumn(creationDateLabel, 1);
            creationDateLabel.SetBinding(Label.TextProperty, new Binding("PhysicalInventoryViewModel.CreationDate", BindingMode.OneTime));
            headerGrid.Children.Add(creationDateLabel);

            contentGrid.Children.Add(headerGrid);

            // Count process options
            var countProcessGrid = new Grid
            {
                Padding = new Thickness(5, 5, 5, 10),
                Margin = new Thickness(0, 10, 0, 0),
                BackgroundColor = Color.White
            };
            Grid.SetRow(countProcessGrid, 1);
            for (int i = 0; i < 7; i++)
            {
                countProcessGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            countProcessGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            countProcessGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            countProcessGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var countProcessLabel = new Label
            {
                Text = "COUNT PROCESS",
                Style = AppStyles.Size16TextStyle,
                TextColor = AppColors.BlueTims,
                LineBreakMode = LineBreakMode.NoWrap
            };
            Grid.SetRow(countProcessLabel, 0);
            Grid.SetColumn(countProcessLabel, 0);
            Grid.SetColumnSpan(countProcessLabel, 3);
            countProcessGrid.Children.Add(countProcessLabel);

            var cannotBeCountedLabel = new Label { TextColor = AppColors.Red, LineBreakMode = LineBreakMode.TailTruncation };
            Grid.SetRow(cannotBeCountedLabel, 1);
            Grid.SetColumn(cannotBeCountedLabel, 0);
            Grid.SetColumnSpan(cannotBeCountedLabel, 2);
            cannotBeCountedLabel.SetBinding(Label.TextProperty, new Binding("PhysicalInventoryViewModel.CannotBeCountedReason", BindingMode.OneTime));
            cannotBeCountedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("PhysicalInventoryViewModel.CannotBeCountedReason", BindingMode.OneTime, stringToVisibilityConverter));
            countProcessGrid.Children.Add(cannotBeCountedLabel);

            var guidedTourSwitch = new YesNoSwitch { VerticalOptions = LayoutOptions.Center };
            guidedTourSwitch.SetBinding(Switch.IsToggledProperty, new Binding("IsGuidedTour", BindingMode.OneWayToSource));
            Grid.SetRow(guidedTourSwitch, 2);
            Grid.SetColumn(guidedTourSwitch, 0);
            countProcessGrid.Children.Add(guidedTourSwitch);

            var guidedTourLabel = new Label
            {
                Text = "Guided tour",
                Style = AppStyles.Size16TextStyle,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.NoWrap
            };
            Grid.SetRow(guidedTourLabel, 2);
            Grid.SetColumn(guidedTourLabel, 1);
            Grid.SetColumnSpan(guidedTourLabel, 2);
            countProcessGrid.Children.Add(guidedTourLabel);

            var newTourImage = new SvgImageAdvanced
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            newTourImage.SetValue(SvgImageAdvanced.SvgFileNameProperty, "CheckCircle.svg");
            Grid.SetColumn(newTourImage, 1);
            Grid.SetRow(newTourImage, 3);
            newTourImage.SetValue(SvgImageAdvanced.ImageHeightWidthProperty, AppStyles.DeviceIconSize15);
            newTourImage.SetBinding(VisualElement.OpacityProperty, new Binding("IsNewTour", converter: booleanToOpacityConverter, converterParameter: "0.2"));
            newTourImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanResumeGuidedTour"));
            countProcessGrid.Children.Add(newTourImage);

            var newTourLabel = new ClickableLabelSimple
            {
                LineBreakMode = LineBreakMode.NoWrap,
                VerticalOptions = LayoutOptions.Center,
                Text = "New tour",
                Style = AppStyles.Size15TextStyle
            };
            Grid.SetRow(newTourLabel, 3);
            Grid.SetColumn(newTourLabel, 2);
            newTourLabel.SetBinding(ClickableLabelSimple.CommandProperty, new Binding("NewTourCommand", BindingMode.OneTime));
            newTourLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanResumeGuidedTour"));
            countProcessGrid.Children.Add(newTourLabel);

            var resumeTourImage = new SvgImageAdvanced
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            resumeTourImage.SetValue(SvgImageAdvanced.SvgFileNameProperty, "CheckCircle.svg");
            Grid.SetColumn(resumeTourImage, 1);
            Grid.SetRow(resumeTourImage, 4);
            resumeTourImage.SetValue(SvgImageAdvanced.ImageHeightWidthProperty, AppStyles.DeviceIconSize15);
            resumeTourImage.SetBinding(VisualElement.OpacityProperty, new Binding("IsResumeTour", converter: booleanToOpacityConverter, converterParameter: "0.2"));
            resumeTourImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanResumeGuidedTour"));
            countProcessGrid.Children.Add(resumeTourImage);

            var resumeTourLabel = new ClickableLabelSimple
            {
                LineBreakMode = LineBreakMode.NoWrap,
                VerticalOptions = LayoutOptions.Center,
                Text = "Resume previous tour",
                Style = AppStyles.Size15TextStyle
            };
            Grid.SetRow(resumeTourLabel, 4);
            Grid.SetColumn(resumeTourLabel, 2);
            resumeTourLabel.SetBinding(ClickableLabelSimple.CommandProperty, new Binding("ResumeTourCommand", BindingMode.OneTime));
            resumeTourLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanResumeGuidedTour"));
            countProcessGrid.Children.Add(resumeTourLabel);

            var recountsSwitch = new YesNoSwitch { VerticalOptions = LayoutOptions.Center };
            recountsSwitch.SetBinding(Switch.IsToggledProperty, new Binding("DoPromptForRecounts", BindingMode.OneWayToSource));
            Grid.SetRow(recountsSwitch, 5);
            Grid.SetColumn(recountsSwitch, 0);
            countProcessGrid.Children.Add(recountsSwitch);

            var recountsLabel = new Label
            {
                Text = "Prompt for recounts",
                Style = AppStyles.Size16TextStyle,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.NoWrap
            };
            Grid.SetRow(recountsLabel, 5);
            Grid.SetColumn(recountsLabel, 1);
            Grid.SetColumnSpan(recountsLabel, 2);
            countProcessGrid.Children.Add(recountsLabel);

            var binLocationsSwitch = new YesNoSwitch
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 10, 0, 0)
            };
            binLocationsSwitch.SetBinding(Switch.IsToggledProperty, new Binding("DoPromptForBinLocations", BindingMode.OneWayToSource));
            Grid.SetRow(binLocationsSwitch, 6);
            Grid.SetColumn(binLocationsSwitch, 0);
            countProcessGrid.Children.Add(binLocationsSwitch);

            var binLocationsLabel = new Label
            {
                Text = "Prompt for bin locations",
                Style = AppStyles.Size16TextStyle,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.NoWrap,
                Margin = new Thickness(0, 10, 0, 0)
            };
            Grid.SetRow(binLocationsLabel, 6);
            Grid.SetColumn(binLocationsLabel, 1);
            Grid.SetColumnSpan(binLocationsLabel, 2);
            countProcessGrid.Children.Add(binLocationsLabel);

            // Covers the options while the file cannot be counted
            var disabledOverlay = new BoxView { BackgroundColor = AppColors.WhiteMediumTransparency };
            Grid.SetRow(disabledOverlay, 2);
            Grid.SetRowSpan(disabledOverlay, 5);
            Grid.SetColumnSpan(disabledOverlay, 3);
            disabledOverlay.SetBinding(VisualElement.IsVisibleProperty, new Binding("PhysicalInventoryViewModel.CanBeCounted", BindingMode.OneTime, invertedBooleanConverter));
            countProcessGrid.Children.Add(disabledOverlay);

            contentGrid.Children.Add(countProcessGrid);

            // Count sheet
            var countSheetGrid = new Grid
            {
                Padding = new Thickness(5),
                RowSpacing = 10,
                Margin = new Thickness(0, 10, 0, 0),
                BackgroundColor = Color.White
            };
            Grid.SetRow(countSheetGrid, 2);
            for (int i = 0; i < 4; i++)
            {
                countSheetGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            countSheetGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            countSheetGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var countSheetLabel = new Label
            {
                Text = "COUNT SHEET",
                Style = AppStyles.Size16TextStyle,
                TextColor = AppColors.BlueTims,
                LineBreakMode = LineBreakMode.NoWrap
            };
            Grid.SetRow(countSheetLabel, 0);
            Grid.SetColumn(countSheetLabel, 0);
            countSheetGrid.Children.Add(countSheetLabel);

            var refreshingIndicator = new ActivityIndicator
            {
                HeightRequest = AppStyles.DeviceIconSize18,
                WidthRequest = AppStyles.DeviceIconSize18,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(refreshingIndicator, 1);
            refreshingIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsRefreshing"));
            refreshingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("IsRefreshing"));
            countSheetGrid.Children.Add(refreshingIndicator);

            var itemListGrid = new ClickableGrid { RowSpacing = 2 };
            itemListGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemListGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            itemListGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            itemListGrid.SetValue(ClickableGrid.AnimationTypeProperty, AnimationType.BackgroundColor);
            Grid.SetRow(itemListGrid, 1);
            Grid.SetColumnSpan(itemListGrid, 2);
            itemListGrid.SetBinding(ClickableGrid.CommandProperty, new Binding("InventoryInquiryCommand", BindingMode.OneTime));

            var itemListLabel = new Label { Text = "View Item List", LineBreakMode = LineBreakMode.NoWrap };
            Grid.SetColumn(itemListLabel, 0);
            itemListGrid.Children.Add(itemListLabel);

            var itemListArrow = new SvgImageAdvanced
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                InputTransparent = true,
                Margin = new Thickness(0, 0, 10, 0)
            };
            Grid.SetColumn(itemListArrow, 1);
            itemListArrow.SetValue(SvgImageAdvanced.ImageHeightWidthProperty, AppStyles.DeviceIconSize18);
            itemListArrow.SetValue(SvgImageAdvanced.SvgFileNameProperty, "ArrowRightBlackThin.svg");
            itemListArrow.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsRefreshing", converter: invertedBooleanConverter));
            itemListGrid.Children.Add(itemListArrow);

            countSheetGrid.Children.Add(itemListGrid);

            var itemCountsGrid = new Grid { RowSpacing = 2 };
            itemCountsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemCountsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemCountsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemCountsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            itemCountsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Grid.SetRow(itemCountsGrid, 2);
            Grid.SetColumnSpan(itemCountsGrid, 2);

            var numberOfItemsLabel = new Label { Text = "Number of Items", LineBreakMode = LineBreakMode.NoWrap };
            Grid.SetColumn(numberOfItemsLabel, 0);
            itemCountsGrid.Children.Add(numberOfItemsLabel);

            var totalItemsLabel = new Label { Style = AppStyles.Size15TextStyle, TextColor = AppColors.Gray, LineBreakMode = LineBreakMode.NoWrap };
            Grid.SetColumn(totalItemsLabel, 0);
            Grid.SetRow(totalItemsLabel, 1);
            totalItemsLabel.SetBinding(Label.TextProperty, new Binding("TotalItems"));
            itemCountsGrid.Children.Add(totalItemsLabel);

            var downloadedItemsLabel = new Label { Style = AppStyles.Size15TextStyle, TextColor = AppColors.Gray, LineBreakMode = LineBreakMode.NoWrap };
            Grid.SetColumn(downloadedItemsLabel, 0);
            Grid.SetRow(downloadedItemsLabel, 2);
            downloadedItemsLabel.SetBinding(Label.TextProperty, new Binding("DownloadedItems"));
            itemCountsGrid.Children.Add(downloadedItemsLabel);

            var countedItemsLabel = new Label { Style = AppStyles.Size15TextStyle, TextColor = AppColors.Gray, LineBreakMode = LineBreakMode.NoWrap };
            Grid.SetColumn(countedItemsLabel, 0);
            Grid.SetRow(countedItemsLabel, 3);
            countedItemsLabel.SetBinding(Label.TextProperty, new Binding("CountedItems"));
            itemCountsGrid.Children.Add(countedItemsLabel);

            var refreshLabel = new ClickableLabelSimple
            {
                Style = AppStyles.Size20TextStyle,
                TextColor = AppColors.OrangeTims,
                LineBreakMode = LineBreakMode.NoWrap,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            refreshLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsRefreshing", converter: invertedBooleanConverter));
            Grid.SetColumn(refreshLabel, 1);
            Grid.SetRow(refreshLabel, 1);
            Grid.SetRowSpan(refreshLabel, 3);
            refreshLabel.Text = (string)GetStaticResource("RefreshIcon");
            refreshLabel.FontFamily = (string)GetStaticResource("FontAwesomeSolid");
            refreshLabel.Padding = new Thickness(0, 0, 10, 0);
            refreshLabel.SetBinding(ClickableLabelSimple.CommandProperty, new Binding("RefreshCommand", BindingMode.OneTime));
            itemCountsGrid.Children.Add(refreshLabel);

            countSheetGrid.Children.Add(itemCountsGrid);

            contentGrid.Children.Add(countSheetGrid);

            scrollView.Content = contentGrid;
            mainGrid.Children.Add(scrollView);

            var buttonGroup = new StandardButtonGroup { BackgroundColor = Color.White };
            Grid.SetRow(buttonGroup, 2);
            buttonGroup.SetValue(StandardButtonGroup.SaveButtonTextProperty, "BEGIN COUNTING");
            buttonGroup.SetValue(StandardButtonGroup.CancelButtonIsVisibleProperty, false);
            buttonGroup.SetBinding(VisualElement.IsVisibleProperty, new Binding("PhysicalInventoryViewModel.CanBeCounted", BindingMode.OneTime));
            buttonGroup.SetBinding(StandardButtonGroup.SaveButtonCommandProperty, new Binding("SaveCommand", BindingMode.OneTime));
            mainGrid.Children.Add(buttonGroup);

            Content = mainGrid;
        }
    }
}
