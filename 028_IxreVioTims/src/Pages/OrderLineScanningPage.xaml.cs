/*
 * Builds the order-line scanning screen: it creates its own view model from the navigation data,
 * routes taps on the scanning area to that view model's scan command, and binds the XAML to it.
 */
using GalaSoft.MvvmLight.Command;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.UserInterface.Common;
using AppStyles = IxreVio.MobileCore.UserInterface.Common.AppStyles;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using System;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.Tims.Pages
{
    /// <summary>
    /// Page for scanning barcodes against a single order line.
    /// </summary>
    [DesignTimeVisible(false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderLineScanningPage : BaseContentPage
    {
        /// <summary>
        /// Created once in the constructor and also returned by ViewModel, so the base page and the
        /// bindings see the same instance.
        /// </summary>
        private readonly OrderLineScanningPageViewModel mViewModel;

        public override IPageViewModel ViewModel => mViewModel;

        public OrderLineScanningPage(object data)
        {
            InitializeComponent();

            mViewModel = new OrderLineScanningPageViewModel();
            // A non-null data of any type other than this exact tuple throws InvalidCastException
            // here.
            mViewModel.Initialize((Tuple<IOrderLineViewModel, ShipOrReturn>)data);

            TapGestureRecognizer tapRecognizer = new TapGestureRecognizer();
            tapRecognizer.Tapped += (sender, eventArgs) =>
            {
                // The tap passes no parameter to the scan command.
                mViewModel.ScanButtonCommand.Execute(null);
            };
            ScanningViewBox.GestureRecognizers.Add(tapRecognizer);

            // Assigned after Initialize, so the bindings first read the view model's initialized
            // values.
            BindingContext = mViewModel;
        }
    }
}
