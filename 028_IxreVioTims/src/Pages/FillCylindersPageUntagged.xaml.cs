/*
 * Builds an entry page with its form, a list and a search bar, all bound to one
 * FillCylindersPageViewModel. The form is assembled from CylinderUserInterfaceFactory pieces
 * inside a scroll view that shows only in Entry page mode. The item entry gets focus on the page's
 * first appearance and loses it when the view model changes page mode. The back button is
 * consumed.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.UserInterface;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Converters;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class FillCylindersPageUntagged : BaseDetailPage
    {
        private readonly FillCylindersPageViewModel mViewModel;
        private bool mHasAppeared;
        /// <summary>
        /// Assigned in _BuildPageContent, which the constructor runs before the mode-change
        /// callback is set, so that callback and OnAppearing can use it.
        /// </summary>
        private CUEntry mItemEntry;

        public FillCylindersPageUntagged()
        {
            InitializeComponent();

            mViewModel = new FillCylindersPageViewModel();
            mViewModel.Initialize();

            // The form goes in row 2, column 0, spanning one cell. Its IsVisible binding resolves
            // once BindingContext is set on the next line.
            FillCylindersUntaggedGrid.AddChild(_BuildPageContent(), 2, 0, 1, 1);
            BindingContext = mViewModel;

            FillCylindersList.BindingContext = mViewModel.FillCylindersListPageViewModel;
            SearchNavigationBar.BindingContext = mViewModel.FillCylindersListPageViewModel;

            // Unfocuses the item entry whenever the view model reports a page mode change.
            mViewModel.ChangePageModeExternalAction = () =>
            {
                mItemEntry.Unfocus();
            };
        }

        public override IPageViewModel ViewModel => mViewModel;

        private ScrollView _BuildPageContent()
        {
            var scrollView = new ScrollView();
            // IsVisible follows PageMode, converted with Entry as the converter parameter.
            scrollView.SetBinding(VisualElement.IsVisibleProperty,
                                  new Binding(nameof(FillCylindersPageViewModel.PageMode),
                                              BindingMode.Default,
                                              new TabPageModeToBooleanConverter(),
                                              EntryOrHistoryModeType.Entry));

            var grid = CylinderUserInterfaceFactory.BuildStandardPageGrid();

            var isUsingCameraAsScanner = mViewModel.IsUsingCameraAsScanner;
            mItemEntry = CylinderUserInterfaceFactory.AddItemAndLocation(grid, mViewModel.AllowLocationEntry, isUsingCameraAsScanner);
            CylinderUserInterfaceFactory.AddQuantity(grid);
            CylinderUserInterfaceFactory.AddLotNumber(grid, isUsingCameraAsScanner, null);
            CylinderUserInterfaceFactory.AddLotExpirationDate(grid, nameof(FillCylindersPageViewModel.IsLotExpirationDateRequired));
            CylinderUserInterfaceFactory.AddShelfLifeDate(grid, nameof(FillCylindersPageViewModel.IsShelfLifeRequired));
            CylinderUserInterfaceFactory.AddVolume(grid, nameof(FillCylindersPageViewModel.IsVolumeRequired));

            scrollView.Content = grid;

            return scrollView;
        }

        protected override void OnAppearing()
        {
            // Gives focus only on the first appearance, so returning to the page does not refocus
            // the item entry.
            if (!mHasAppeared)
            {
                mHasAppeared = true;

                mItemEntry.Focus();
            }

            // Both view models have their initial-appearance flags cleared on every appearance,
            // not just the first.
            mViewModel.ClearIsInitialPageAppearance();
            mViewModel.FillCylindersListPageViewModel.ClearIsInitialPageAppearance();
            base.OnAppearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // Always stay on this page.
            return true;
        }
    }
}
