/*
 * Builds a page by creating a view model, initializing it from the constructor's data and binding
 * the page to it, then exposes that same instance through ViewModel.
 */
using System;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TruckUnloadInventoryItemPage
    {
        private readonly TruckLoadUnloadInventoryItemPageViewModel mViewModel;

        public TruckUnloadInventoryItemPage(object data)
        {
            InitializeComponent();

            mViewModel = new TruckLoadUnloadInventoryItemPageViewModel();
            // data must be a Tuple<ITruckInventoryViewModel, bool>; any other type throws
            // InvalidCastException here.
            mViewModel.Initialize((Tuple<ITruckInventoryViewModel, bool>) data);
            // Binding after Initialize means the bindings first read an already initialized view
            // model.
            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel => mViewModel;
    }
}
