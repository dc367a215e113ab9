/*
 * Code-behind for the settings screen. It builds the application-modes menu grid for the Settings
 * group and adds a close icon at its top end. The grid becomes the page content, and the page
 * binds to a new SettingsPageViewModel.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
	public partial class SettingsPage : BaseContentPage
	{
		private SettingsPageViewModel mViewModel;

		public SettingsPage()
		{
			InitializeComponent();

			var closeImage = new ClickableSvgImageView
			{
				HorizontalOptions = LayoutOptions.End,
				ImageHeightWidth = AppStyles.DeviceIconSize20,
				Padding = new Thickness(20, 12, 12, 20),
				SvgFileName = "CloseBlack.svg",
				VerticalOptions = LayoutOptions.Start
			};

			// The command binding has no source yet; it resolves against the view model set as
			// BindingContext at the end of the constructor.
			closeImage.SetBinding(ClickableSvgImageView.CommandProperty, "BackCommand");

			var grid = MenuBuilder.BuildApplicationModesMenu(ApplicationModeGroupType.Settings);
			grid.AddChild(closeImage, 0, 1, 1, 1);
			Content = grid;

			mViewModel = new SettingsPageViewModel();

			BindingContext = mViewModel;
		}

		public override IPageViewModel ViewModel => mViewModel;
	}
}
