/*
 * Displays one customer contact by building a view model, loading it with the constructor's
 * argument and binding the page to it.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Pages
{
	public partial class ContactDetailsPage : BaseContentPage
	{
		// Methods

		public ContactDetailsPage(object data)
		{

			InitializeComponent();

			mViewModel = new ContactDetailsPageViewModel();
			// The cast throws if data is not a CustomerContact, while null passes through to
			// Initialize.
			mViewModel.Initialize((MobileCore.Models.CustomerContact)data);
			BindingContext = mViewModel;
		}

		// Properties

		public override IPageViewModel ViewModel => mViewModel;

		// Fields

		private readonly ContactDetailsPageViewModel mViewModel;
	}
}
