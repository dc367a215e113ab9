/*
 * Shows a fill view for the cylinder passed in as data, with optional tap-to-scan and a scanning
 * area that can collapse. The view model is the binding context and handles back navigation and
 * popups. The page sends hardware back presses to it, passes focus messages to the Bluetooth
 * search bar found when the page appears, and focuses the volume field when a registered popup
 * opens.
 */
using IxreVio.MobileCore.BarcodeScanner;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Helpers;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Views;
using Xamarin.Forms;

namespace IxreVio.Tims.Pages
{
	public partial class FillCylindersScanTagIdPage : BaseContentPagePopup
	{
		private readonly FillCylindersScanTagIdPageViewModel mViewModel;
		private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
		private NavBarSearchBar mNavBarSearchBar;
		private readonly ScanningViewHider mScanningViewHider;

		public FillCylindersScanTagIdPage(object data)
		{
			// Registering the volume popup under its key lets TogglePopup find it later.
			PopupViews.Add(PopupType.CylinderVolume, new CylinderVolumePopup());
			RelativeLayout = FillCylindersRelativeLayout;
			InitializeComponent();
			// If data is non-null and not a Cylinder, this cast throws.
			mViewModel = new FillCylindersScanTagIdPageViewModel((Cylinder)data);
			PopupPageViewModel = mViewModel;

			if (mViewModel.CanExecuteScanning)
			{
				var tapGestureRecognizer = new TapGestureRecognizer();
				tapGestureRecognizer.Tapped += (s, e) => mViewModel.ScanButtonCommand.Execute(null);
				ScanningViewBox.GestureRecognizers.Add(tapGestureRecognizer);
				// The hider collapses and expands row 2 of ContentGrid. It exists only when
				// scanning is available, so otherwise ExpandCollapse is left unset.
				mScanningViewHider = new ScanningViewHider(CollapseLabel, ExpandCollapseGrid, ScanningView, ContentGrid.RowDefinitions[2]);
				mViewModel.ExpandCollapse = mScanningViewHider.ShowHidScanningWindow;
			}
			BindingContext = mViewModel;
		}

		public override bool IsDetailPage => true;

		public IScanFilterPageViewModel ScanFilterPageViewModel => mViewModel;

		public override IPageViewModel ViewModel => mViewModel;

		public override void RegisterMessages()
		{
			base.RegisterMessages();
			Messenger.Register<MobileCore.Models.Messages.FocusMessage>(this, message =>
			{
				// mNavBarSearchBar is set only in OnAppearing when the Bluetooth scanner is
				// enabled, so focus messages do nothing before that.
				if (message.FieldName == nameof(SearchBar) && mNavBarSearchBar != null)
				{
					mNavBarSearchBar.Focus();
				}
			});
		}

		public override void UnregisterMessages()
		{
			base.UnregisterMessages();
			Messenger.Unregister<MobileCore.Models.Messages.FocusMessage>(this);
		}

		protected ILocalSettings LocalSettings => mLocalSettings.Value;

		protected override void OnAppearing()
		{
			base.OnAppearing();
			if (LocalSettings.UseBluetoothScanner)
			{
				foreach (var view in FillCylindersSearchBar.Children)
				{
					if (view is NavBarSearchBar searchBar)
					{
						// If there are several NavBarSearchBar children, each gets focus in turn
						// and the last one is kept.
						mNavBarSearchBar = searchBar;
						searchBar.Focus();
					}
				}
			}
		}

		protected override bool OnBackButtonPressed()
		{
			mViewModel.BackCommand.Execute(null);

			// Returning true stops the default back navigation, so only BackCommand decides what
			// happens.
			return true;
		}

		protected override void TogglePopup(PopupType? popupKey, bool showPopup)
		{
			base.TogglePopup(popupKey, showPopup);
			// A popup gets focus only when it is being shown and its key was registered, such as
			// CylinderVolume.
			if (showPopup && popupKey.HasValue && PopupViews.TryGetValue(popupKey.Value, out BasePopup value))
			{
				value.FocusField("volume");
			}
		}
	}
}
