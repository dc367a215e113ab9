/*
 * Shows one truck inventory item: the constructor loads the layout, builds a view model,
 * initializes it from the navigation argument and binds the page to it; ViewModel returns that
 * same instance.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using IxreVio.MobileCore.PhoneDialer;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;

using IxreVio.Tims.ViewModels;
using System;

namespace IxreVio.Tims.Pages
{
    public partial class TruckLoadInventoryItemPage : BaseContentPage
    {
        private readonly TruckLoadUnloadInventoryItemPageViewModel mViewModel;

        public TruckLoadInventoryItemPage(object data)
        {
            InitializeComponent();
            mViewModel = new TruckLoadUnloadInventoryItemPageViewModel();
            // The data argument must be a Tuple of an item view model and a flag, or this cast
            // throws InvalidCastException.
            mViewModel.Initialize((Tuple<ITruckInventoryViewModel, bool>)data);
            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel
        {
            get { return mViewModel; }
        }
    }
}
