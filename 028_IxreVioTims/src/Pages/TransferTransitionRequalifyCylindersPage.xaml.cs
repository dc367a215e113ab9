/*
 * Builds a detail page whose form fields depend on its view model. The constructor resolves and
 * initializes the view model, then builds a scrollable grid of cylinder fields from a shared
 * factory and places it into the grid declared in XAML. The view model's visibility flags decide
 * at build time whether the truck and retest-date fields exist. The hardware back key is
 * swallowed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Pages
{
    public partial class TransferTransitionRequalifyCylindersPage : BaseDetailPage
    {
        //
        // Private fields
        //
        private readonly ITransferTransitionRequalifyPageViewModel mViewModel;


        public TransferTransitionRequalifyCylindersPage()
        {
            // This must run first, because the XAML-declared grid used below is created here.
            InitializeComponent();

            ViewModelHelper vmHelper = new ViewModelHelper();
            mViewModel = vmHelper.ResolveTransferTransitionRequalifyViewModel();
            // Initialize runs before the content is built, since the builder reads the view
            // model's prompt and visibility flags.
            mViewModel.Initialize();

            TransferTransitionRequalifyCylindersGrid.AddChild(_BuildPageContent(), 1, 0, 1, 1);
            BindingContext = mViewModel;
        }


        /// <summary>
        /// Returns the same instance that is set as BindingContext.
        /// </summary>
        public override IPageViewModel ViewModel => mViewModel;


        private ScrollView _BuildPageContent()
        {
            ScrollView mainScrollView = new ScrollView();

            Grid mainGrid = CylinderUserInterfaceFactory.BuildStandardPageGrid();

            // Location
            CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.Location].Prompt = mViewModel.LocationPrompt;
            // The factory's field settings are shared, so the validatable flag is switched on only
            // around this one add. It is set to false again afterwards so later builds do not
            // inherit it.
            CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.Location].UsesValidatableObject = true;
            CylinderUserInterfaceFactory.AddLocation(mainGrid, CylinderFieldType.Location, true);
            CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.Location].UsesValidatableObject = false;

            if (mViewModel.IsTruckVisible)
            {
                CylinderUserInterfaceFactory.AddTruck(mainGrid);
            }

            if (mViewModel.IsRetestDateVisible)
            {
                // The string matches the name of the view model flag checked just above.
                CylinderUserInterfaceFactory.AddRetestDate(mainGrid, "IsRetestDateVisible");
            }

            // This uses the same on, add, off toggle as Location, applied to the workflow-state
            // field settings.
            CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.WorkFlowState].UsesValidatableObject = true;
            CylinderUserInterfaceFactory.AddWorkflowState(mainGrid);
            CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.WorkFlowState].UsesValidatableObject = false;

            mainScrollView.Content = mainGrid;
            return mainScrollView;
        }

        protected override bool OnBackButtonPressed()
        {
            // Disable the back hardware key.  The only way to navigate from this page is via the Save button.
            return true;
        }
    }
}
