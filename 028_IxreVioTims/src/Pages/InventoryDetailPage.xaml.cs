/*
 * Builds an inventory detail page: the constructor casts its navigation argument to
 * InventoryDetailPageModel, initializes a new view model with it and binds that view model, which
 * the ViewModel property also exposes to BaseContentPage.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Pages
{
    public partial class InventoryDetailPage : BaseContentPage
    {
        private readonly InventoryDetailPageViewModel mViewModel;

        public InventoryDetailPage(object data)
        {
            InitializeComponent();
            mViewModel = new InventoryDetailPageViewModel();

            // A non-null argument of another type throws InvalidCastException here; null passes
            // through to Initialize.
            var inventoryDetailPageModel = (InventoryDetailPageModel)data;
            mViewModel.Initialize(inventoryDetailPageModel);
            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel
        {
            get { return mViewModel; }
        }
    }
}
