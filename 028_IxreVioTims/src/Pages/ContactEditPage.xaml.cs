/*
 * Shows a contact editing page whose view model is built from the contact object passed to the
 * constructor, then refreshes the customer criteria information bar with that contact's customer
 * before binding the page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.MobileCore.UserInterface.Pages;


namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactEditPage : BaseContentPage
    {
        private readonly ContactEditPageViewModel mViewModel;

        /// <summary>
        /// Resolved only on first read of the CustomerCriteriaInformationBarViewModel property,
        /// which the constructor triggers.
        /// </summary>
        private readonly LazyDependency<CustomerCriteriaInformationBarViewModel> mCustomerCriteriaInformationBarViewModel
            = new LazyDependency<CustomerCriteriaInformationBarViewModel>();


        public ContactEditPage(object data)
        {
            InitializeComponent();

            mViewModel = new ContactEditPageViewModel();
            // The cast throws InvalidCastException if the page is opened with anything other than
            // a CustomerContact.
            mViewModel.Initialize((MobileCore.Models.CustomerContact) data);

            // Runs after Initialize, so GetCustomer is called on a view model that already holds
            // the contact.
            CustomerCriteriaInformationBarViewModel.Refresh(mViewModel.GetCustomer());
            this.BindingContext = mViewModel;
        }


        public override IPageViewModel ViewModel => mViewModel;


        protected CustomerCriteriaInformationBarViewModel CustomerCriteriaInformationBarViewModel { get => mCustomerCriteriaInformationBarViewModel.Value; }
    }
}
