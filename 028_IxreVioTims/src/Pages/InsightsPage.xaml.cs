/*
 * Creates and initializes its own view model, then exposes that one instance both as the XAML
 * binding context and through the base page's ViewModel property.
 */
namespace IxreVio.Tims.Pages
{
    using Xamarin.Forms.Xaml;

    using IxreVio.MobileCore.UserInterface.Pages;
    using IxreVio.MobileCore.ViewModels.Contracts;

    using IxreVio.Tims.ViewModels;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InsightsPage
		: BaseContentPage
    {
        private readonly InsightsPageViewModel mViewModel;

		public InsightsPage()
        {
            this.InitializeComponent();

            this.mViewModel = new InsightsPageViewModel();
            // Initialization runs before the view model becomes the BindingContext, so bindings
            // first read it already initialized.
            this.mViewModel.Initialize();

            this.BindingContext = this.mViewModel;
        }

		public override IPageViewModel ViewModel
		{
			get { return this.mViewModel; }
		}
    }
}
