/*
 * Builds a page with vendor, date-sent-to-vendor, truck and workflow-state fields inside a scroll
 * view, and binds them to a new, initialized view model. The vendor entry gets focus on first
 * display, and the back button is swallowed.
 */
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.Tims.Pages
{
	public partial class ShipToVendorPage : BaseDetailPage
	{
		#region Fields

		private readonly ShipToVendorPageViewModel mViewModel;
		private bool mHasAppeared;

		private CUEntryMaterial mVendorEntry;

		#endregion

		#region Constructors

		public ShipToVendorPage()
		{
			InitializeComponent();
			mViewModel = new ShipToVendorPageViewModel();
			mViewModel.Initialize();

			ShipToVendorGrid.AddChild(_BuildPageContent(), 1, 0, 1, 1);
			BindingContext = mViewModel;
		}

		#endregion

		#region Properties

		public override IPageViewModel ViewModel => mViewModel;

		#endregion

		#region Methods

		private ScrollView _BuildPageContent()
		{
			var mainScrollView = new ScrollView();

			var mainGrid = CylinderUserInterfaceFactory.BuildStandardPageGrid();

			// This page's vendor number is a plain string: the shared vendor field is built without its validatable binding.
			// The vendor entry is kept so OnAppearing can focus it.
			CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.Vendor].UsesValidatableObject = false;
			mVendorEntry = CylinderUserInterfaceFactory.AddVendor(mainGrid);
			// The field-type dictionary is shared through the factory, so the flag is restored
			// right away; otherwise vendor fields built later elsewhere would also lose their
			// validatable binding.
			CylinderUserInterfaceFactory.FieldTypeDictionary[CylinderFieldType.Vendor].UsesValidatableObject = true;
			CylinderUserInterfaceFactory.AddDateSentToVendor(mainGrid);
			CylinderUserInterfaceFactory.AddTruck(mainGrid);
			CylinderUserInterfaceFactory.AddWorkflowState(mainGrid);

			mainScrollView.Content = mainGrid;
			return mainScrollView;
		}

		protected override void OnAppearing()
		{
			// The flag limits focusing to the first appearance, so coming back to this page
			// doesn't refocus the vendor entry.
			if (!mHasAppeared)
			{
				mHasAppeared = true;
				mVendorEntry.Focus();
			}

			base.OnAppearing();
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true marks the press as handled, so the hardware back button does not pop
			// this page.
			return true;
		}

		#endregion
	}
}
