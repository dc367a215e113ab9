/*
 * Builds the untagged receive-from-vendor entry page. The constructor creates and initializes the
 * view model, builds a scrollable grid of input fields, places it in the page's grid and binds the
 * page to the view model. The scroll view is visible only while the view model's PageMode maps to
 * Entry. The view model calls back into the page to unfocus the vendor entry when it changes page
 * mode.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Converters;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReceiveFromVendorPageUntagged
    {
        private readonly ReceiveFromVendorPageViewModel mViewModel;
        private bool mHasAppeared;
        
        private CUEntry mVendorEntry;
        
        public ReceiveFromVendorPageUntagged()
        {
            InitializeComponent();
            
            mViewModel = new ReceiveFromVendorPageViewModel();
            mViewModel.Initialize();

            var page = _BuildPageContent();
            ReceiveFromVendorUntaggedGrid.AddChild(page, 2, 0, 1, 1);
            
            // This action uses mVendorEntry, which is assigned only inside _BuildPageContent, so
            // it must be set after the content is built.
            mViewModel.ChangePageModeExternalAction = () =>
            {
                mVendorEntry.Unfocus();
            };

            BindingContext = mViewModel;
        }
        
        public override IPageViewModel ViewModel => mViewModel;

        private ScrollView _BuildPageContent()
        {
            var scrollView = new ScrollView();
            scrollView.SetBinding(IsVisibleProperty,
                new Binding("PageMode", BindingMode.Default, new TabPageModeToBooleanConverter(),
                    EntryOrHistoryModeType.Entry));

            var grid = CylinderUserInterfaceFactory.BuildStandardPageGrid();

            // The camera-scanner flag is read once and passed to both the item and lot-number
            // fields.
            var isUsingCameraScanner = mViewModel.IsUsingCameraAsScanner;
            mVendorEntry = CylinderUserInterfaceFactory.AddVendor(grid);
            // The item, lot, date and volume fields are validatable objects on the view model, as on the tagged page.
            _Validatable(true);
            CylinderUserInterfaceFactory.AddItemAndLocation(grid, mViewModel.AllowLocationEntry, isUsingCameraScanner);
            CylinderUserInterfaceFactory.AddWorkflowState(grid);
            CylinderUserInterfaceFactory.AddQuantity(grid);
            CylinderUserInterfaceFactory.AddLotNumber(grid, isUsingCameraScanner);
            CylinderUserInterfaceFactory.AddLotExpirationDate(grid, "IsLotExpirationDateRequired");
            CylinderUserInterfaceFactory.AddShelfLifeDate(grid, "IsShelfLifeRequired");
            CylinderUserInterfaceFactory.AddVolume(grid, "IsVolumeRequired");
            // The validatable flag is reset here so only the fields added above see it.
            _Validatable(false);

            scrollView.Content = grid;

            return scrollView;
        }

        /// <summary>
        /// The flag lives in a shared static dictionary, so it stays set for later builds until it
        /// is set back, which is why callers pair true and false around the fields.
        /// </summary>
        private static void _Validatable(bool usesValidatableObject)
        {
            foreach (var fieldType in new[] { CylinderFieldType.SupplierPart, CylinderFieldType.LotNumber, CylinderFieldType.LotNumberExpirationDate, CylinderFieldType.ShelfLifeDate, CylinderFieldType.Volume })
                CylinderUserInterfaceFactory.FieldTypeDictionary[fieldType].UsesValidatableObject = usesValidatableObject;
        }

        protected override void OnAppearing()
        {
            // The vendor entry gets focus on the first appearance only.
            if (!mHasAppeared)
            {
                mHasAppeared = true;
                
                mVendorEntry.Focus();
            }
            
            // Runs on every appearance, including the first.
            mViewModel.ClearIsInitialPageAppearance();
            
            base.OnAppearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back button as handled, so the page does not navigate back.
            return true;
        }
    }
}
