/*
 * Builds the task page, creates and initializes its own view model, binds the page to it, and
 * exposes that view model through the base page's ViewModel property.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class TaskPage : BaseContentPage
    {
        private readonly TaskPageViewModel mViewModel;

        public TaskPage()
        {
            InitializeComponent();

            mViewModel = new TaskPageViewModel();
            // Initialize runs before BindingContext is set, so the bindings first read the
            // initialized state.
            mViewModel.Initialize();
            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel => mViewModel;
    }
}
