/*
 * Builds in code the customer detail section of a page: a tappable header with the customer's
 * name, account-opened date and red status warnings, followed by a block of details that can be
 * shown or hidden. The elements get their values from bindings against the inherited
 * BindingContext. Their paths point either at page view model members directly or at members
 * reached through its CustomerViewModel property. Several rows appear only when their bound string
 * has text, which a shared converter decides. Tapping the header, the phone row or the email row
 * runs view model commands; the phone and email taps pass the displayed text as the parameter.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.UserInterface.Controls;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	[TimsPage(MenuItem.Home)]
	public partial class CustomerDetailPage : BaseContentPage
	{
		/// <summary>
		/// The converter keeps no state, so this one instance serves every visibility binding
		/// below.
		/// </summary>
		private static readonly IValueConverter HasText = new HasTextConverter();

		private View CreateCustomerDetailsView()
		{
			var root = new StackLayout();

			var header = new StackLayout();
			var headerTap = new TapGestureRecognizer();
			// The recognizer sits on the header layout, so a tap on the name, the date or any
			// warning runs the same command.
			headerTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(CustomerDetailPageViewModel.ShowHideCustomerDetailsCommand));
			header.GestureRecognizers.Add(headerTap);

			var nameLabel = new Label { FontAttributes = FontAttributes.Bold };
			nameLabel.SetBinding(Label.TextProperty, "CustomerViewModel.FormattedNameUpper");
			header.Children.Add(nameLabel);

			var accountOpenedLabel = new Label();
			accountOpenedLabel.SetBinding(Label.TextProperty, "CustomerViewModel.FormattedAccountOpenedDate");
			header.Children.Add(accountOpenedLabel);

			// Each warning label has fixed red text and binds only its visibility, so which of
			// COD, SUSPENDED or the combined label shows is decided wholly by the view model
			// flags.
			var codWarningLabel = new Label { Text = "COD", TextColor = Color.Red };
			codWarningLabel.SetBinding(IsVisibleProperty, "CustomerViewModel.DisplayCodWarning");
			header.Children.Add(codWarningLabel);

			var suspendedWarningLabel = new Label { Text = "SUSPENDED", TextColor = Color.Red };
			suspendedWarningLabel.SetBinding(IsVisibleProperty, "CustomerViewModel.DisplaySuspendedWarning");
			header.Children.Add(suspendedWarningLabel);

			var codSuspendedWarningLabel = new Label { Text = "COD / SUSPENDED", TextColor = Color.Red };
			codSuspendedWarningLabel.SetBinding(IsVisibleProperty, "CustomerViewModel.DisplayCodSuspendedWarnings");
			header.Children.Add(codSuspendedWarningLabel);

			root.Children.Add(header);

			var separator = new BoxView { HeightRequest = 1, Color = Color.LightGray };
			// The separator and the details block bind the same ShowCustomerDetails flag, so they
			// appear and disappear together.
			separator.SetBinding(IsVisibleProperty, nameof(CustomerDetailPageViewModel.ShowCustomerDetails), BindingMode.TwoWay);
			root.Children.Add(separator);

			var details = new StackLayout();
			details.SetBinding(IsVisibleProperty, nameof(CustomerDetailPageViewModel.ShowCustomerDetails), BindingMode.TwoWay);

			var customerCodeLabel = new Label();
			customerCodeLabel.SetBinding(Label.TextProperty, "CustomerViewModel.CustomerCode");
			details.Children.Add(customerCodeLabel);

			var billingCaption = new Label { Text = "Billing Address" };
			// The caption and the address label both run the same path through HasText, so the
			// caption hides whenever the address is null or empty.
			billingCaption.SetBinding(IsVisibleProperty, "CustomerViewModel.FormattedBillingAddress", converter: HasText);
			details.Children.Add(billingCaption);

			var billingLabel = new Label();
			billingLabel.SetBinding(IsVisibleProperty, "CustomerViewModel.FormattedBillingAddress", converter: HasText);
			billingLabel.SetBinding(Label.TextProperty, "CustomerViewModel.FormattedBillingAddress");
			details.Children.Add(billingLabel);

			// This label has no visibility binding, so it keeps its place in the layout even when
			// the text is empty.
			var shippingLabel = new Label();
			shippingLabel.SetBinding(Label.TextProperty, "CustomerViewModel.FormattedShippingAddressWithName", BindingMode.TwoWay);
			details.Children.Add(shippingLabel);

			var phoneRow = new StackLayout { Orientation = StackOrientation.Horizontal };
			phoneRow.SetBinding(IsVisibleProperty, "CustomerViewModel.FormattedPhoneNumber", converter: HasText);
			var phoneTap = new TapGestureRecognizer();
			phoneTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(CustomerDetailPageViewModel.PhoneCallCommand));
			// The command parameter is the same formatted string the label shows, so the command
			// receives the number exactly as displayed.
			phoneTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "CustomerViewModel.FormattedPhoneNumber");
			phoneRow.GestureRecognizers.Add(phoneTap);
			var phoneLabel = new Label();
			phoneLabel.SetBinding(Label.TextProperty, "CustomerViewModel.FormattedPhoneNumber");
			phoneRow.Children.Add(phoneLabel);
			details.Children.Add(phoneRow);

			var emailRow = new StackLayout { Orientation = StackOrientation.Horizontal };
			emailRow.SetBinding(IsVisibleProperty, "CustomerViewModel.FormattedEmailAddress", converter: HasText);
			var emailTap = new TapGestureRecognizer();
			emailTap.SetBinding(TapGestureRecognizer.CommandProperty, nameof(CustomerDetailPageViewModel.EmailCommand));
			// As with the phone row, the email command receives the address text shown in the row.
			emailTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, "CustomerViewModel.FormattedEmailAddress");
			emailRow.GestureRecognizers.Add(emailTap);
			var emailLabel = new Label();
			emailLabel.SetBinding(Label.TextProperty, "CustomerViewModel.FormattedEmailAddress");
			emailRow.Children.Add(emailLabel);
			details.Children.Add(emailRow);

			var salespersonCaption = new Label { Text = "Salesperson" };
			// The caption and the layout below both follow HasAtLeastOneSalesperson, and each row
			// inside can also hide on its own.
			salespersonCaption.SetBinding(IsVisibleProperty, "CustomerViewModel.HasAtLeastOneSalesperson", BindingMode.TwoWay);
			details.Children.Add(salespersonCaption);

			var salespersonLayout = new StackLayout();
			salespersonLayout.SetBinding(IsVisibleProperty, "CustomerViewModel.HasAtLeastOneSalesperson", BindingMode.TwoWay);

			var salesperson1NumberRow = new StackLayout { Orientation = StackOrientation.Horizontal };
			// Row visibility depends only on the number. A number with an empty name shows alone,
			// while a name with an empty number is hidden along with its row.
			salesperson1NumberRow.SetBinding(IsVisibleProperty, "CustomerViewModel.FormattedSalesperson1Number", converter: HasText);
			var salesperson1NumberLabel = new Label();
			salesperson1NumberLabel.SetBinding(Label.TextProperty, "CustomerViewModel.FormattedSalesperson1Number", BindingMode.TwoWay);
			// The accessibility name is bound to the same number text, so assistive tools read the
			// number.
			salesperson1NumberLabel.SetBinding(AutomationProperties.NameProperty, "CustomerViewModel.FormattedSalesperson1Number", BindingMode.TwoWay);
			salesperson1NumberRow.Children.Add(salesperson1NumberLabel);

			var salesperson1NameLabel = new Label();
			salesperson1NameLabel.SetBinding(IsVisibleProperty, "CustomerViewModel.FormattedSalesperson1Name", converter: HasText);
			salesperson1NameLabel.SetBinding(Label.TextProperty, "CustomerViewModel.FormattedSalesperson1Name", BindingMode.TwoWay);
			salesperson1NumberRow.Children.Add(salesperson1NameLabel);
			salespersonLayout.Children.Add(salesperson1NumberRow);

			// Same structure as the first salesperson row, bound to the second salesperson's
			// number and name.
			var salesperson2NumberRow = new StackLayout { Orientation = StackOrientation.Horizontal };
			salesperson2NumberRow.SetBinding(IsVisibleProperty, "CustomerViewModel.FormattedSalesperson2Number", converter: HasText);
			var salesperson2NumberLabel = new Label();
			salesperson2NumberLabel.SetBinding(Label.TextProperty, "CustomerViewModel.FormattedSalesperson2Number", BindingMode.TwoWay);
			salesperson2NumberLabel.SetBinding(AutomationProperties.NameProperty, "CustomerViewModel.FormattedSalesperson2Number", BindingMode.TwoWay);
			salesperson2NumberRow.Children.Add(salesperson2NumberLabel);

			var salesperson2NameLabel = new Label();
			salesperson2NameLabel.SetBinding(IsVisibleProperty, "CustomerViewModel.FormattedSalesperson2Name", converter: HasText);
			salesperson2NameLabel.SetBinding(Label.TextProperty, "CustomerViewModel.FormattedSalesperson2Name", BindingMode.TwoWay);
			salesperson2NumberRow.Children.Add(salesperson2NameLabel);
			salespersonLayout.Children.Add(salesperson2NumberRow);

			details.Children.Add(salespersonLayout);
			root.Children.Add(details);

			return root;
		}

		private class HasTextConverter : IValueConverter
		{
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				// Anything that is not a string, or is null or "", gives false: "" gives false,
				// "abc" gives true.
				return !string.IsNullOrEmpty(value as string);
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				// The bindings that use this converter give no mode, and IsVisible defaults to
				// one-way, so they never call this.
				return null;
			}
		}
	}
}
