/*
 * Creates and initializes an interaction-history view model, binds the compiled XAML layout to it,
 * and exposes that instance to the base page.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InteractionHistoryPage : BaseContentPage
    {
        readonly InteractionHistoryPageViewModel mViewModel;
	    
        public InteractionHistoryPage()
        {
            InitializeComponent();

            mViewModel = new InteractionHistoryPageViewModel();
            // Initialize runs before BindingContext is assigned, so bindings first evaluate
            // against an initialized view model.
            mViewModel.Initialize();

            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel => mViewModel;
    }
}
