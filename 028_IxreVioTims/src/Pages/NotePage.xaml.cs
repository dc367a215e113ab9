/*
 * Builds the XAML-defined note page, then creates, initializes and binds its own
 * NotePageViewModel, exposing that same instance to the base page through the ViewModel override.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Common;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotePage : BaseContentPage
    {
        private readonly NotePageViewModel mViewModel;

        public NotePage()
        {
            InitializeComponent();

            mViewModel = new NotePageViewModel();
            // Initialize runs before BindingContext is assigned, so bindings first read an already
            // initialized view model.
            mViewModel.Initialize();
            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel => mViewModel;
    }
}
