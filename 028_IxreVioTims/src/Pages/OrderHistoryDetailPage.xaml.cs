/*
 * Shows one order history entry by casting the constructor argument to OrderHistory, loading it
 * into a new view model and making that view model the page's binding context.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.ViewModels.Contracts;


namespace IxreVio.Tims.Pages
{
    public partial class OrderHistoryDetailPage : BaseContentPage
    {
        private readonly OrderHistoryDetailPageViewModel mViewModel;


        public OrderHistoryDetailPage(object data)
        {
            InitializeComponent();

            mViewModel = new OrderHistoryDetailPageViewModel();
            // A non-OrderHistory argument throws InvalidCastException here.
            mViewModel.Initialize((OrderHistory) data);

            // Assigned after Initialize, so bindings first read loaded data.
            BindingContext = mViewModel;
        }

        /// <summary>
        /// Same instance as BindingContext.
        /// </summary>
        public override IPageViewModel ViewModel => mViewModel;
    }
}
