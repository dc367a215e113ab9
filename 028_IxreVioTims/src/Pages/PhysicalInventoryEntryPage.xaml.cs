/*
 * Sets up a physical inventory entry screen for one hardgood: the constructor builds the list
 * template and drawer, creates and initializes the view model, wires its drawer and clear
 * callbacks back to this page, and adds bin location controls to the grid only when bin prompting
 * is on. Focus moves to the first input on the first appearance and after each clear.
 */
using Xamarin.Forms;

using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Models;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.Tims.Pages
{
    using IxreVio.MobileCore.UserInterface.Pages;
    using IxreVio.MobileCore.UserInterface.Helpers;
    using IxreVio.Tims.Models;

    public partial class PhysicalInventoryEntryPage : BaseDetailPage
    {
        readonly PhysicalInventoryEntryPageViewModel mViewModel;
        bool mHasPageAppearedAlready = false;

        public PhysicalInventoryEntryPage(object data)
        {
            InitializeComponent();
            HistoryListView.ItemTemplate = (DataTemplate)LoadDataTemplate();
            AddDrawer(RecountDrawer);

            mViewModel = new PhysicalInventoryEntryPageViewModel();
            // The cast throws if data is not a PhysicalInventoryHardgood.
            mViewModel.Initialize((PhysicalInventoryHardgood)data);
            mViewModel.ShowHideDrawer = (index) => { ShowHideDrawer(index); };
            mViewModel.ClearAction = () => { _TryFocusBinLocation(); };

            if (mViewModel.DoPromptForBinLocations)
            {
                int row = 3;
                // All four bin controls share row 3, column 0, stacking in one cell.
                MainGrid.AddChild(BinLocationEntry, row, 0, 1, 1);
                MainGrid.AddChild(BinLocationSearch, row, 0, 1, 1);
                MainGrid.AddChild(BinLocationScan, row, 0, 1, 1);
                MainGrid.AddChild(BinLocationBoxView, row, 0, 1, 1);
            }

            // Binding comes last, so it sees the fully initialized view model.
            BindingContext = mViewModel;
        }

        public override IPageViewModel ViewModel
        {
            get
            {
                return mViewModel;
            }
        }

        void _TryFocusBinLocation()
        {
            // Focus is skipped in single-count mode or when scanning is the configured default.
            if (!mViewModel.IsSingleCountMode && !StaticConfiguration.UserConfiguration.UseScanningForDefaultPhysicalInventoryEntry)
            {
                if (mViewModel.DoPromptForBinLocations)
                {
                    BinLocationEntry.Focus();
                }
                else
                {
                    ItemEntry.Focus();
                }
            }
        }

        protected override void OnAppearing()
        {
            if (!mHasPageAppearedAlready)
            {
                _TryFocusBinLocation();
            }

            base.OnAppearing();
            // Set after the first pass, so returning to the page keeps the existing focus.
            mHasPageAppearedAlready = true;
        }
    }
}
