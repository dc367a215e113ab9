/*
 * Code-behind for a cylinder summary page: the constructor creates and initializes its view model,
 * adjusts the tab grid, and only then sets it as the binding context.
 */
namespace IxreVio.Tims.Pages
{
    using MobileCore.UserInterface.Pages;
    using Xamarin.Forms.Xaml;
    using IxreVio.MobileCore.Models.Enums;
    using IxreVio.MobileCore.ViewModels.Contracts;
    using ViewModels;
    using IxreVio.Tims.Models;

    public partial class CylinderSummaryPage : BaseContentPage
    {
        private readonly CylinderSummaryPageViewModel mViewModel;

        public CylinderSummaryPage()
        {
            InitializeComponent();

            mViewModel = new CylinderSummaryPageViewModel();
            // Initialize runs before BindingContext is assigned, so the bindings resolve against
            // an already initialized view model.
            mViewModel.Initialize();
            _BuildTabs();

            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel => mViewModel;

        private void _BuildTabs()
        {
            // Tag IDs stay visible only when both conditions hold; if either fails they are
            // hidden, and otherwise ShowTagIds is left unchanged.
            if (CurrentCustomer.Instance.CylinderTrackingMethod != CylinderTrackingMethod.AdvancedCylinderTracking || !StaticConfiguration.Application.IsAcmConfigured)
            {
                TabGrid.ShowTagIds = false;
            }
        }
    }
}
