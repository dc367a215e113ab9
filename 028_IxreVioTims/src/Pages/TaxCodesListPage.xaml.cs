using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class TaxCodesListPage : BaseContentPage
    {
        private readonly TaxCodesListPageViewModel mViewModel;
        
        /// <summary>
        /// The parameterless constructor passes null as the page data.
        /// </summary>
        public TaxCodesListPage() : this(null)
        {
        }

        public TaxCodesListPage(object data)
        {
            InitializeComponent();

            mViewModel = new TaxCodesListPageViewModel();

            // Initialize runs before BindingContext is assigned, so the XAML bindings are first
            // evaluated against the initialized view model.
            mViewModel.Initialize(data);

            // This sets the binding context of the page to its View Model Object
            // By Using the Binding define in the view source, the view source get
            // the Properties of the view model. Then we can use its properties by
            // calling them from the xaml file.
            BindingContext = mViewModel;
        }

        /// <summary>
        /// Gives the base page access to the same view model the XAML binds to.
        /// </summary>
        public override IPageViewModel ViewModel => mViewModel;
    }
}
