using System;
using System.Threading.Tasks;
using IxreVio.MobileCore.App;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.Authentication;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Views;
using Xamarin.Forms;

namespace IxreVio.Tims.Pages
{
    public partial class OrderLinePage : BaseContentPage
    {
        private FloatingSvgImageView OrderLineBarcodeScan;
        private OrderLineEditContentView OrderLineEdit;

        public OrderLinePage()
        {
            InitializeComponent();
        }

#if PAGE_COPY // members of another version of this page: their base members and helpers exist nowhere
        /// <summary>
        /// OnCoreAppPropertyChanged handles subscribing to the messages we need when the BaseContentPage's
        /// CoreApp property changes
        /// </summary>
        /// <param name="oldCoreApp">
        /// The old IMobileApp that was associated with this BaseContentPage
        /// </param>
        /// <param name="newCoreApp">
        /// The new IMobileApp that will be associated with this BaseContentPage
        /// </param>
        /// <returns>
        /// The Task the work is done on
        /// </returns>
        protected override async Task OnCoreAppPropertyChanged(IMobileApp oldCoreApp, IMobileApp newCoreApp)
        {
            if (oldCoreApp?.CurrentUser != null && oldCoreApp.CurrentLocation != null)
            {
                // Need to do only if the user and location have changed
                if (oldCoreApp.CurrentUser != newCoreApp?.CurrentUser || oldCoreApp.CurrentLocation.LocationId != newCoreApp.CurrentLocation.LocationId)
                {
                    // Unsubscribe from the old messages
                    MessengerService.Unsubscribe<string>(ViewModel, Messages.MessageConstants.SERVICE_ERROR);
                    MessengerService.Unsubscribe<string>(ViewModel, Messages.MessageConstants.NO_INTERNET_CONNECTION);
                }
            }

            await base.OnCoreAppPropertyChanged(oldCoreApp, newCoreApp);

            if (newCoreApp?.CurrentUser != null && newCoreApp.CurrentLocation != null)
            {
                // Need to do only if the user and location have changed
                if (oldCoreApp?.CurrentUser != newCoreApp.CurrentUser || oldCoreApp.CurrentLocation.LocationId != newCoreApp.CurrentLocation.LocationId)
                {
                    // Subscribe to the messages
                    MessengerService.Subscribe<string>(ViewModel, Messages.MessageConstants.SERVICE_ERROR, async (message) =>
                    {
                        // If the user is authenticated, close out the request, otherwise, they are not logged in
                        if (newCoreApp.CurrentUser != null)
                        {
                            await newCoreApp.HandleServiceError(message);
                        }
                        else
                        {
                            await newCoreApp.LogoutAsync();
                        }
                    });
                    MessengerService.Subscribe<string>(ViewModel, Messages.MessageConstants.NO_INTERNET_CONNECTION, async (message) => await newCoreApp.HandleNoInternetConnection(message));
                }
            }
        }

        public Task InvalidateScanableCheck()
        {
            AppSpecificOrderDetailViewModelHelper.ViewModel = ViewModel;
            AppSpecificOrderDetailViewModelHelper.ResetScanableCheck();

            return Task.FromResult(0);
        }

        public async Task ValidateScanableStatus()
        {
            AppSpecificOrderDetailViewModelHelper.ViewModel = ViewModel;

            if (!await AppSpecificOrderDetailViewModelHelper.CheckScanningIsPossible())
            {
                OrderLineBarcodeScan.IsVisible = false;
            }
        }

        public async Task ResetViews()
        {
            await ViewModel.OrderLineViewModel.ResetMeasurements(OrderLineEdit);
        }
#endif

        private static IValueConverter GetConverter(string key)
        {
            return (IValueConverter)Application.Current.Resources[key];
        }

