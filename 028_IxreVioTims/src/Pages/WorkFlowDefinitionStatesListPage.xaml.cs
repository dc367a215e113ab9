/*
 * Creates a view model, initializes it from an optional state object and binds it to the page,
 * which also exposes it through ViewModel.
 */
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.Pages
{
	public partial class WorkFlowDefinitionStatesListPage
    {
        private readonly WorkFlowDefinitionStatesListPageViewModel mViewModel;

		/// <summary>
		/// Passes null, so the view model is initialized with a null state.
		/// </summary>
		public WorkFlowDefinitionStatesListPage() : this(null)
		{
		}

		public WorkFlowDefinitionStatesListPage(object data)
        {
            InitializeComponent();

            mViewModel = new WorkFlowDefinitionStatesListPageViewModel();
            // Data must be null or a WorkFlowDefinitionStateViewModel, or the cast throws.
            mViewModel.Initialize((WorkFlowDefinitionStateViewModel)data);

            // Set the bindings.
            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel => mViewModel;
	}
}
