/*
 * Loads the page's XAML markup at runtime and binds six named controls from it to fields, so the
 * rest of the OrderPage class can reach the ship-date and quote-expiration labels and pickers, the
 * purchase-order grid and the line-add icon.
 */
using IxreVio.MobileCore.BarcodeScanner;
using IxreVio.MobileCore.UserInterface.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.UserInterface.Views;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.Tims.Pages {
    [XamlFilePath("Pages/OrderPage.xaml")]
    public partial class OrderPage : BaseContentPage {
        #pragma warning disable 169, 414, 649
        /// <summary>
        /// These fields are set only in __InitComponentRuntime and stay null until it has run.
        /// </summary>
        ClickableLabelSimple ShipDateLabel;
        ClickableLabelSimple QuoteExpirationDateLabel;
        Grid PurchaseOrderGrid;
        FloatingSvgImageView LineAddIcon;
        CustomDatePicker ShipDatePicker;
        CustomDatePicker QuoteExpirationDatePicker;
        #pragma warning restore 169, 414, 649
        private void __InitComponentRuntime () {
            this.LoadFromXaml (typeof(OrderPage));
            // Each lookup must come after LoadFromXaml, because the named elements exist only once
            // the markup is loaded.
            ShipDateLabel = this.FindByName<ClickableLabelSimple>("ShipDateLabel");
            QuoteExpirationDateLabel = this.FindByName<ClickableLabelSimple>("QuoteExpirationDateLabel");
            PurchaseOrderGrid = this.FindByName<Grid>("PurchaseOrderGrid");
            LineAddIcon = this.FindByName<FloatingSvgImageView>("LineAddIcon");
            ShipDatePicker = this.FindByName<CustomDatePicker>("ShipDatePicker");
            QuoteExpirationDatePicker = this.FindByName<CustomDatePicker>("QuoteExpirationDatePicker");
        }
    }
}
