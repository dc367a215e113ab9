/*
 * Shows a page bound to its own view model, which is initialized from the navigation argument.
 */
using System;
using System.Collections.Generic;

using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhysicalInventoryInventorySearchListPage : BaseContentPage
    {
        readonly PhysicalInventoryInventorySearchListPageViewModel mViewModel;

        public PhysicalInventoryInventorySearchListPage(object data)
        {
            InitializeComponent();

            mViewModel = new PhysicalInventoryInventorySearchListPageViewModel();
            // The cast throws InvalidCastException unless data is this tuple type; a null argument
            // passes through to Initialize.
            mViewModel.Initialize((Tuple<string, List<PhysicalInventoryHardgoodDetail>>)data);

            // Set after Initialize so the XAML bindings first resolve against the initialized view
            // model.
            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel => mViewModel;
    }
}
