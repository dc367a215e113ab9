/*
 * Code-behind for a popup-capable page that receives a cylinder from a vendor by scanning its tag.
 * The constructor registers the vendor popup, builds the view model from the passed cylinder and,
 * when scanning is allowed, makes the scanning box tappable. With a Bluetooth scanner, OnAppearing
 * focuses the search bar and keeps a reference to it, so a later "SearchBar" FocusMessage can
 * refocus it. The view model handles the back button and chooses which popup field gets focus.
 */
using IxreVio.MobileCore.BarcodeScanner;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.Views;
using GalaSoft.MvvmLight.Messaging;

namespace IxreVio.Tims.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReceiveFromVendorScanTagIdPage : BaseContentPagePopup
	{
		private readonly ReceiveFromVendorScanTagIdPageViewModel mViewModel;
		private NavBarSearchBar mNavBarSearchBar;

		private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

		public ReceiveFromVendorScanTagIdPage(object data)
		{
			PopupViews.Add(PopupType.ReceiveFromVendor, new ReceiveFromVendorPopup());
			RelativeLayout = ReceiveFromVendorRelativeLayout;
			InitializeComponent();

			mViewModel = new ReceiveFromVendorScanTagIdPageViewModel();
			// The data must be a Cylinder, or the cast throws.
			mViewModel.Initialize((Cylinder)data);
			PopupPageViewModel = mViewModel;

			// This is checked only once, at construction, so a later change to CanExecuteScanning
			// does not add or remove the tap handler.
			if (mViewModel.CanExecuteScanning)
			{
				var tapGestureRecognizer = new TapGestureRecognizer();
				tapGestureRecognizer.Tapped += (sender, eventArgs) => mViewModel.ScanButtonCommand.Execute(null);

				ScanningViewBox.GestureRecognizers.Add(tapGestureRecognizer);
			}

			BindingContext = mViewModel;
		}

		public override bool IsDetailPage => true;

		public IScanFilterPageViewModel ScanFilterPageViewModel => mViewModel;

		public override IPageViewModel ViewModel => mViewModel;

		public override void RegisterMessages()
		{
			base.RegisterMessages();

			Messenger.Register<FocusMessage>(this, message =>
			{
				// The reference is set only in OnAppearing when a Bluetooth scanner is used, so
				// otherwise this message is ignored.
				if (message.FieldName == "SearchBar" && mNavBarSearchBar != null)
				{
					mNavBarSearchBar.Focus();
				}
			});
		}

		public override void UnregisterMessages()
		{
			base.UnregisterMessages();
			// Without this, the registration from RegisterMessages would keep routing focus
			// messages to this page.
			Messenger.Unregister<FocusMessage>(this);
		}

		protected ILocalSettings LocalSettings => mLocalSettings.Value;

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// If the bluetooth scanner is in use, focus the page's search bar.
			if (LocalSettings.UseBluetoothScanner)
			{
				foreach (var child in ReceiveFromVendorSearchBar.Children)
				{
					if (child is NavBarSearchBar)
					{
						// Save reference to NavBarSearchBar so that it can be focused again when a FocusMessage is received
						var navBarSearchBar = child as NavBarSearchBar;
						mNavBarSearchBar = navBarSearchBar;
						navBarSearchBar.Focus();
					}
				}
			}
		}

		protected override bool OnBackButtonPressed()
		{
			mViewModel.BackCommand.Execute(null);
			// Returning true blocks the default back navigation and leaves it to BackCommand.
			return true;
		}

		protected override void TogglePopup(PopupType? popupKey, bool showPopup)
		{
			base.TogglePopup(popupKey, showPopup);

			if (showPopup && popupKey != null &&
				PopupViews.TryGetValue((PopupType)popupKey, out var popup))
			{
				// Volume comes first, then lot number, then shelf life date; for example, if
				// volume is not required but lot number is, "lot number" is focused.
				popup.FocusField(mViewModel.IsVolumeRequired
					? "volume"
					: mViewModel.IsLotNumberRequired
						? "lot number"
						: "shelf life date");
			}
		}
	}
}
