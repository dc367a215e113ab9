/*
 * Builds the prospect detail screen in code: a tappable header with the customer's name and opened
 * date, above a collapsible details block. Each customer value is a binding path resolved against
 * the page's BindingContext, so this code never reads the view model directly. Tapping the header
 * runs ShowHideProspectDetailsCommand, and ShowProspectDetails shows or hides the separator and
 * details together. Two row builders add HideWhenEmpty triggers, so a row disappears when its
 * bound value is null or empty.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProspectDetailPage : BaseContentPage
    {
        public ProspectDetailPage()
		{
		    // The ScrollView lets a long expanded details block scroll on small screens.
		    Content = new ScrollView { Content = CreateProspectDetailsSection() };
        }

        private View CreateProspectDetailsSection()
        {
            var headerTap = new TapGestureRecognizer();
            // The header's labels inherit the page's BindingContext, so tapping either label runs
            // this command.
            headerTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowHideProspectDetailsCommand");

            var nameLabel = new Label { FontAttributes = FontAttributes.Bold };
            nameLabel.SetBinding(Label.TextProperty, "CustomerViewModel.FormattedNameUpper");

            var openedDateLabel = new Label();
            openedDateLabel.SetBinding(Label.TextProperty, "CustomerViewModel.FormattedAccountOpenedDate");

            var header = new StackLayout { Children = { nameLabel, openedDateLabel } };
            header.GestureRecognizers.Add(headerTap);

            var separator = new BoxView { HeightRequest = 1, Color = Color.Gray };
            // The separator and the details block share ShowProspectDetails, so they appear and
            // disappear together while the header stays visible.
            separator.SetBinding(VisualElement.IsVisibleProperty, "ShowProspectDetails");

            var details = new StackLayout();
            details.SetBinding(VisualElement.IsVisibleProperty, "ShowProspectDetails");

            var customerCodeLabel = new Label();
            customerCodeLabel.SetBinding(Label.TextProperty, "CustomerViewModel.CustomerCode");
            details.Children.Add(customerCodeLabel);

            details.Children.Add(CreateDetailRow("Billing Address", "CustomerViewModel.FormattedBillingAddress"));

            var shippingAddressLabel = new Label();
            shippingAddressLabel.SetBinding(Label.TextProperty, "CustomerViewModel.FormattedShippingAddressWithName");
            // This row is built inline rather than through CreateDetailRow, so it has no
            // empty-value triggers and its caption stays visible even when the address is empty.
            details.Children.Add(new StackLayout
            {
                Children = { new Label { Text = "Shipping Address", FontAttributes = FontAttributes.Bold }, shippingAddressLabel }
            });

            var phoneRow = CreateDetailRow("Phone", "CustomerViewModel.FormattedPhoneNumber");
            var phoneTap = new TapGestureRecognizer();
            phoneTap.SetBinding(TapGestureRecognizer.CommandProperty, "PhoneCallCommand");
            // The gesture covers the whole row, caption included. When the number is empty the row
            // is hidden, so it cannot be tapped.
            phoneRow.GestureRecognizers.Add(phoneTap);
            details.Children.Add(phoneRow);

            var emailRow = CreateDetailRow("Email", "CustomerViewModel.FormattedEmailAddress");
            var emailTap = new TapGestureRecognizer();
            emailTap.SetBinding(TapGestureRecognizer.CommandProperty, "EmailCommand");
            emailRow.GestureRecognizers.Add(emailTap);
            details.Children.Add(emailRow);

            var salespersonCaption = new Label { Text = "Salespeople", FontAttributes = FontAttributes.Bold };
            // The caption and the list follow HasAtLeastOneSalesperson. Each row also hides itself
            // on an empty number, so when only salesperson 1 is set, the second row stays hidden.
            salespersonCaption.SetBinding(VisualElement.IsVisibleProperty, "CustomerViewModel.HasAtLeastOneSalesperson");

            var salespeople = new StackLayout();
            salespeople.SetBinding(VisualElement.IsVisibleProperty, "CustomerViewModel.HasAtLeastOneSalesperson");
            salespeople.Children.Add(CreateSalespersonRow("CustomerViewModel.FormattedSalesperson1Number", "CustomerViewModel.FormattedSalesperson1Name"));
            salespeople.Children.Add(CreateSalespersonRow("CustomerViewModel.FormattedSalesperson2Number", "CustomerViewModel.FormattedSalesperson2Name"));

            details.Children.Add(salespersonCaption);
            details.Children.Add(salespeople);

            return new StackLayout { Children = { header, separator, details } };
        }

        private static StackLayout CreateDetailRow(string caption, string valuePath)
        {
            var valueLabel = new Label();
            valueLabel.SetBinding(Label.TextProperty, valuePath);

            var row = new StackLayout
            {
                Children = { new Label { Text = caption, FontAttributes = FontAttributes.Bold }, valueLabel }
            };
            // The triggers watch the same path as the value label, so the caption and value hide
            // as one row.
            HideWhenEmpty(row, valuePath);
            return row;
        }

        private static StackLayout CreateSalespersonRow(string numberPath, string namePath)
        {
            var numberLabel = new Label();
            numberLabel.SetBinding(Label.TextProperty, numberPath);

            var row = new StackLayout { Orientation = StackOrientation.Horizontal, Children = { numberLabel } };

            // Both callers here pass a name path, but a null namePath gives a row with only the
            // number label.
            if (namePath != null)
            {
                var nameLabel = new Label();
                nameLabel.SetBinding(Label.TextProperty, namePath);
                row.Children.Add(nameLabel);
            }

            // Visibility depends only on the number, so a row with a name but no number is hidden.
            HideWhenEmpty(row, numberPath);
            return row;
        }

        /// <summary>
        /// A DataTrigger matches a single Value, so null and the empty string each need their own
        /// trigger. When the bound value stops matching, the setter is undone and the view becomes
        /// visible again. A string of spaces matches neither trigger and still shows.
        /// </summary>
        private static void HideWhenEmpty(View view, string path)
        {
            view.Triggers.Add(new DataTrigger(typeof(View))
            {
                Binding = new Binding(path),
                Value = null,
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
            });
            view.Triggers.Add(new DataTrigger(typeof(View))
            {
                Binding = new Binding(path),
                Value = string.Empty,
                Setters = { new Setter { Property = VisualElement.IsVisibleProperty, Value = false } }
            });
        }
    }
}
