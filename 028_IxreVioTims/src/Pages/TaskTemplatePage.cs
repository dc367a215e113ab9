/*
 * Builds a Xamarin.Forms page that creates and initializes its own view model in the constructor,
 * binds to it, and exposes it through the ViewModel override.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
	public partial class TaskTemplatePage : BaseContentPage
	{
		readonly TaskTemplatePageViewModel mViewModel;

		public TaskTemplatePage()
		{
			this.InitializeComponent();

			mViewModel = new TaskTemplatePageViewModel();
			mViewModel.Initialize();

			// Assigned after Initialize, so bindings first read an initialized view model.
			this.BindingContext = mViewModel;
		}

		public override IPageViewModel ViewModel
		{
			get { return mViewModel; }
		}
	}
}
