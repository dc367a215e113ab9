/*
 * Creates an inventory detail page whose constructor builds the view model, initializes it from
 * the navigation data and binds it, and whose ViewModel override returns that instance.
 */
using System.CodeDom.Compiler;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class InventoryPage : BaseDetailPage
    {
        private readonly InventoryPageViewModel mViewModel;

        public InventoryPage (object data)
        {
            this.InitializeComponent ();

            mViewModel = new InventoryPageViewModel ();
            // The data argument must be a boxed bool; a null or a different type throws here.
            mViewModel.Initialize ((bool)data);

            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel
        {
            get { return mViewModel; }
        }
    }
}
