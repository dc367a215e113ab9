/*
 * Builds a form page for receiving material from a vendor, using a ReceiveFromVendorPageViewModel
 * that the page creates and initializes itself. The constructor initializes the view model before
 * it builds the controls, because the IsItemRequired and IsLocationRequired flags decide which
 * fields appear. The view model becomes the binding context only after the content is built.
 * Fields are added to one standard grid through the shared CylinderUserInterfaceFactory, and that
 * grid is wrapped in a scroll view. The vendor entry is focused the first time the page appears,
 * and system back presses are consumed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReceiveFromVendorPage : BaseDetailPage
	{
		#region Fields

		readonly ReceiveFromVendorPageViewModel mViewModel;

		/// <summary>
		/// Makes the initial focus happen once, so later appearances leave focus where it is.
		/// </summary>
		private bool mHasAppeared = false;

		#endregion

		#region Controls

		/// <summary>
		/// Assigned while the content is built in the constructor, so it is already set when
		/// OnAppearing focuses it.
		/// </summary>
		CUEntryMaterial mVendorEntry;

		#endregion

		#region Constructors

		public ReceiveFromVendorPage()
		{
			InitializeComponent();

			mViewModel = new ReceiveFromVendorPageViewModel();

			mViewModel.Initialize();

			ReceiveFromVendorGrid.AddChild(_BuildPageContent(), 1, 0, 1, 1);

			BindingContext = mViewModel;
		}

		#endregion

		public override IPageViewModel ViewModel
		{
			get { return mViewModel; }
		}

		ScrollView _BuildPageContent()
		{
			var scrollView = new ScrollView();

			Grid outerGrid = CylinderUserInterfaceFactory.BuildStandardPageGrid();
			// Read once and passed to both the item and the lot number builders.
			bool useCameraAsScanner = mViewModel.IsUsingCameraAsScanner;

			// Show Vendor
			mVendorEntry = CylinderUserInterfaceFactory.AddVendor(outerGrid);

			if (mViewModel.IsItemRequired)
			{
				// Show Item and Location
				CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.SupplierPart].UsesValidatableObject = true;
				// The shared SupplierPart entry's UsesValidatableObject flag is true during this
				// call, and the next line sets it back to false so later builds through the same
				// static dictionary see false. The lot number, expiration, shelf life and volume
				// fields below follow the same pattern.
				CylinderUserInterfaceFactory.AddItemAndLocation(outerGrid, mViewModel.AllowLocationEntry, useCameraAsScanner);
				CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.SupplierPart].UsesValidatableObject = false;
			}

			// This check does not depend on IsItemRequired, so when both flags are set the
			// receiving location field is added along with the item-and-location fields.
			if (mViewModel.IsLocationRequired)
			{
				// Show Location
				CylinderUserInterfaceFactory.AddLocation(outerGrid, CylinderFieldType.ReceivingLocation, true);
			}

			// Show Workflow State
			CylinderUserInterfaceFactory.AddWorkflowState(outerGrid);

			// Show Lot Number from viewmodel
			CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.LotNumber].UsesValidatableObject = true;
			CylinderUserInterfaceFactory.AddLotNumber(outerGrid, useCameraAsScanner);
			CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.LotNumber].UsesValidatableObject = false;

			// Show Lot Expiration Date
			CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.LotNumberExpirationDate].UsesValidatableObject = true;
			CylinderUserInterfaceFactory.AddLotExpirationDate(outerGrid, "IsLotExpirationDateRequired");
			CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.LotNumberExpirationDate].UsesValidatableObject = false;

			// Show Shelf Life
			CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.ShelfLifeDate].UsesValidatableObject = true;
			CylinderUserInterfaceFactory.AddShelfLifeDate(outerGrid, "IsShelfLifeRequired");
			CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.ShelfLifeDate].UsesValidatableObject = false;

			// Show Volume
			CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.Volume].UsesValidatableObject = true;
			CylinderUserInterfaceFactory.AddVolume(outerGrid, "IsVolumeRequired");
			CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.Volume].UsesValidatableObject = false;

			scrollView.Content = outerGrid;
			return scrollView;
		}

		#region Event Handlers

		protected override void OnAppearing()
		{
			if (!mHasAppeared)
			{
				mHasAppeared = true;
				mVendorEntry.Focus();
			}

			base.OnAppearing();
		}

		/// <summary>
		/// Returning true marks the press as handled, so Xamarin.Forms does not pop this page.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			// Disable the back button.
			return true;
		}

		#endregion
	}
}
