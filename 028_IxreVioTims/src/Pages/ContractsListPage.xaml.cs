/*
 * Code-behind for a compiled-XAML page that creates its own contract list view model, initializes
 * it and binds to it.
 */
using IxreVio.MobileCore.UserInterface.Contracts;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms.Xaml;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContractsListPage : BaseContentPage
    {
        /// <summary>
        /// Returns the same instance used as BindingContext, so the base page and the XAML bindings
        /// share one view model.
        /// </summary>
        public override IPageViewModel ViewModel => mViewModel;
        private readonly ContractListPageViewModel mViewModel;

        public ContractsListPage()
        {
            InitializeComponent();
            mViewModel = new ContractListPageViewModel();
            // Initialize runs before BindingContext is assigned, so bindings first see the view
            // model after initialization.
            mViewModel.Initialize();
            BindingContext = mViewModel;
        }
    }
}
