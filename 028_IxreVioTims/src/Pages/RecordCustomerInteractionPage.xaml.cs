/*
 * Builds the page, creates and initializes its own view model, and exposes that one instance both
 * as the binding context and through the overridden ViewModel property.
 */
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.Pages
{
    public partial class RecordCustomerInteractionPage : BaseContentPage
    {
        #region Data Members
        private readonly RecordCustomerInteractionPageViewModel mViewModel;
        #endregion

        #region Constructors
        public RecordCustomerInteractionPage()
        {
            InitializeComponent();
            mViewModel = new RecordCustomerInteractionPageViewModel();
            // Initialize runs before BindingContext is set, so bindings attach to an already
            // initialized view model.
            mViewModel.Initialize();
            BindingContext = mViewModel;
        }
        #endregion

        #region Public Properties
        public override IPageViewModel ViewModel
        {
            get
            {
                // Returns the same instance used as BindingContext, typed as the page view model
                // contract.
                return mViewModel;
            }
        }
        #endregion
    }
}
