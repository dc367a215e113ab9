/*
 * Shows one order's details: the constructor builds a view model from the passed order, binds the
 * page to it, and makes taps on the customer information bar toggle the header.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Pages
{
    public partial class OpenOrderDetailsPage : BaseContentPage
    {
        private readonly OpenOrderDetailsPageViewModel mViewModel;
        private readonly LazyDependency<CustomerCriteriaInformationBarViewModel> mCustomerCriteriaInformationBarViewModel = new LazyDependency<CustomerCriteriaInformationBarViewModel>();

        public OpenOrderDetailsPage(object data)
        {
            InitializeComponent();

            mViewModel = new OpenOrderDetailsPageViewModel();
            // data must be an Order or null; any other type makes the cast throw
            // InvalidCastException.
            mViewModel.Initialize((Order) data);

            BindingContext = mViewModel;

            // Each tap flips ShowHeader, so taps alternately hide and show the header.
            CustomerCriteriaInformationBarViewModel.SetTapAction(() =>
            {
                mViewModel.ShowHeader = !mViewModel.ShowHeader;
            });
        }

        /// <summary>
        /// Gives the base page the view model built in the constructor.
        /// </summary>
        public override IPageViewModel ViewModel => mViewModel;

        protected CustomerCriteriaInformationBarViewModel CustomerCriteriaInformationBarViewModel => mCustomerCriteriaInformationBarViewModel.Value;
    }
}
