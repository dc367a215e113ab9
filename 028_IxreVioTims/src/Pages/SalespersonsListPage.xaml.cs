/*
 * Builds the salesperson list page by creating its own view model, initializing it with the
 * navigation data and binding the page to it.
 */
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Pages
{
    public partial class SalespersonsListPage
    {
        private readonly SalespersonsListPageViewModel mViewModel;

        public SalespersonsListPage() : this(null)
        {
        }

        public SalespersonsListPage(object data) : base()
        {
            InitializeComponent();

            mViewModel = new SalespersonsListPageViewModel();
            // Data must be null or a SalespersonViewModel, since any other type throws
            // InvalidCastException; the parameterless constructor passes null straight through.
            mViewModel.Initialize((SalespersonViewModel)data);

            BindingContext = mViewModel;
        }

        /// <summary>
        /// Returns the same instance used as the BindingContext.
        /// </summary>
        public override IPageViewModel ViewModel => mViewModel;
    }
}
