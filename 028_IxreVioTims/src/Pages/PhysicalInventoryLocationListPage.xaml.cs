/*
 * Builds a page that turns the navigation argument into a Location, initializes a new view model
 * with it, and then binds the page to that view model.
 */
using IxreVio.MobileCore.Registration.Contracts;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using IxreVio.MobileCore.UserInterface.Pages;

namespace IxreVio.Tims.Pages
{
    public partial class PhysicalInventoryLocationListPage : BaseContentPage
    {
        private readonly PhysicalInventoryLocationListPageViewModel mViewModel;

        /// <summary>
        /// Chains to the data constructor with null.
        /// </summary>
        public PhysicalInventoryLocationListPage() : this(null)
        {
        }

        public PhysicalInventoryLocationListPage(object data)
        {
            InitializeComponent();
            mViewModel = new PhysicalInventoryLocationListPageViewModel();
            // The cast throws if data is anything other than a Location.
            mViewModel.Initialize((Location)data);
            BindingContext = mViewModel;
        }

        /// <summary>
        /// Returns the same instance used as BindingContext.
        /// </summary>
        public override IPageViewModel ViewModel
        {
            get { return mViewModel; }
        }
    }
}
