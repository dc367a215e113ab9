/*
 * Shows one cylinder's details by building a view model from the page's constructor argument and
 * binding the page to it.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Pages
{
    public partial class CylinderDetailPage : BaseContentPage
    {
        private readonly CylinderDetailPageViewModel mViewModel;

        public CylinderDetailPage(object data)
        {
            this.InitializeComponent();

            this.mViewModel = new CylinderDetailPageViewModel();            
            // Any non-null argument that is not a CylinderCurrent throws InvalidCastException
            // here.
            this.mViewModel.Initialize((CylinderCurrent)data);
            this.BindingContext = this.mViewModel;
        }

        /// <summary>
        /// Returns the same instance that is set as BindingContext.
        /// </summary>
        public override IPageViewModel ViewModel => this.mViewModel;
    }
}
