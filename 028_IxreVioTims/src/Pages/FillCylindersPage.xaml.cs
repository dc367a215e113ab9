/*
 * Builds the cylinder-filling screen in code: the constructor creates and initializes the view
 * model, inserts a scrolling grid of item, location, workflow state, lot, date and volume fields
 * into the XAML grid, then binds the page to the view model. Focus goes to the item entry on first
 * appearance only, and the back button is consumed.
 */
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
   [XamlCompilation(XamlCompilationOptions.Compile)]
   public partial class FillCylindersPage : BaseDetailPage
   {
      readonly FillCylindersPageViewModel mViewModel = null;
      bool mHasAppeared = false;
      CUEntry mItemEntry = null;

      public FillCylindersPage()
      {
         InitializeComponent();

         mViewModel = new FillCylindersPageViewModel();
         // Must run before _BuildPageContent, which reads AllowLocationEntry and
         // IsUsingCameraAsScanner from the view model.
         mViewModel.Initialize();
         FillCylindersGrid.AddChild(_BuildPageContent(), 1, 0, 1, 1);
         BindingContext = mViewModel;
      }

      public override IPageViewModel ViewModel
      {
         get { return mViewModel; }
      }

      ScrollView _BuildPageContent()
      {
         ScrollView ps_contentView = new ScrollView();
         Grid po_grid = CylinderUserInterfaceFactory.BuildStandardPageGrid();

         bool pb_isUsingCameraAsScanner = mViewModel.IsUsingCameraAsScanner;

         mItemEntry = CylinderUserInterfaceFactory.AddItemAndLocation(po_grid, mViewModel.AllowLocationEntry, pb_isUsingCameraAsScanner);

         CylinderUserInterfaceFactory.AddWorkflowState(po_grid);
         CylinderUserInterfaceFactory.AddLotNumber(po_grid, pb_isUsingCameraAsScanner, null);
         // Each string names the view-model property handed to that field builder.
         CylinderUserInterfaceFactory.AddLotExpirationDate(po_grid, "IsLotExpirationDateRequired");
         CylinderUserInterfaceFactory.AddShelfLifeDate(po_grid, "IsShelfLifeRequired");
         CylinderUserInterfaceFactory.AddVolume(po_grid, "IsVolumeRequired");

         ps_contentView.Content = po_grid;

         return ps_contentView;
      }

      protected override void OnAppearing()
      {
         // The flag limits auto-focus to the first appearance, not to later returns to this page.
         if (!mHasAppeared)
         {
            mHasAppeared = true;

            mItemEntry.Focus();
         }

         base.OnAppearing();
      }

      protected override bool OnBackButtonPressed()
      {
         // Returning true marks the back press as handled, so it does not pop this page.
         return true;
      }
   }
}
