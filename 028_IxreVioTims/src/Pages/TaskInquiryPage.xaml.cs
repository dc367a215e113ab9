/*
 * Builds a page from a Note passed as a plain object: it initializes its own view model with it,
 * refreshes the customer information bar with that view model's customer, and binds to the view
 * model.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Pages
{
    public partial class TaskInquiryPage : BaseContentPage
    {
        #region Private Variables

        private readonly TaskInquiryPageViewModel mViewModel;

        /// <summary>
        /// The constructor reaches this only through the protected property below.
        /// </summary>
        private readonly LazyDependency<CustomerCriteriaInformationBarViewModel> mCustomerCriteriaInformationBarViewModel = new LazyDependency<CustomerCriteriaInformationBarViewModel>();

        #endregion

        #region Constructors

        public TaskInquiryPage(object data)
        {
            InitializeComponent();

            mViewModel = new TaskInquiryPageViewModel();
            // The cast throws if data is not a Note; a null passes the cast unchanged.
            mViewModel.Initialize((Note)data);
            // Comes after Initialize because the customer is read from the view model.
            CustomerCriteriaInformationBarViewModel.Refresh(mViewModel.GetCustomer());
            BindingContext = mViewModel;
        }

        #endregion

        #region Public Properties

        public override IPageViewModel ViewModel => mViewModel;

        #endregion

        #region Protected Properties

        protected CustomerCriteriaInformationBarViewModel CustomerCriteriaInformationBarViewModel => mCustomerCriteriaInformationBarViewModel.Value;

        #endregion
    }
}
