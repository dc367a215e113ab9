/*
 * Connects an order page's controls to its OrderPageViewModel. Most properties are watched through
 * ResolveBinding(...).WhenSourceChanges, and each callback casts BindingContext to
 * OrderPageViewModel, then copies a value onto a control or swaps its gesture recognizers and
 * event handlers. Button commands are attached directly with SetBinding or BindCommand. The
 * order-line area is rebuilt from the view model's line collection whenever that collection
 * changes. Two date labels show formatted dates and, when tapped, pass the current date to
 * ChooseDate by reading the view model property by name.
 */
namespace IxreVio.Tims.Pages
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using IxreVio.MobileCore.UserInterface.Pages;
    using IxreVio.MobileCore.UserInterface.Utilities;
    using IxreVio.MobileCore.ViewModels;
    using IxreVio.Tims.Framework;
    using IxreVio.Tims.ViewModels;
    using IxreVio.Tims.ViewModels.EventHandlers;

    using GalaSoft.MvvmLight.Helpers;

    using Xamarin.Forms;

    using static IxreVio.MobileCore.UserInterface.Utilities.DimensionHelpers;

    /// <summary>
    /// The order page.
    /// </summary>
    [SuppressMessage(
        "StyleCop.CSharp.MaintainabilityRules",
        "SA1406:DebugAssertMustProvideMessageText",
        Justification = "Setup is very clear.")]
    [SuppressMessage(
        "StyleCop.CSharp.ReadabilityRules",
        "SA1101:PrefixLocalCallsWithThis",
        Justification = "Setup is very clear.")]
    public partial class OrderPage : BaseContentPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrderPage"/> class.
        /// </summary>
        public OrderPage()
        {
            // InitializeComponent creates the named controls from the XAML, and every callback
            // below refers to them, so it has to run before any binding is registered.
            InitializeComponent();
            this.SetResource(typeof(OrderPageViewModel));

            ResolveBinding(vm => vm.NameLabel_Text)
                .WhenSourceChanges(
                    () =>
                    {
                        this.NameLabel.Text = ((OrderPageViewModel)this.BindingContext).NameLabel_Text;
                        // The text is refreshed on every change, but the tap recognizer is
                        // replaced only when NameLabel_Tapped is non-null; if it is null, any
                        // recognizer added earlier stays on the label.
                        if (((OrderPageViewModel)this.BindingContext).NameLabel_Tapped != null)
                        {
                            this.NameLabel.GestureRecognizers.Clear();
                            var tapGestureRecognizer = new TapGestureRecognizer();
                            tapGestureRecognizer.Command = ((OrderPageViewModel)this.BindingContext).NameLabel_Tapped;
                            this.NameLabel.GestureRecognizers.Add(tapGestureRecognizer);
                        }
                    });
            ResolveBinding(vm => vm.NameLabel_Enabled)
                .WhenSourceChanges(
                    () =>
                    {
                        this.NameLabel.IsEnabled = ((OrderPageViewModel)this.BindingContext).NameLabel_Enabled;
                    });

            ResolveBinding(vm => vm.SelectGasPurchaseOrderCommand)
                .WhenSourceChanges(
                    () =>
                    {
                        // Clearing the recognizers and detaching the Focused handler first keeps
                        // repeated source changes from stacking duplicates, and detaching a
                        // handler that was never attached does nothing. A null command therefore
                        // leaves the label without a recognizer and the editor without a focus
                        // handler.
                        this.PurchaseOrderNameLabel.GestureRecognizers.Clear();
                        this.PurchaseOrderEditor.Focused -= ((OrderPageViewModel)this.BindingContext).OrderPage_OnFocused;

                        if (((OrderPageViewModel)this.BindingContext).SelectGasPurchaseOrderCommand != null)
                        {
                            var tapGestureRecognizer = new TapGestureRecognizer();
                            tapGestureRecognizer.Command = ((OrderPageViewModel)this.BindingContext).SelectGasPurchaseOrderCommand;
                            this.PurchaseOrderNameLabel.GestureRecognizers.Add(tapGestureRecognizer);
                            this.PurchaseOrderEditor.Focused += ((OrderPageViewModel)this.BindingContext).OrderPage_OnFocused;
                        }
                    });

            ResolveBinding(vm => vm.OrderViewModel.ReleaseNumber)
                .WhenSourceChanges(
                    () =>
                    {
                        this.ReleaseEditor.Text = ((OrderPageViewModel)this.BindingContext).OrderViewModel.ReleaseNumber;
                    });

            ResolveBinding(vm => vm.TaxCodeButtonText)
                .WhenSourceChanges(
                    () =>
                    {
                        this.TaxCodeButton.Text = this.TaxCodeButton.Text = ((OrderPageViewModel)this.BindingContext).TaxCodeButtonText;
                    });

            // IsTaxCodeChangingActivated enables the tax code button, while the separate
            // IsTaxCodeChangingEnabled flag drives the total label in the next two callbacks.
            ResolveBinding(vm => vm.IsTaxCodeChangingActivated)
                .WhenSourceChanges(
                    () =>
                    {
                        this.TaxCodeButton.IsEnabled = ((OrderPageViewModel)this.BindingContext).IsTaxCodeChangingActivated;
                    });

            ResolveBinding(vm => vm.IsTaxCodeChangingEnabled)
                .WhenSourceChanges(
                    () =>
                    {
                        this.TotalLabel.TapEnabled = ((OrderPageViewModel)this.BindingContext).IsTaxCodeChangingEnabled;
                    });

            ResolveBinding(vm => vm.SelectTaxCodeCommand)
                .WhenSourceChanges(
                    () =>
                    {
                        // The handler is removed before it may be added again, so this callback
                        // leaves at most one subscription of TotalLabel_OnTapped from the current
                        // view model.
                        this.TotalLabel.Tapped -= ((OrderPageViewModel)this.BindingContext).TotalLabel_OnTapped;

                        if (((OrderPageViewModel)this.BindingContext).SelectTaxCodeCommand != null)
                        {
                            this.TotalLabel.Tapped += ((OrderPageViewModel)this.BindingContext).TotalLabel_OnTapped;
                        }
                    });

            // This is a second callback on the same source as the TapEnabled one above, and both
            // run on a change.
            ResolveBinding(vm => vm.IsTaxCodeChangingEnabled)
                .WhenSourceChanges(
                    () =>
                    {
                        // When the flag is true, the recognizers are replaced with a single one
                        // that runs TotalDisclaimerCommand; when it is false nothing is removed,
                        // so a recognizer from an earlier true value remains.
                        if (((OrderPageViewModel)this.BindingContext).IsTaxCodeChangingEnabled)
                        {
                            this.TotalLabel.GestureRecognizers.Clear();
                            var tapGestureRecognizer = new TapGestureRecognizer();
                            tapGestureRecognizer.Command = ((OrderPageViewModel)this.BindingContext).TotalDisclaimerCommand;
                            this.TotalLabel.GestureRecognizers.Add(tapGestureRecognizer);
                        }
                    });

            ResolveBinding(vm => vm.EstimatedLineTotal)
                .WhenSourceChanges(
                    () =>
                    {
                        this.TotalLabel.Text = ((OrderPageViewModel)this.BindingContext).EstimatedLineTotal;
                    });

            ResolveBinding(vm => vm.OrderViewModel.OrderLineViewModels)
                .WhenSourceChanges(
                    () =>
                    {
                        // The stack is emptied, and the lines are then sorted by description text
                        // and numbered from 1 in that order; for example, lines described "B" and
                        // "A" get numbers 2 and 1. The number is taken before each await, but
                        // ForEach does not wait for the async lambdas, so each Add runs only when
                        // its ReadOrderLineView task finishes.
                        this.LinesOrderStackLayout.Children.Clear();

                        var lineNumber = 1;
                        ((OrderPageViewModel)this.BindingContext).OrderViewModel.OrderLineViewModels.OrderBy(ol => ol.LineDescriptionLabel.Text).ToList().ForEach(
                            async orderLineViewModel => this.LinesOrderStackLayout.Children.Add(await this.ReadOrderLineView(lineNumber++, orderLineViewModel.SerialNumber)));
                    });

            // Unlike the labels above, the buttons receive their commands through ordinary
            // bindings.
            this.AddOrderLineButton.SetBinding(
                Button.CommandProperty,
                ResolveBinding(vm => vm.AddLineCommand));

            ResolveBinding(vm => vm.SuspendedCustomerStopEntry)
                .WhenSourceChanges(
                    () =>
                    {
                        this.StopEntryImage.IsVisible = ((OrderPageViewModel)this.BindingContext).SuspendedCustomerStopEntry;
                    });

            this.BackButton.SetBinding(
                Button.CommandProperty,
                ResolveBinding(vm => vm.BackCommand));

            this.SaveButton.SetBinding(
                Button.CommandProperty,
                ResolveBinding(vm => vm.SaveCommand));

            ResolveBinding(vm => vm.AllowCylinderStaging)
                .WhenSourceChanges(
                    () =>
                    {
                        // The stage button's enabled state is set from AllowCylinderStaging here,
                        // separately from the command attached on the next line.
                        this.StageCylindersButton.IsEnabled = ((OrderPageViewModel)this.BindingContext).AllowCylinderStaging;
                    });

            this.StageCylindersButton.BindCommand(ResolveBinding(vm => vm.StageCylindersCommand));

            // The property name is kept as a string so the tap handler can read the current
            // ShipDate by reflection when the tap happens, not when the page is built.
            var nameOfDate = nameof(OrderPageViewModel.ShipDate);
            this.ShipDateLabel.SetBinding(
                Label.TextProperty,
                ResolveBinding(vm => vm.ShipDate),
                converter: new DateTimeToStringValueConverter(),
                stringFormat: $"{nameof(ViewModelBase.DateFormatString)}",
                mode: BindingMode.OneWay);

            this.ShipDateLabel.Tapped += (sender, args) =>
                {
                    // The view model is read from BindingContext at tap time, and the date is
                    // unboxed with a DateTime cast before being passed to ChooseDate with the
                    // property name and the view model.
                    var orderPageViewModel = ((OrderPageViewModel)this.BindingContext);
                    this.ChooseDate(
                        (DateTime)orderPageViewModel.GetType().GetProperty(nameOfDate).GetValue(orderPageViewModel, null),
                        nameOfDate,
                        orderPageViewModel);
                };

            var nameOfExpirationDate = nameof(OrderPageViewModel.QuoteExpirationDate);
            // The format string is built once, at construction: the localized QuoteExpirationText,
            // a space and a DateFormatString value, all inside double quotes. That value is read
            // by reflection from the page itself rather than from the view model, so the page type
            // must expose a public DateFormatString property.
            this.QuoteExpirationLabel.SetBinding(
                Label.TextProperty,
                ResolveBinding(vm => vm.QuoteExpirationDate),
                converter: new DateTimeToStringValueConverter(),
                stringFormat: $"\"{TimsResources.Localize(nameof(TimsResources.QuoteExpirationText))} {this.GetType().GetProperty(nameof(ViewModelBase.DateFormatString)).GetValue(this, null)}\"",
                mode: BindingMode.OneWay);

            // This mirrors the ship date handler, using the QuoteExpirationDate property name
            // instead.
            this.QuoteExpirationLabel.Tapped += (sender, args) =>
                {
                    var orderPageViewModel = ((OrderPageViewModel)this.BindingContext);
                    this.ChooseDate(
                        (DateTime)orderPageViewModel.GetType().GetProperty(nameOfExpirationDate).GetValue(orderPageViewModel, null),
                        nameOfExpirationDate,
                        orderPageViewModel);
                };
        }
    }
}