        private void InitializeComponent()
        {
            Visual = VisualMarker.Material;

            // Page layout
            var pageGrid = new Grid { RowSpacing = 0 };
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
            pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var navigationBar = new StandardNavigationBar();
            Grid.SetRow(navigationBar, 0);
            pageGrid.Children.Add(navigationBar);

            var criteriaBar = new CustomerCriteriaInformationBar();
            Grid.SetRow(criteriaBar, 1);
            pageGrid.Children.Add(criteriaBar);

            var scrollView = new ScrollView { Padding = new Thickness(5, 0, 5, 0) };
            Grid.SetRow(scrollView, 2);
            Grid.SetRowSpan(scrollView, 2);

            var detailGrid = new Grid { RowSpacing = 0 };
            for (var row = 0; row < 8; row++)
            {
                detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            detailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            // Part number and description
            var supplierPartLabel = new Label
            {
                Margin = new Thickness(0, 5, 0, 0),
                Style = AppStyles.Size18BoldTextStyle
            };
            supplierPartLabel.SetBinding(Label.TextProperty, "OrderLineViewModel.SupplierPart");
            Grid.SetRow(supplierPartLabel, 0);
            Grid.SetColumn(supplierPartLabel, 0);
            Grid.SetColumnSpan(supplierPartLabel, 2);
            detailGrid.Children.Add(supplierPartLabel);

            var descriptionLabel = new Label
            {
                Margin = new Thickness(0, 5, 0, 0),
                Style = AppStyles.Size16TextStyle,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            descriptionLabel.SetBinding(Label.TextProperty, "OrderLineViewModel.Description");
            descriptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("OrderLineViewModel.Description", converter: GetConverter("StringToVisibilityConverter")));
            Grid.SetColumn(descriptionLabel, 0);
            Grid.SetRow(descriptionLabel, 1);
            detailGrid.Children.Add(descriptionLabel);

            var noDescriptionLabel = new Label
            {
                Margin = new Thickness(0, 5, 0, 0),
                Text = "No description provided",
                Style = AppStyles.Size16TextStyle,
                TextColor = AppColors.GrayDark
            };
            noDescriptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("OrderLineViewModel.Description", converter: GetConverter("InvertedStringToVisibilityConverter")));
            Grid.SetColumn(noDescriptionLabel, 0);
            Grid.SetRow(noDescriptionLabel, 1);
            detailGrid.Children.Add(noDescriptionLabel);

            // Comment and pickup reason icons
            var iconStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                Margin = new Thickness(0, 5, 0, 0)
            };
            Grid.SetRow(iconStack, 0);
            Grid.SetColumn(iconStack, 1);
            Grid.SetRowSpan(iconStack, 2);

            var commentIcon = new ClickableNotificationIcon();
            commentIcon.SetValue(ClickableNotificationIcon.ImageNameProperty, "CommentBlue.svg");
            commentIcon.SetBinding(ClickableNotificationIcon.CountProperty, "CommentCount");
            commentIcon.SetBinding(ClickableNotificationIcon.CommandProperty, "CommentCommand");
            iconStack.Children.Add(commentIcon);

            var pickupReasonIcon = new ClickableNotificationIcon();
            pickupReasonIcon.SetValue(ClickableNotificationIcon.ImageNameProperty, "DeliveryTruckBlue.svg");
            pickupReasonIcon.SetBinding(ClickableNotificationIcon.CommandProperty, "PickupReasonsCommand");
            pickupReasonIcon.SetBinding(VisualElement.IsVisibleProperty, "PickupReasonIsVisible");
            pickupReasonIcon.SetBinding(ClickableNotificationIcon.CountProperty, new Binding("OrderLineViewModel.PickupReasonCode", converter: GetConverter("PickupReasonCodeToIntConverter")));
            pickupReasonIcon.SetBinding(VisualElement.OpacityProperty, new Binding("OrderLineViewModel.PickupReasonCodeRequirement", converter: GetConverter("PickupReasonCodeRequirementToOpacityConverter")));
            pickupReasonIcon.SetBinding(VisualElement.IsEnabledProperty, new Binding("OrderLineViewModel.PickupReasonCodeRequirement", converter: GetConverter("PickupReasonCodeRequirementToIsEnabledConverter")));
            iconStack.Children.Add(pickupReasonIcon);

            detailGrid.Children.Add(iconStack);

            // Price refresh indicator
            var refreshingStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                Margin = new Thickness(0, 5, 0, 0)
            };
            Grid.SetRow(refreshingStack, 2);
            Grid.SetColumn(refreshingStack, 0);
            Grid.SetColumnSpan(refreshingStack, 2);
            refreshingStack.SetBinding(VisualElement.IsVisibleProperty, new Binding("OrderLineViewModel.IsPriceValid", converter: GetConverter("InvertedBooleanConverter")));

