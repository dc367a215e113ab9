/*
 * Builds a view model, initializes it and binds it as this page's data context, then exposes that
 * instance to the base page.
 */
#pragma warning disable RECS0108 // Warns about static fields in generic types
#pragma warning disable SA1601

using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Pages
{
    public partial class TransferLocationDetailPage : BaseContentPage
    {
        private readonly TransferLocationDetailPageViewModel mViewModel;

        public TransferLocationDetailPage()
        {
            InitializeComponent();

            mViewModel = new TransferLocationDetailPageViewModel();
            // Initialize runs before BindingContext is set, so bindings first see the initialized
            // state.
            mViewModel.Initialize();
            BindingContext = mViewModel;
        }

        /// <summary>
        /// Returns the constructor's instance, so base-page code and bindings share one view model.
        /// </summary>
        public override IPageViewModel ViewModel => mViewModel;
    }
}
