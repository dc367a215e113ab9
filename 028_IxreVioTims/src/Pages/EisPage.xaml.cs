/*
 * Xamarin.Forms page that builds its own EisPageViewModel, initializes it and binds to it, then
 * exposes that same instance through the base page's ViewModel property.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    /// <summary>
    /// Interaction logic for EisPage.xaml
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EisPage : BaseContentPage
    {
        private readonly EisPageViewModel mViewModel;

        public EisPage()
        {
            InitializeComponent();

            mViewModel = new EisPageViewModel();
            // Initialize runs before the view model becomes the BindingContext.
            mViewModel.Initialize();
            BindingContext = mViewModel;
        }

        /// <summary>
        /// Returns the instance set as BindingContext.
        /// </summary>
        public override IPageViewModel ViewModel => mViewModel;
    }
}
