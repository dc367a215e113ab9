/*
 * Creates and initializes a view model, binds the page to it, and exposes it through the base
 * page's ViewModel property. When the page-size field loses focus, the handler runs the view
 * model's page-size update command.
 */
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.App;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DataSetsPage : BaseContentPage
    {
        private readonly DataSetsPageViewModel mViewModel;

        public DataSetsPage()
        {
            InitializeComponent();

            mViewModel = new DataSetsPageViewModel();
            // Initialize runs before BindingContext is assigned, so bindings first read the view
            // model after it is initialized.
            mViewModel.Initialize();

            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel => mViewModel;

        private void _OnPageSizeUnfocused(object sender, FocusEventArgs focusEventArgs)
        {
            // The command gets no parameter, so it must not rely on one.
            mViewModel.UpdatePageSizeCommand.Execute(null);
        }
    }
}
