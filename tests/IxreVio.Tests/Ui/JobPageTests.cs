using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Contracts;
using IxreVio.Tims;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace IxreVio.Tests.Ui
{
	/// <summary>The page of each job, as the app's own DestinationResolver builds it, inflates with its view model.</summary>
	[Collection(HeadlessFormsCollection.Name)]
	public class JobPageTests
	{
		private readonly HeadlessForms mForms;

		public JobPageTests(HeadlessForms forms) { mForms = forms; }

		/// <summary>Job → the destination its caller navigates to, the data the caller passes, the view model the page shows.
		/// A mode of the home menu opens the master-detail page with that mode, as the menu's ChangeModeCommand does.</summary>
		private static readonly Dictionary<string, (DestinationMappings Destination, Func<object> Data, Type ViewModel)> mJobs =
			new Dictionary<string, (DestinationMappings, Func<object>, Type)>
			{
				["registration"] = (DestinationMappings.RegistrationPage, () => null, typeof(RegistrationPageViewModel)),
				["login"] = (DestinationMappings.LoginPage, () => LoginReasonType.StandardWorkflow, typeof(LoginPageViewModel)),
				["menu"] = (DestinationMappings.MasterDetailPage, () => null, typeof(MenuPageViewModel)),
				["customers"] = _Mode(ApplicationModeType.Customers, typeof(CustomersPageViewModel)),
				["customer detail"] = (DestinationMappings.CustomerDetailPage, () => true, typeof(CustomerDetailPageViewModel)),
				["prospects"] = _Mode(ApplicationModeType.Prospects, typeof(ProspectsPageViewModel)),
				["contacts"] = _Mode(ApplicationModeType.Contacts, typeof(MyContactsPageViewModel)),
				["tasks"] = _Mode(ApplicationModeType.Tasks, typeof(MyTasksPageViewModel)),
				["order"] = (DestinationMappings.OrderPage, _NewOrder, typeof(OrderPageViewModel)),
				["quick order"] = _Mode(ApplicationModeType.QuickOrder, typeof(QuickOrderPageViewModel)),
				["cylinder inquiry"] = _Mode(ApplicationModeType.Cylinders, typeof(CylindersPageViewModel)),
				["attach tags"] = _Mode(ApplicationModeType.AttachTags, typeof(ScanTagIdPageViewModelAttachTags)),
				["verify/change"] = _Mode(ApplicationModeType.VerifyChangeTags, typeof(ScanTagIdPageViewModelVerifyChange)),
				["fill"] = _Mode(ApplicationModeType.FillCylinders, typeof(FillCylindersPageViewModel)),
				["transfer"] = _Mode(ApplicationModeType.TransferCylinders, typeof(TransferCylinderPageViewModel)),
				["transition"] = _Mode(ApplicationModeType.TransitionCylinders, typeof(TransitionCylinderPageViewModel)),
				["requalify"] = _Mode(ApplicationModeType.RequalifyCylinders, typeof(RequalifyCylindersPageViewModel)),
				["receive from vendor"] = _Mode(ApplicationModeType.ReceivingFromVendor, typeof(ReceiveFromVendorPageViewModel)),
				["ship to vendor"] = _Mode(ApplicationModeType.ShipToVendor, typeof(ShipToVendorPageViewModel)),
				["inventory"] = _Mode(ApplicationModeType.Inventory, typeof(InventoryPageViewModel)),
				["transfers"] = _Mode(ApplicationModeType.Transfers, typeof(TransferLocationsPageViewModel)),
				["physical inventory"] = _Mode(ApplicationModeType.PhysicalInventory, typeof(PhysicalInventoryCountFilesPageViewModel)),
				["trucks"] = _Mode(ApplicationModeType.Trucks, typeof(TrucksPageViewModel)),
				["EIS"] = (DestinationMappings.EisListPage, () => null, typeof(EisListPageViewModel)),
				["settings"] = (DestinationMappings.SettingsPage, () => null, typeof(SettingsPageViewModel)),
				["notes"] = (DestinationMappings.NotePage, () => null, typeof(NotePageViewModel)),
			};

		public static IEnumerable<object[]> Jobs => mJobs.Keys.Select(job => new object[] { job });

		/// <summary>As the customer detail page starts an order: a new order for the current customer becomes the current one.</summary>
		private static object _NewOrder()
		{
			var order = new Order { Customer = CurrentCustomer.Instance };
			IocServiceProvider.Current.GetInstance<IOrdersManager>().OrderHeaderFill(order, CurrentCustomer.Instance);
			CurrentOrder.Instance = order;
			return new OrderPageModel { IsEditMode = false };
		}

		/// <summary>What a sign-in and its configuration download leave behind: a user with every authorization, the cylinder
		/// workflow states and a standard location; and a customer picked from the list.</summary>
		internal static void SignedInWithACustomer()
		{
			var settings = IocServiceProvider.Current.GetInstance<ILocalSettings>();
			settings.UserName = "jsmith";
			settings.Authorizations = Enum.GetValues<Authorizations>().ToList();
			settings.ApplicationGroupAuthorizations = Enum.GetValues<ApplicationGroupAuthorization>().Where(group => group != ApplicationGroupAuthorization.None).ToList();
			StaticConfiguration.Cylinder.CylinderWorkflowStates = new CylinderWorkflowState[0];
			IocServiceProvider.Current.GetInstance<ILocationDataAccess>().Save(new Location { LocationCode = "MAIN", Description = "Main warehouse", IsStandard = true, IsDefault = true });
			CurrentCustomer.Instance = new Customer { CustomerCode = "C100", FirstName = "Acme", Notes = new List<Note>(), Contacts = new List<CustomerContact>() };
		}

		/// <summary>As the home menu's mode tile: the mode's first sub-mode, then the master-detail page with the mode.</summary>
		private static (DestinationMappings, Func<object>, Type) _Mode(ApplicationModeType mode, Type viewModel) =>
			(DestinationMappings.MasterDetailPage, () =>
			{
				IocServiceProvider.Current.GetInstance<ILocalSettings>().ApplicationSubModeType = MenuModels.ApplicationModes[mode].ApplicationSubModeTypes?.FirstOrDefault() ?? ApplicationSubModeType.None;
				return new MasterDetailPageModel { ApplicationModeType = mode };
			}, viewModel);

		[Theory]
		[MemberData(nameof(Jobs))]
		public void TheJobsPageInflatesWithItsViewModel(string job)
		{
			var (destination, data, viewModel) = mJobs[job];
			AppStartTests.Register();
			new App();
			mForms.RunPending();
			SignedInWithACustomer();

			var page = IocServiceProvider.Current.GetInstance<IDestinationResolver>().ResolveDestination(destination, data()).ToPage();
			mForms.RunPending();

			// A master-detail page shows the job in its detail.
			var shown = page is FlyoutPage flyout ? flyout.Detail : page;
			Assert.IsType(viewModel, shown.BindingContext);
			Assert.NotNull(((ContentPage)shown).Content);
		}
	}
}
