/*
 * Hosts a page that shows one cylinder's fields for verifying a change, with a view model as the
 * binding context. The constructor initializes the view model from the passed cylinder, builds a
 * scrolling grid of field rows and places it in the XAML grid. Rows are added in a fixed order,
 * mostly through the cylinder UI factory. Some rows depend on view model flags that are read once,
 * at build time. The Android back button runs the view model's cancel command.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class VerifyChangeCylindersPage : BaseDetailPage
    {
        #region Local Instances

        /// <summary>
        /// Shared by the content builder, the ViewModel property and the back handler; it must be
        /// initialized before _BuildPageContent reads its flags.
        /// </summary>
        private readonly VerifyChangeCylindersPageViewModel mViewModel;

        #endregion

        #region Constructors

        public VerifyChangeCylindersPage(object data)
        {
            InitializeComponent();

            mViewModel = new VerifyChangeCylindersPageViewModel();
            // The data argument is cast directly to Cylinder, so an object of another type throws
            // InvalidCastException here. Initialize runs first because the content builder reads
            // flags such as IsCylinderAtVendorSite.
            mViewModel.Initialize((Cylinder)data);

            // The scroll view goes into row 2, column 0 of the XAML grid, with a span of one row
            // and one column.
            VerifyChangeDetailGrid.AddChild(_BuildPageContent(), 2, 0, 1, 1);
            BindingContext = mViewModel;
        }

        #endregion

        #region ViewModel Property

        public override IPageViewModel ViewModel
        {
            get { return mViewModel; }
        }

        #endregion

        #region UI Control Creation

        /// <summary>
        ///     Create the scrollable content of the page
        /// </summary>
        /// <returns></returns>
        private ScrollView _BuildPageContent()
        {
            var scrollView = new ScrollView();

            var grid = CylinderUserInterfaceFactory.BuildStandardPageGrid();

            // Read once and passed to both the item/location helper and the lot number helper.
            var isUsingCameraAsScanner = mViewModel.IsUsingCameraAsScanner;

            // CAT Entry
            grid.RowDefinitions.Add(FormsExtension.AutoRow());
            var catEntry =
                CylinderUserInterfaceFactory.BuildStandarMaterialEntry(CylinderFieldType.TagId);

            // A row is added just before each entry, so RowDefinitions.Count - 1 targets that new
            // row. For example, if the grid holds 4 rows after the Add, the entry goes into row 3
            // and spans all three columns.
            grid.AddChild(catEntry, grid.RowDefinitions.Count - 1, 0, 1, 3);
            CylinderUserInterfaceFactory.AddDisabledBoxView(grid, 3);
            // Serial Number
            grid.RowDefinitions.Add(FormsExtension.AutoRow());
            var serialEntry =
                CylinderUserInterfaceFactory.BuildStandarMaterialEntry(CylinderFieldType.ManufacturersSerialNumber);

            grid.AddChild(serialEntry, grid.RowDefinitions.Count - 1, 0, 1, 3);
            CylinderUserInterfaceFactory.AddDisabledBoxView(grid, 3);
            // Item
            CylinderUserInterfaceFactory.AddItemAndLocation(grid, mViewModel.AllowLocationEntry, isUsingCameraAsScanner);

            //state
            CylinderUserInterfaceFactory.AddWorkflowState(grid);

            // Customer Tracking Number
            if (mViewModel.IsCylinderAtCustomerSite)
            {
                // The customer row is added only when the cylinder is at a customer site. The PO
                // row below follows the same pattern for vendor sites, so both rows appear if both
                // flags are true.
                var customerEntry =
                    CylinderUserInterfaceFactory.BuildStandarMaterialEntry(
                        CylinderFieldType.Customer);

                grid.RowDefinitions.Add(FormsExtension.AutoRow());
                grid.AddChild(customerEntry, grid.RowDefinitions.Count - 1, 0, 1, 3);
                CylinderUserInterfaceFactory.AddDisabledBoxView(grid, 3);
            }

            // PO Entry
            if (mViewModel.IsCylinderAtVendorSite)
            {
                var poEntry = CylinderUserInterfaceFactory.BuildStandarMaterialEntry(
                    CylinderFieldType.PurchaseOrderNumber);

                grid.RowDefinitions.Add(FormsExtension.AutoRow());
                grid.AddChild(poEntry, grid.RowDefinitions.Count - 1, 0, 1, 3);
                CylinderUserInterfaceFactory.AddDisabledBoxView(grid, 3);
            }

            // lot
            CylinderUserInterfaceFactory.AddLotNumber(grid, isUsingCameraAsScanner, "IsLotNumberVisible");
            // Lot Expiration Date
            CylinderUserInterfaceFactory.AddLotExpirationDate(grid, "IsLotExpirationDateRequired");

            // Shelf Life Date
            CylinderUserInterfaceFactory.AddShelfLifeDate(grid, "IsShelfLifeRequired");

            // Manufacture Date
            CylinderUserInterfaceFactory.AddManufacturersDate(grid);


            // Retest Date
            CylinderUserInterfaceFactory.AddRetestDate(grid, null);

            // DOT Number
            CylinderUserInterfaceFactory.AddDotNumber(grid);

            // Truck
            CylinderUserInterfaceFactory.AddTruck(grid);

            // size
            CylinderUserInterfaceFactory.AddVolume(grid, "IsVolumeRequired");

            // More Info Box
            grid.RowDefinitions.Add(FormsExtension.AutoRow());
            // Built here rather than by a factory helper. TextChanges lets it grow as text is
            // entered inside its auto-height row.
            var notes = new Editor
            {
                AutoSize = EditorAutoSizeOption.TextChanges,
                Placeholder = CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.Notes].Prompt,
                Margin = new Thickness(0, 10, 0, 0)
            };
            // The notes editor is bound through its text property, using the binding path the
            // factory dictionary holds for notes.
            notes.SetBinding(Editor.TextProperty,
                new Binding(CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.Notes]
                    .PropertyBinding));

            grid.AddChild(notes, grid.RowDefinitions.Count - 1, 0, 1, 3);
            CylinderUserInterfaceFactory.AddDisabledBoxView(grid, 3);

            // Exchange controls depend on the view model flag, while the plus-and-star row is
            // added in every case.
            if (mViewModel.CanExchangeCylinder)
            {
                CylinderUserInterfaceFactory.AddExchange(grid);
            }
            CylinderUserInterfaceFactory.AddPlusAndStar(grid);
            scrollView.Content = grid;
            return scrollView;
        }

        #endregion

        #region Android Navigate Back

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so Xamarin.Forms does not perform
            // its default back navigation.
            mViewModel.CancelCommand.Execute(null);
            return true;
        }

        #endregion

    }
}
