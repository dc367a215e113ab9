/*
 * Xamarin.Forms page that creates its own branches-list view model, initializes it with an
 * optional branch passed as page data, and binds to it.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BranchesListPage : BaseContentPage
    {
        private readonly BranchesListPageViewModel mViewModel;

        /// <summary>
        /// Chains to the data constructor with null, so Initialize receives a null branch.
        /// </summary>
        public BranchesListPage() : this(null)
        {
        }

        public BranchesListPage(object data)
        {
            InitializeComponent();

            mViewModel = new BranchesListPageViewModel();
            // A null data stays null; any other non-BranchViewModel object throws
            // InvalidCastException here.
            mViewModel.Initialize((BranchViewModel)data);

            //set the Binding Context based on this view model.
            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel => mViewModel;
    }
}
