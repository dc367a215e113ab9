/*
 * Creates a customer detail page that builds its own view model, initializes it from the boolean
 * passed in as page data, binds to it and exposes it through the base page's ViewModel property.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlFilePath("Pages/CustomerDetailPage.xaml")]
    public partial class CustomerDetailPage : BaseContentPage
    {
        /* Member Variables */
        private readonly CustomerDetailPageViewModel mViewModel;


        /* Constructor(s) */
        public CustomerDetailPage(object data)
        {
            InitializeComponent();

            mViewModel = new CustomerDetailPageViewModel();
            // The data must be a boxed bool; null or any other type throws when unboxed.
            mViewModel.Initialize((bool)data);

            // Binding is set only after Initialize has run.
            BindingContext = mViewModel;
        }


        /* Properties */
        public override IPageViewModel ViewModel => mViewModel;
    }
}
