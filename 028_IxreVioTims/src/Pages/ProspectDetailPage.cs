/*
 * Builds a page that creates its own view model, initializes it with a boolean flag and only then
 * makes it the binding context. The ViewModel override returns that same instance.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms.Xaml;


namespace IxreVio.Tims.Pages
{
    public partial class ProspectDetailPage : BaseContentPage
    {
        #region Fields

        private readonly ProspectDetailPageViewModel mViewModel;

        #endregion

        public ProspectDetailPage()
        {
            InitializeComponent();
            mViewModel = new ProspectDetailPageViewModel();
            mViewModel.Initialize(true);
            // Assigned after Initialize, so bindings first read the already initialized state.
            BindingContext = mViewModel;
        }

        public ProspectDetailPage(object data)
        {
            InitializeComponent();
            mViewModel = new ProspectDetailPageViewModel();
            // The data must be a boxed bool: null or any other type makes the unboxing cast throw.
            mViewModel.Initialize((bool)data);
            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel
        {
            get
            {
                return mViewModel;
            }
        }
    }
}