            var refreshingLabel = new Label
            {
                Text = "Refreshing price and availability",
                Style = AppStyles.Size16TextStyle,
                TextColor = AppColors.Gray
            };
            refreshingStack.Children.Add(refreshingLabel);

            var refreshingIndicator = new ActivityIndicator
            {
                HeightRequest = AppStyles.DeviceIconSize15,
                WidthRequest = AppStyles.DeviceIconSize15
            };
            refreshingIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("OrderLineViewModel.IsPriceValid", converter: GetConverter("InvertedBooleanConverter")));
            refreshingStack.Children.Add(refreshingIndicator);

            detailGrid.Children.Add(refreshingStack);

            // Price, cost and gross margin
            var priceGrid = new Grid
            {
                ColumnSpacing = 4,
                RowSpacing = 2,
                Margin = new Thickness(0, 5, 0, 0)
            };
            priceGrid.SetBinding(VisualElement.IsVisibleProperty, "OrderLineViewModel.IsPriceValid");
            Grid.SetRow(priceGrid, 2);
            Grid.SetColumn(priceGrid, 0);
            Grid.SetColumnSpan(priceGrid, 2);
            priceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            priceGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            priceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            priceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            priceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            priceGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var priceCaptionLabel = new Label
            {
                Text = "Price",
                Style = AppStyles.Size16TextStyle,
                TextColor = AppColors.Gray
            };
            priceCaptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowLocationPrice", BindingMode.OneTime));
            Grid.SetRow(priceCaptionLabel, 0);
            Grid.SetColumn(priceCaptionLabel, 0);
            priceGrid.Children.Add(priceCaptionLabel);

            var priceLabel = new Label { Style = AppStyles.Size16TextStyle };
            priceLabel.SetBinding(Label.TextProperty, "OrderLineViewModel.LocationPrice");
            priceLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowLocationPrice", BindingMode.OneTime));
            Grid.SetRow(priceLabel, 0);
            Grid.SetColumn(priceLabel, 1);
            priceGrid.Children.Add(priceLabel);

            var costCaptionLabel = new Label
            {
                Text = "Cost",
                Style = AppStyles.Size16TextStyle,
                TextColor = AppColors.Gray
            };
            costCaptionLabel.SetBinding(VisualElement.IsVisibleProperty, "CanViewCost");
            Grid.SetRow(costCaptionLabel, 1);
            Grid.SetColumn(costCaptionLabel, 0);
            priceGrid.Children.Add(costCaptionLabel);

            var costLabel = new Label { Style = AppStyles.Size16TextStyle };
            costLabel.SetBinding(Label.TextProperty, "OrderLineViewModel.Cost");
            costLabel.SetBinding(VisualElement.IsVisibleProperty, "CanViewCost");
            Grid.SetRow(costLabel, 1);
            Grid.SetColumn(costLabel, 1);
            priceGrid.Children.Add(costLabel);

            var marginCaptionLabel = new Label
            {
                Text = "GM",
                Style = AppStyles.Size16TextStyle,
                TextColor = AppColors.Gray,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(20, 0, 0, 0)
            };
            Grid.SetRow(marginCaptionLabel, 0);
            Grid.SetColumn(marginCaptionLabel, 2);
            Grid.SetRowSpan(marginCaptionLabel, 2);
            priceGrid.Children.Add(marginCaptionLabel);

            var marginLabel = new Label
            {
                Style = AppStyles.Size16TextStyle,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 5, 0)
            };
            marginLabel.SetBinding(Label.TextProperty, "OrderLineViewModel.GrossMargin");
            Grid.SetRow(marginLabel, 0);
            Grid.SetColumn(marginLabel, 3);
            Grid.SetRowSpan(marginLabel, 2);
            priceGrid.Children.Add(marginLabel);

            detailGrid.Children.Add(priceGrid);

            // Quantity available
            var quantityStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5,
                Margin = new Thickness(0, 2, 0, 0)
            };
            Grid.SetRow(quantityStack, 3);
            Grid.SetColumn(quantityStack, 0);
            Grid.SetColumnSpan(quantityStack, 2);
            quantityStack.SetBinding(VisualElement.IsVisibleProperty, "OrderLineViewModel.IsQuantityControlled");

            var quantityCaptionLabel = new Label
            {
                Text = "Qty available",
                Style = AppStyles.Size16TextStyle,
                TextColor = AppColors.Gray
            };
            quantityCaptionLabel.SetBinding(VisualElement.IsVisibleProperty, "OrderLineViewModel.IsPriceValid");
            quantityStack.Children.Add(quantityCaptionLabel);

            var quantityLabel = new Label { Style = AppStyles.Size16TextStyle };
            quantityLabel.SetBinding(Label.TextProperty, "OrderLineViewModel.QuantityAvailable");
            quantityLabel.SetBinding(VisualElement.IsVisibleProperty, "OrderLineViewModel.IsPriceValid");
            quantityStack.Children.Add(quantityLabel);

            detailGrid.Children.Add(quantityStack);

            // Order line editing
            var orderLineEditView = new OrderLineEditContentView { Margin = new Thickness(0, 10, 0, 0) };
            OrderLineEdit = orderLineEditView;
            orderLineEditView.SetBinding(OrderLineEditContentView.ViewModelProperty, "OrderLineViewModel");
            Grid.SetRow(orderLineEditView, 6);
            Grid.SetColumn(orderLineEditView, 0);
            Grid.SetColumnSpan(orderLineEditView, 2);
            detailGrid.Children.Add(orderLineEditView);

            // Total
            var totalGrid = new Grid
            {
                ColumnSpacing = 0,
                Margin = new Thickness(0, 10, 0, 10)
            };
            Grid.SetRow(totalGrid, 7);
            Grid.SetColumn(totalGrid, 0);
            Grid.SetColumnSpan(totalGrid, 2);
            totalGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            totalGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var totalCaptionLabel = new Label
            {
                Text = "Total",
                HorizontalOptions = LayoutOptions.End,
                Style = AppStyles.Size19BoldTextStyle
            };
            Grid.SetColumn(totalCaptionLabel, 0);
            totalGrid.Children.Add(totalCaptionLabel);

            var totalLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Style = AppStyles.Size19TextStyle
            };
            totalLabel.SetBinding(Label.TextProperty, "OrderLineViewModel.CustomerPortion");
            totalLabel.SetBinding(VisualElement.IsVisibleProperty, "OrderLineViewModel.IsPriceValid");
            Grid.SetColumn(totalLabel, 1);
            totalGrid.Children.Add(totalLabel);

            var totalIndicator = new ActivityIndicator
            {
                HeightRequest = AppStyles.DeviceIconSize20,
                WidthRequest = AppStyles.DeviceIconSize20,
                HorizontalOptions = LayoutOptions.End
            };
            totalIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("OrderLineViewModel.IsPriceValid", converter: GetConverter("InvertedBooleanConverter")));
            totalIndicator.SetBinding(ActivityIndicator.IsRunningProperty, new Binding("OrderLineViewModel.IsPriceValid", converter: GetConverter("InvertedBooleanConverter")));
            Grid.SetColumn(totalIndicator, 1);
            totalGrid.Children.Add(totalIndicator);

            detailGrid.Children.Add(totalGrid);

            scrollView.Content = detailGrid;
            pageGrid.Children.Add(scrollView);

            // Save and cancel buttons
            var buttonGroup = new StandardButtonGroup();
            Grid.SetRow(buttonGroup, 4);
            buttonGroup.SetBinding(StandardButtonGroup.CancelButtonCommandProperty, "BackCommand");
            buttonGroup.SetBinding(StandardButtonGroup.SaveButtonCommandProperty, "SaveCommand");
            pageGrid.Children.Add(buttonGroup);

            // Barcode scanning button
            OrderLineBarcodeScan = new FloatingSvgImageView
            {
                StyleId = "OrderLineBarcodeScan",
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(OrderLineBarcodeScan, 3);
            Grid.SetRowSpan(OrderLineBarcodeScan, 2);
            OrderLineBarcodeScan.SetBinding(ClickableSvgImageView.SvgFileNameProperty, "OrderLineViewModel.BarcodeScanningImage");
            OrderLineBarcodeScan.SetBinding(ClickableSvgImageView.CommandProperty, "ScanCommand");
            OrderLineBarcodeScan.SetBinding(VisualElement.IsVisibleProperty, "OrderLineViewModel.CanCollectTrackingInformation");
            pageGrid.Children.Add(OrderLineBarcodeScan);

            Content = pageGrid;
        }
    }
}
