/*
 * Builds the customer detail page in code: a navigation bar above a scroll view holding a tappable
 * customer header with collapsible details, then account inquiry and action panels. Elements bind
 * to properties and commands on the page's binding context, and optional rows hide through the
 * string-to-visibility converter.
 */
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Converters;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerDetailPage : BaseContentPage
    {
        private void InitializeComponent()
        {
            IValueConverter showHideToRotationConverter = FindConverter("ShowHideToRotationConverter");
            IValueConverter stringToVisibilityConverter = FindConverter("StringToVisibilityConverter");

            Visual = VisualMarker.Material;
            BackgroundColor = AppColors.GrayVeryLight;

            // Page frame: navigation bar above a scrolling body
            var rootGrid = new Grid { RowSpacing = 0 };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var navigationBar = new StandardNavigationBar();
            Place(rootGrid, navigationBar, 0, 0);

            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 1);

            var bodyGrid = new Grid { RowSpacing = 0 };
            bodyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            bodyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            bodyGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Customer header, tapping it shows or hides the details
            var headerGrid = new ClickableGrid();
            Grid.SetRow(headerGrid, 0);
            headerGrid.RowSpacing = 2;
            headerGrid.SetBinding(ClickableGrid.CommandProperty, "ShowHideCustomerDetailsCommand");
            headerGrid.BackgroundColor = AppColors.White;
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var nameLabel = new Label { Margin = new Thickness(5, 2, 5, 0) };
            nameLabel.SetBinding(Label.TextProperty, new Binding("CustomerViewModel.FormattedNameUpper", BindingMode.OneTime));
            nameLabel.Style = AppStyles.Size18BoldTextStyle;
            nameLabel.VerticalOptions = LayoutOptions.Center;
            Place(headerGrid, nameLabel, 0, 0);

            var statusGrid = new Grid
            {
                ColumnSpacing = 10,
                Margin = new Thickness(5, 0, 0, 0)
            };
            Grid.SetRow(statusGrid, 1);
            Grid.SetColumn(statusGrid, 0);
            statusGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            statusGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var openedDateLabel = new Label();
            openedDateLabel.SetBinding(Label.TextProperty, "CustomerViewModel.FormattedAccountOpenedDate");
            openedDateLabel.Style = AppStyles.Size16TextStyle;
            openedDateLabel.TextColor = AppColors.Gray;
            openedDateLabel.LineBreakMode = LineBreakMode.NoWrap;
            Place(statusGrid, openedDateLabel, 0, 0);

            var codLabel = new Label { Text = "COD", Style = AppStyles.Size16TextStyle };
            codLabel.SetBinding(VisualElement.IsVisibleProperty, "CustomerViewModel.DisplayCodWarning");
            codLabel.TextColor = AppColors.Red;
            codLabel.LineBreakMode = LineBreakMode.NoWrap;
            Place(statusGrid, codLabel, 0, 1);

            var suspendedLabel = new Label { Text = "SUSPENDED", Style = AppStyles.Size16TextStyle };
            suspendedLabel.SetBinding(VisualElement.IsVisibleProperty, "CustomerViewModel.DisplaySuspendedWarning");
            suspendedLabel.TextColor = AppColors.Red;
            suspendedLabel.LineBreakMode = LineBreakMode.NoWrap;
            Place(statusGrid, suspendedLabel, 0, 1);

            var bothWarningsLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            Grid.SetRow(bothWarningsLayout, 1);
            Grid.SetColumn(bothWarningsLayout, 0);
            bothWarningsLayout.SetBinding(VisualElement.IsVisibleProperty, "CustomerViewModel.DisplayCodSuspendedWarnings");

            var bothCodLabel = new Label
            {
                Text = "COD",
                Style = AppStyles.Size16TextStyle,
                TextColor = AppColors.Red
            };
            Grid.SetRow(bothCodLabel, 1);
            Grid.SetColumn(bothCodLabel, 0);
            bothWarningsLayout.Children.Add(bothCodLabel);

            var bothSuspendedLabel = new Label
            {
                Text = "SUSPENDED",
                Style = AppStyles.Size16TextStyle,
                TextColor = AppColors.Red
            };
            Grid.SetRow(bothSuspendedLabel, 1);
            Grid.SetColumn(bothSuspendedLabel, 1);
            bothWarningsLayout.Children.Add(bothSuspendedLabel);

            statusGrid.Children.Add(bothWarningsLayout);
            headerGrid.Children.Add(statusGrid);

            var expandArrow = new SvgImageAdvanced();
            expandArrow.SetValue(SvgImageAdvanced.SvgFileNameProperty, "ArrowRightBlackThin.svg");
            expandArrow.HorizontalOptions = LayoutOptions.End;
            expandArrow.WidthRequest = AppStyles.DeviceIconSize20;
            expandArrow.HeightRequest = AppStyles.DeviceIconSize20;
            expandArrow.Margin = new Thickness(5, 2, 8, 0);
            expandArrow.SetBinding(VisualElement.RotationProperty, new Binding("ShowCustomerDetails", converter: showHideToRotationConverter));
            expandArrow.VerticalOptions = LayoutOptions.Center;
            Place(headerGrid, expandArrow, 0, 1);

            // Collapsible customer details
            var detailsGrid = new Grid
            {
                RowSpacing = 2,
                Margin = new Thickness(5, 0, 5, 0),
                ColumnSpacing = 10
            };
            detailsGrid.SetBinding(VisualElement.IsVisibleProperty, "ShowCustomerDetails");
            Grid.SetRow(detailsGrid, 2);
            Grid.SetColumnSpan(detailsGrid, 2);
            Grid.SetColumn(detailsGrid, 0);
            for (int i = 0; i < 8; i++)
            {
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var accountCaption = new Label { Text = "Account", TextColor = AppColors.Gray };
            Place(detailsGrid, accountCaption, 0, 0);

            var accountLabel = new Label();
            accountLabel.SetBinding(Label.TextProperty, "CustomerViewModel.CustomerCode");
            Place(detailsGrid, accountLabel, 0, 1);

            var billToCaption = new Label { Text = "Bill-to", TextColor = AppColors.Gray };
            billToCaption.SetBinding(VisualElement.IsVisibleProperty, new Binding("CustomerViewModel.FormattedBillingAddress", converter: stringToVisibilityConverter));
            Place(detailsGrid, billToCaption, 1, 0);

            var billToLabel = new Label();
            billToLabel.SetBinding(Label.TextProperty, "CustomerViewModel.FormattedBillingAddress");
            billToLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CustomerViewModel.FormattedBillingAddress", converter: stringToVisibilityConverter));
            Place(detailsGrid, billToLabel, 1, 1);

            var shipToCaption = new Label { Text = "Ship-to", TextColor = AppColors.Gray };
            Place(detailsGrid, shipToCaption, 2, 0);

            var shipToLabel = new Label();
            shipToLabel.SetBinding(Label.TextProperty, "CustomerViewModel.FormattedShippingAddressWithName");
            Place(detailsGrid, shipToLabel, 2, 1);

            var phoneCaption = new Label { Text = "Phone", TextColor = AppColors.Gray };
            phoneCaption.SetBinding(VisualElement.IsVisibleProperty, new Binding("CustomerViewModel.FormattedPhoneNumber", converter: stringToVisibilityConverter));
            Place(detailsGrid, phoneCaption, 3, 0);

            var phoneLabel = new ClickableLabelSimple();
            phoneLabel.SetBinding(ClickableLabelSimple.CommandProperty, "PhoneCallCommand");
            phoneLabel.TextColor = AppColors.OrangeTims;
            phoneLabel.SetBinding(Label.TextProperty, "CustomerViewModel.FormattedPhoneNumber");
            phoneLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CustomerViewModel.FormattedPhoneNumber", converter: stringToVisibilityConverter));
            Place(detailsGrid, phoneLabel, 3, 1);

            var emailCaption = new Label { Text = "Email", TextColor = AppColors.Gray };
            emailCaption.SetBinding(VisualElement.IsVisibleProperty, new Binding("CustomerViewModel.FormattedEmailAddress", converter: stringToVisibilityConverter));
            Place(detailsGrid, emailCaption, 4, 0);

            var emailLabel = new ClickableLabelSimple();
            emailLabel.SetBinding(ClickableLabelSimple.CommandProperty, "EmailCommand");
            emailLabel.TextColor = AppColors.OrangeTims;
            emailLabel.SetBinding(Label.TextProperty, "CustomerViewModel.FormattedEmailAddress");
            emailLabel.LineBreakMode = LineBreakMode.CharacterWrap;
            emailLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CustomerViewModel.FormattedEmailAddress", converter: stringToVisibilityConverter));
            Place(detailsGrid, emailLabel, 4, 1);

            var separator = new CUListViewSeparator { Margin = new Thickness(0, 5, 0, 4) };
            separator.SetBinding(VisualElement.IsVisibleProperty, "CustomerViewModel.HasAtLeastOneSalesperson");
            Place(detailsGrid, separator, 5, 0, 2);

            var salespersonCaption = new Label { Text = "Salesperson(s)", TextColor = AppColors.Gray };
            salespersonCaption.SetBinding(VisualElement.IsVisibleProperty, "CustomerViewModel.HasAtLeastOneSalesperson");
            Place(detailsGrid, salespersonCaption, 6, 0, 2);

            var salespersonGrid = new Grid
            {
                RowSpacing = 2,
                Margin = new Thickness(5, 0, 5, 0),
                ColumnSpacing = 4
            };
            Grid.SetRow(salespersonGrid, 7);
            Grid.SetColumnSpan(salespersonGrid, 2);
            Grid.SetColumn(salespersonGrid, 0);
            salespersonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            salespersonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            salespersonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            salespersonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            salespersonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            salespersonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            for (int index = 1; index <= 3; index++)
            {
                string numberPath = "CustomerViewModel.FormattedSalesperson" + index + "Number";
                string namePath = "CustomerViewModel.FormattedSalesperson" + index + "Name";
                int row = index - 1;

                var numberLabel = new Label();
                numberLabel.SetBinding(Label.TextProperty, new Binding(numberPath, BindingMode.OneTime));
                numberLabel.HorizontalTextAlignment = TextAlignment.End;
                numberLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(numberPath, converter: stringToVisibilityConverter));
                Place(salespersonGrid, numberLabel, row, 0);

                var dashLabel = new Label { Text = "-" };
                dashLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(numberPath, converter: stringToVisibilityConverter));
                Place(salespersonGrid, dashLabel, row, 1);

                var salespersonNameLabel = new Label();
                salespersonNameLabel.SetBinding(Label.TextProperty, new Binding(namePath, BindingMode.OneTime));
                salespersonNameLabel.LineBreakMode = LineBreakMode.CharacterWrap;
                salespersonNameLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(namePath, converter: stringToVisibilityConverter));
                Place(salespersonGrid, salespersonNameLabel, row, 2);
            }

            detailsGrid.Children.Add(salespersonGrid);
            headerGrid.Children.Add(detailsGrid);
            bodyGrid.Children.Add(headerGrid);

            // Account inquiry and account action panels
            var accountInquiryView = new AccountInquiryView
            {
                Margin = new Thickness(0, 10, 0, 0),
                BackgroundColor = AppColors.White
            };
            Grid.SetRow(accountInquiryView, 1);
            accountInquiryView.SetValue(StackLayout.SpacingProperty, 0d);
            accountInquiryView.SetBinding(VisualElement.IsVisibleProperty, "ShowAccountInquiry");
            bodyGrid.Children.Add(accountInquiryView);

            var accountActionsView = new AccountActionsView
            {
                Margin = new Thickness(0, 10, 0, 0),
                BackgroundColor = AppColors.White
            };
            Grid.SetRow(accountActionsView, 2);
            accountActionsView.SetValue(StackLayout.SpacingProperty, 0d);
            accountActionsView.SetBinding(VisualElement.IsVisibleProperty, "ShowAccountActions");
            bodyGrid.Children.Add(accountActionsView);

            scrollView.Content = bodyGrid;
            rootGrid.Children.Add(scrollView);
            Content = rootGrid;
        }

        /// <summary>
        /// Sets the attached row and column before adding the view; the span is only set when it is
        /// wider than one column.
        /// </summary>
        private static void Place(Grid grid, View view, int row, int column, int columnSpan = 1)
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            if (columnSpan > 1)
            {
                Grid.SetColumnSpan(view, columnSpan);
            }
            grid.Children.Add(view);
        }

        private IValueConverter FindConverter(string key)
        {
            object value;
            // Page resources are checked first, and application resources are the fallback.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return (IValueConverter)value;
            }
            return (IValueConverter)Application.Current.Resources[key];
        }
    }
}
