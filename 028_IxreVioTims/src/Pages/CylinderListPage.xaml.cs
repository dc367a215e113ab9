/*
 * Shows a list of cylinders: the constructor loads the XAML, builds a view model from the
 * navigation data, binds it, and exposes that same instance to the base page.
 */
using Acr.UserDialogs;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims;
using IxreVio.Tims.MobileService.Contracts;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Views;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
	public partial class CylinderListPage : BaseContentPage
	{
        private readonly CylinderListPageViewModel mViewModel;

        public CylinderListPage(object data)
        {
            InitializeComponent();
            mViewModel = new CylinderListPageViewModel();
            // The cast throws InvalidCastException unless data is a List of Cylinder; a null value
            // passes the cast and reaches Initialize as null.
            mViewModel.Initialize((List<MobileCore.Core.Cylinder>)data);
            BindingContext = mViewModel;
        }

        public override MobileCore.ViewModels.Contracts.IPageViewModel ViewModel => mViewModel;
    }
}
