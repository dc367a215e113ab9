/*
 * Builds the order page's layout in code as one root grid of stacked rows: header, totals, order
 * lines, floating icons and buttons. Nearly every control takes its text, visibility and commands
 * from bindings on the page's binding context, and converters are fetched by key.
 */
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.Views;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderPage : BaseContentPage
    {
        /// <summary>
        /// Both date labels sit in header row 1, column 0, and their visibility binds to IsQuote,
        /// one label through the inverting converter, so only one shows at a time.
        /// </summary>
        private ClickableLabelSimple ShipDateLabel;
        private ClickableLabelSimple QuoteExpirationDateLabel;
        private Grid PurchaseOrderGrid;
        private FloatingSvgImageView LineAddIcon;
        /// <summary>
        /// The pickers are hidden and placed in the root grid without a row, binding their dates to
        /// ShipDate and QuoteExpirationDate.
        /// </summary>
        private CustomDatePicker ShipDatePicker;
        private CustomDatePicker QuoteExpirationDatePicker;

        private void InitializeComponent()
        {
            Visual = VisualMarker.Material;

            var rootGrid = new Grid { RowSpacing = 0 };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var navigationBar = new StandardNavigationBar();
            Grid.SetRow(navigationBar, 0);
            rootGrid.Children.Add(navigationBar);

            var customerBar = new InteractiveCustomerCriteriaInformationBar();
            Grid.SetRow(customerBar, 1);
            Grid.SetColumn(customerBar, 0);
            rootGrid.Children.Add(customerBar);

            // Header
            var headerGrid = new Grid();
            Grid.SetRow(headerGrid, 2);
            headerGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("ShowHeader"));
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            ShipDateLabel = new ClickableLabelSimple
            {
                Margin = new Thickness(5, 2, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(ShipDateLabel, 1);
            Grid.SetColumn(ShipDateLabel, 0);
            ShipDateLabel.SetBinding(Label.TextProperty, new Binding("OrderViewModel.ShipDateWithPrompt"));
            ShipDateLabel.SetBinding(ClickableLabelSimple.CommandProperty, new Binding("ShipDateCommand"));
            ShipDateLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("OrderViewModel.IsQuote", converter: GetStaticResource<IValueConverter>("InvertedBooleanConverter")));
            headerGrid.Children.Add(ShipDateLabel);

            QuoteExpirationDateLabel = new ClickableLabelSimple
            {
                Margin = new Thickness(5, 2, 0, 0),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(QuoteExpirationDateLabel, 1);
            Grid.SetColumn(QuoteExpirationDateLabel, 0);
            QuoteExpirationDateLabel.SetBinding(Label.TextProperty, new Binding("OrderViewModel.QuoteExpirationDateWithPrompt"));
            QuoteExpirationDateLabel.SetBinding(ClickableLabelSimple.CommandProperty, new Binding("QuoteExpirationDateCommand"));
            QuoteExpirationDateLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("OrderViewModel.IsQuote"));
            QuoteExpirationDateLabel.TextColor = AppColors.OrangeTims;
            headerGrid.Children.Add(QuoteExpirationDateLabel);

            var quoteExpiredIcon = new ClickableSvgImageView { VerticalOptions = LayoutOptions.Center };
            Grid.SetRow(quoteExpiredIcon, 1);
            Grid.SetColumn(quoteExpiredIcon, 1);
            quoteExpiredIcon.SetValue(ClickableSvgImageView.SvgFileNameProperty, "WarningOrange.svg");
            quoteExpiredIcon.SetValue(ClickableSvgImageView.ImageWidthProperty, AppStyles.DeviceIconSize25);
            quoteExpiredIcon.SetValue(ClickableSvgImageView.ImageHeightProperty, AppStyles.DeviceIconSize25);
            quoteExpiredIcon.SetBinding(ClickableSvgImageView.CommandProperty, new Binding("QuoteIsExpiredCommand"));
            quoteExpiredIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsQuoteExpired"));
            headerGrid.Children.Add(quoteExpiredIcon);

            var commentIcon = new ClickableNotificationIcon();
            commentIcon.SetValue(ClickableNotificationIcon.ImageNameProperty, "CommentBlue.svg");
            Grid.SetRow(commentIcon, 1);
            Grid.SetColumn(commentIcon, 3);
            commentIcon.Margin = new Thickness(0, 2, 5, 0);
            commentIcon.HorizontalOptions = LayoutOptions.End;
            commentIcon.VerticalOptions = LayoutOptions.Start;
            commentIcon.SetBinding(ClickableNotificationIcon.CountProperty, new Binding("CommentCount"));
            commentIcon.SetBinding(ClickableView<AbsoluteLayout>.CommandProperty, new Binding("CommentCommand"));
            commentIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("OrderViewModel.IsNewWarehouseTransfer", BindingMode.OneTime, GetStaticResource<IValueConverter>("InvertedBooleanConverter")));
            headerGrid.Children.Add(commentIcon);

            var noteIcon = new ClickableNotificationIcon();
            noteIcon.SetValue(ClickableNotificationIcon.ImageNameProperty, "NotesBlue.svg");
            Grid.SetRow(noteIcon, 1);
            Grid.SetColumn(noteIcon, 4);
            noteIcon.Margin = new Thickness(0, 2, 5, 0);
            noteIcon.HorizontalOptions = LayoutOptions.End;
            noteIcon.VerticalOptions = LayoutOptions.Start;
            noteIcon.SetBinding(ClickableNotificationIcon.CountProperty, new Binding("NoteCount"));
            noteIcon.SetBinding(ClickableView<AbsoluteLayout>.CommandProperty, new Binding("NoteCommand"));
            noteIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanViewNotes"));
            headerGrid.Children.Add(noteIcon);

            var pickupReasonsIcon = new ClickableNotificationIcon();
            pickupReasonsIcon.SetValue(ClickableNotificationIcon.ImageNameProperty, "DeliveryTruckBlue.svg");
            Grid.SetRow(pickupReasonsIcon, 1);
            Grid.SetColumn(pickupReasonsIcon, 5);
            pickupReasonsIcon.Margin = new Thickness(0, 2, 5, 0);
            pickupReasonsIcon.HorizontalOptions = LayoutOptions.End;
            pickupReasonsIcon.VerticalOptions = LayoutOptions.Start;
            pickupReasonsIcon.SetBinding(ClickableNotificationIcon.CountProperty, new Binding("PickupReasonsCount"));
            pickupReasonsIcon.SetBinding(ClickableView<AbsoluteLayout>.CommandProperty, new Binding("PickupReasonsCommand"));
            pickupReasonsIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("PickupReasonsCount", converter: GetStaticResource<IValueConverter>("IntToBooleanConverter")));
            headerGrid.Children.Add(pickupReasonsIcon);

            // Purchase order, gas purchase order and release number
            PurchaseOrderGrid = new Grid
            {
                ColumnSpacing = 10,
                Margin = new Thickness(5, 2, 5, 0)
            };
            Grid.SetRow(PurchaseOrderGrid, 2);
            Grid.SetColumn(PurchaseOrderGrid, 0);
            Grid.SetColumnSpan(PurchaseOrderGrid, 6);
            PurchaseOrderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            PurchaseOrderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            PurchaseOrderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            PurchaseOrderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            PurchaseOrderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            PurchaseOrderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var purchaseOrderLabel = new Label
            {
                Text = "P/O",
                Style = AppStyles.Size16TextStyle,
                VerticalOptions = LayoutOptions.Center,
                TextColor = AppColors.Gray
            };
            Grid.SetRow(purchaseOrderLabel, 0);
            Grid.SetColumn(purchaseOrderLabel, 0);
            PurchaseOrderGrid.Children.Add(purchaseOrderLabel);

            var purchaseOrderEntry = new CUEntry();
            Grid.SetRow(purchaseOrderEntry, 0);
            Grid.SetColumn(purchaseOrderEntry, 1);
            purchaseOrderEntry.SetBinding(Entry.PlaceholderProperty, new Binding("OrderViewModel.IsPurchaseOrderRequired", converter: GetStaticResource<IValueConverter>("PurchaseOrderRequiredToTextConverter")));
            purchaseOrderEntry.SetValue(CUEntry.IsUppercaseProperty, true);
            purchaseOrderEntry.SetBinding(Entry.PlaceholderColorProperty, new Binding("OrderViewModel.IsPurchaseOrderRequired", converter: GetStaticResource<IValueConverter>("PurchaseOrderRequiredToTextColorConverter")));
            purchaseOrderEntry.SetBinding(Entry.TextProperty, new Binding("PurchaseOrder"));
            purchaseOrderEntry.VerticalOptions = LayoutOptions.Center;
            purchaseOrderEntry.SetValue(CUEntry.MaxCharactersProperty, CoreConstants.PurchaseOrderNumberLengthNullable);
            purchaseOrderEntry.SetBinding(VisualElement.IsEnabledProperty, new Binding("CanEnterPurchaseOrder", BindingMode.OneTime));
            PurchaseOrderGrid.Children.Add(purchaseOrderEntry);

            var purchaseOrderWarningIcon = new ClickableSvgImageView
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(purchaseOrderWarningIcon, 0);
            Grid.SetColumn(purchaseOrderWarningIcon, 1);
            purchaseOrderWarningIcon.SetValue(ClickableSvgImageView.SvgFileNameProperty, "WarningOrange.svg");
            purchaseOrderWarningIcon.SetValue(ClickableSvgImageView.ImageWidthProperty, AppStyles.DeviceIconSize25);
            purchaseOrderWarningIcon.SetValue(ClickableSvgImageView.ImageHeightProperty, AppStyles.DeviceIconSize25);
            purchaseOrderWarningIcon.SetBinding(VisualElement.OpacityProperty, new Binding("PurchaseOrderWarningImageOpacity"));
            purchaseOrderWarningIcon.SetBinding(ClickableSvgImageView.CommandProperty, new Binding("PurchaseOrderInvalidCommand"));
            PurchaseOrderGrid.Children.Add(purchaseOrderWarningIcon);

            var purchaseOrderSearchIcon = new ClickableSvgImageView
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(purchaseOrderSearchIcon, 0);
            Grid.SetColumn(purchaseOrderSearchIcon, 2);
            purchaseOrderSearchIcon.SetValue(ClickableSvgImageView.SvgFileNameProperty, "SearchOrange.svg");
            purchaseOrderSearchIcon.SetValue(ClickableSvgImageView.ImageWidthProperty, AppStyles.DeviceIconSize20);
            purchaseOrderSearchIcon.SetValue(ClickableSvgImageView.ImageHeightProperty, AppStyles.DeviceIconSize20);
            purchaseOrderSearchIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanSelectPurchaseOrder"));
            purchaseOrderSearchIcon.SetBinding(ClickableSvgImageView.CommandProperty, new Binding("SelectPurchaseOrderCommand"));
            PurchaseOrderGrid.Children.Add(purchaseOrderSearchIcon);

            var gasPurchaseOrderLabel = new Label
            {
                Text = "Gas P/O",
                Style = AppStyles.Size16TextStyle,
                VerticalOptions = LayoutOptions.Center,
                TextColor = AppColors.Gray
            };
            Grid.SetRow(gasPurchaseOrderLabel, 1);
            Grid.SetColumn(gasPurchaseOrderLabel, 0);
            gasPurchaseOrderLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("OrderViewModel.IsPurchaseOrderTrackingActivated"));
            PurchaseOrderGrid.Children.Add(gasPurchaseOrderLabel);

            var gasPurchaseOrderEntry = new CUEntry();
            Grid.SetRow(gasPurchaseOrderEntry, 1);
            Grid.SetColumn(gasPurchaseOrderEntry, 1);
            gasPurchaseOrderEntry.SetBinding(Entry.PlaceholderProperty, new Binding("OrderViewModel.IsGasPurchaseOrderRequired", converter: GetStaticResource<IValueConverter>("GasPurchaseOrderRequiredToTextConverter")));
            gasPurchaseOrderEntry.SetBinding(VisualElement.IsVisibleProperty, new Binding("OrderViewModel.IsPurchaseOrderTrackingActivated"));
            gasPurchaseOrderEntry.SetValue(CUEntry.IsUppercaseProperty, true);
            gasPurchaseOrderEntry.SetBinding(VisualElement.IsEnabledProperty, new Binding("CanEnterPurchaseOrder", BindingMode.OneTime));
            gasPurchaseOrderEntry.SetBinding(Entry.PlaceholderColorProperty, new Binding("OrderViewModel.IsGasPurchaseOrderRequired", converter: GetStaticResource<IValueConverter>("PurchaseOrderRequiredToTextColorConverter")));
            gasPurchaseOrderEntry.SetBinding(Entry.TextProperty, new Binding("GasPurchaseOrder"));
            gasPurchaseOrderEntry.VerticalOptions = LayoutOptions.Center;
            gasPurchaseOrderEntry.SetValue(CUEntry.MaxCharactersProperty, CoreConstants.PurchaseOrderNumberLengthNullable);
            PurchaseOrderGrid.Children.Add(gasPurchaseOrderEntry);

            var gasPurchaseOrderWarningIcon = new ClickableSvgImageView
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(gasPurchaseOrderWarningIcon, 1);
            Grid.SetColumn(gasPurchaseOrderWarningIcon, 1);
            gasPurchaseOrderWarningIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("OrderViewModel.IsPurchaseOrderTrackingActivated"));
            gasPurchaseOrderWarningIcon.SetValue(ClickableSvgImageView.SvgFileNameProperty, "WarningOrange.svg");
            gasPurchaseOrderWarningIcon.SetValue(ClickableSvgImageView.ImageWidthProperty, AppStyles.DeviceIconSize25);
            gasPurchaseOrderWarningIcon.SetValue(ClickableSvgImageView.ImageHeightProperty, AppStyles.DeviceIconSize25);
            gasPurchaseOrderWarningIcon.SetBinding(VisualElement.OpacityProperty, new Binding("GasPurchaseOrderWarningImageOpacity"));
            gasPurchaseOrderWarningIcon.SetBinding(ClickableSvgImageView.CommandProperty, new Binding("GasPurchaseOrderInvalidCommand"));
            PurchaseOrderGrid.Children.Add(gasPurchaseOrderWarningIcon);

            var gasPurchaseOrderSearchIcon = new ClickableSvgImageView
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetRow(gasPurchaseOrderSearchIcon, 1);
            Grid.SetColumn(gasPurchaseOrderSearchIcon, 2);
            gasPurchaseOrderSearchIcon.SetValue(ClickableSvgImageView.SvgFileNameProperty, "SearchOrange.svg");
            gasPurchaseOrderSearchIcon.SetValue(ClickableSvgImageView.ImageWidthProperty, AppStyles.DeviceIconSize20);
            gasPurchaseOrderSearchIcon.SetValue(ClickableSvgImageView.ImageHeightProperty, AppStyles.DeviceIconSize20);
            gasPurchaseOrderSearchIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanSelectGasPurchaseOrder"));
            gasPurchaseOrderSearchIcon.SetBinding(ClickableSvgImageView.CommandProperty, new Binding("SelectGasPurchaseOrderCommand"));
            PurchaseOrderGrid.Children.Add(gasPurchaseOrderSearchIcon);

            var releaseNumberLabel = new Label
            {
                Text = "Release #",
                Style = AppStyles.Size16TextStyle,
                VerticalOptions = LayoutOptions.Center,
                TextColor = AppColors.Gray
            };
            Grid.SetRow(releaseNumberLabel, 2);
            Grid.SetColumn(releaseNumberLabel, 0);
            PurchaseOrderGrid.Children.Add(releaseNumberLabel);

            var releaseNumberEntry = new CUEntry
            {
                Placeholder = "Enter release number",
                PlaceholderColor = AppColors.GrayLight,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetRow(releaseNumberEntry, 2);
            Grid.SetColumn(releaseNumberEntry, 1);
            releaseNumberEntry.SetValue(CUEntry.IsUppercaseProperty, true);
            releaseNumberEntry.SetBinding(Entry.TextProperty, new Binding("OrderViewModel.ReleaseNumber"));
            releaseNumberEntry.SetValue(CUEntry.MaxCharactersProperty, CoreConstants.ReleaseNumberLengthNullable);
            PurchaseOrderGrid.Children.Add(releaseNumberEntry);

            headerGrid.Children.Add(PurchaseOrderGrid);
            rootGrid.Children.Add(headerGrid);

            // Tax code and total
            var totalsGrid = new Grid
            {
                Margin = new Thickness(0, 0, 5, 0),
                ColumnSpacing = 0
            };
            Grid.SetRow(totalsGrid, 3);
            Grid.SetColumn(totalsGrid, 0);
            totalsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            totalsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            totalsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var taxCodeLabel = new ClickableLabelSimple
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5, 0, 0, 0)
            };
            Grid.SetRow(taxCodeLabel, 0);
            Grid.SetColumn(taxCodeLabel, 0);
            taxCodeLabel.SetBinding(Label.TextProperty, new Binding("TaxCodeButtonText"));
            taxCodeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTaxCodeChangingActivated"));
            taxCodeLabel.SetBinding(Label.TextColorProperty, new Binding("IsTaxCodeChangingEnabled", converter: GetStaticResource<IValueConverter>("IsEnabledToColorConverter")));
            taxCodeLabel.SetBinding(ClickableLabelSimple.CommandProperty, new Binding("SelectTaxCodeCommand"));
            taxCodeLabel.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsTaxCodeChangingEnabled"));
            totalsGrid.Children.Add(taxCodeLabel);

            var totalLayout = new ClickableStackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 5
            };
            Grid.SetRow(totalLayout, 0);
            Grid.SetColumn(totalLayout, 1);
            totalLayout.SetBinding(ClickableStackLayout.CommandProperty, new Binding("TotalDisclaimerCommand"));

            var totalLabel = new Label { VerticalOptions = LayoutOptions.Center };
            totalLabel.SetBinding(Label.TextProperty, new Binding("EstimatedLineTotal"));
            totalLayout.Children.Add(totalLabel);

            var totalInformationImage = new SvgImageAdvanced
            {
                HeightRequest = AppStyles.DeviceIconSize15,
                WidthRequest = AppStyles.DeviceIconSize15,
                VerticalOptions = LayoutOptions.Center
            };
            totalInformationImage.SetValue(SvgImageAdvanced.SvgFileNameProperty, "InformationOrange.svg");
            totalLayout.Children.Add(totalInformationImage);

            totalsGrid.Children.Add(totalLayout);
            rootGrid.Children.Add(totalsGrid);

            // Order lines
            var orderLineList = new CUListView { Margin = new Thickness(2) };
            orderLineList.SetBinding(ListView.ItemsSourceProperty, new Binding("OrderViewModel.OrderLineViewModels"));
            Grid.SetRow(orderLineList, 4);
            Grid.SetColumn(orderLineList, 0);
            Grid.SetRowSpan(orderLineList, 3);
            orderLineList.ItemTemplate = GetStaticResource<DataTemplate>("OrderLineDataTemplateSelector");
            rootGrid.Children.Add(orderLineList);

            LineAddIcon = new FloatingSvgImageView { Margin = new Thickness(0, 0, 10, 0) };
            Grid.SetRow(LineAddIcon, 5);
            LineAddIcon.SetValue(ClickableSvgImageView.SvgFileNameProperty, "AddCircle.svg");
            LineAddIcon.SetBinding(ClickableSvgImageView.CommandProperty, new Binding("AddLineCommand"));
            LineAddIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("SuspendedCustomerStopEntry", converter: GetStaticResource<IValueConverter>("InvertedBooleanConverter")));
            rootGrid.Children.Add(LineAddIcon);

            var buttonGroup = new StandardButtonGroup();
            Grid.SetRow(buttonGroup, 7);
            buttonGroup.SetValue(StandardButtonGroup.SaveButtonTextProperty, "SUBMIT");
            buttonGroup.SetBinding(StandardButtonGroup.CancelButtonCommandProperty, new Binding("BackCommand"));
            buttonGroup.SetBinding(StandardButtonGroup.SaveButtonCommandProperty, new Binding("SaveCommand"));
            rootGrid.Children.Add(buttonGroup);

            var stageCylindersIcon = new FloatingSvgImageView
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center
            };
            Grid.SetRow(stageCylindersIcon, 6);
            Grid.SetRowSpan(stageCylindersIcon, 2);
            stageCylindersIcon.SetValue(ClickableSvgImageView.SvgFileNameProperty, "StageCylindersCircle.svg");
            stageCylindersIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("AllowCylinderStaging"));
            stageCylindersIcon.SetBinding(ClickableSvgImageView.CommandProperty, new Binding("StageCylindersCommand"));
            rootGrid.Children.Add(stageCylindersIcon);

            ShipDatePicker = new CustomDatePicker { IsVisible = false };
            ShipDatePicker.SetBinding(DatePicker.DateProperty, new Binding("ShipDate"));
            rootGrid.Children.Add(ShipDatePicker);

            QuoteExpirationDatePicker = new CustomDatePicker { IsVisible = false };
            QuoteExpirationDatePicker.SetBinding(DatePicker.DateProperty, new Binding("QuoteExpirationDate"));
            rootGrid.Children.Add(QuoteExpirationDatePicker);

            Content = rootGrid;
        }

        /// <summary>
        /// Page resources win over application resources; a missing key or a value that is not a T
        /// yields null.
        /// </summary>
        private T GetStaticResource<T>(string key) where T : class
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value as T;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as T;
            }

            return null;
        }
    }
}
