/*
 * Builds the auto-pay list screen by casting the navigation data to
 * CreditCardProcessingInformation, initializing a new AutoPayListPageViewModel with it, and
 * binding the page to that view model.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Pages
{
    public partial class AutoPayListPage : BaseContentPage
    {
        private readonly AutoPayListPageViewModel mViewModel;

        public AutoPayListPage(object data)
        {
            InitializeComponent();

            mViewModel = new AutoPayListPageViewModel();
            // A data argument of any other type makes this cast throw, so the page is not
            // constructed.
            mViewModel.Initialize((CreditCardProcessingInformation) data);
            BindingContext = mViewModel;
        }

        /// <summary>
        /// Gives the base page the same instance that is used as the BindingContext.
        /// </summary>
        public override IPageViewModel ViewModel => mViewModel;
    }
}
