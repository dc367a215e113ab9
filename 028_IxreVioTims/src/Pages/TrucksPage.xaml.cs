/*
 * Loads the page's XAML layout, then creates and initializes its own TrucksPageViewModel and
 * exposes that one instance as both the binding context and the ViewModel property.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class TrucksPage : BaseDetailPage
    {
        public override IPageViewModel ViewModel => mViewModel;

        private readonly TrucksPageViewModel mViewModel;

        public TrucksPage() {
            InitializeComponent();

            mViewModel = new TrucksPageViewModel();
            // Initialize runs before the view model becomes the BindingContext, so bindings first
            // read it once initialized.
            mViewModel.Initialize();
            BindingContext = mViewModel;
        }
    }
}
