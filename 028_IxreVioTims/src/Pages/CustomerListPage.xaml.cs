using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    /// <summary>
    /// The customer list page.
    /// </summary>
    public partial class CustomerListPage : BaseContentPage
    {
        private readonly CustomerListPageViewModel mViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerListPage"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public CustomerListPage(object data)
        {
            // Named elements such as CustomerSearchBar and CustomersListView exist only after
            // InitializeComponent, so it must run before anything touches them or the binding
            // context.
            InitializeComponent();
            mViewModel = new CustomerListPageViewModel();
            // The cast throws InvalidCastException unless data is a CustomerListPageModel; a null
            // data passes the cast as null.
            mViewModel.Initialize((CustomerListPageModel)data);
            BindingContext = mViewModel;
        }

        /// <summary>
        /// View model object for this page.
        /// </summary>
        public override IPageViewModel ViewModel => mViewModel;

        /// <summary>
        /// Fires when a page is about to appear.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Every NavBarSearchBar child of the navigation bar gets focus each time the page
            // appears; other child views are skipped.
            foreach (View view in CustomerSearchBar.Children)
            {
                (view as NavBarSearchBar)?.Focus();
            }
            // The filter is reapplied on every appearance, after the search bar has focus.
            mViewModel.SetFilterText();
        }
    }
}
