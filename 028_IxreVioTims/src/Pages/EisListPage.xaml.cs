/*
 * Builds a Xamarin.Forms page that creates, initializes and binds its own view model in the
 * constructor, then exposes that view model through the ViewModel override.
 */
using Xamarin.Forms;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Contracts;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.App;
using Xamarin.Forms.Xaml;
namespace IxreVio.Tims.Pages
{
    public partial class EisListPage : BaseContentPage
    {
        private readonly EisListPageViewModel mViewModel;
        public EisListPage()
        {
            InitializeComponent();
            mViewModel = new EisListPageViewModel();
            // Initialize runs before BindingContext is assigned, so the XAML bindings resolve
            // against an already initialized view model.
            mViewModel.Initialize();
            BindingContext = mViewModel;
        }
        /// <summary>
        /// Returns the same instance that was set as BindingContext.
        /// </summary>
        public override IPageViewModel ViewModel
        {
            get { return mViewModel; }
        }
    }
}
