/*
 * Code-behind for a tag-scanning page that creates and initializes its own view model and uses it
 * as the binding context. When the view model allows scanning, a tap on the scan box runs the scan
 * command. If the local settings enable a Bluetooth scanner, appearing focuses the search bar and
 * keeps it. A later FocusMessage for the "TagId" field then focuses it again, while the page is
 * registered for messages.
 */
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Settings.Contracts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.IocService;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Pages
{
	public partial class ScanTagIdPageAttachTags : ScanTagIdPage
	{
		private readonly ScanTagIdPageViewModelAttachTags mViewModel;
		private NavBarSearchBar mNavBarSearchBar;

		private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
		public ScanTagIdPageAttachTags()
		{
			mViewModel = new ScanTagIdPageViewModelAttachTags();
			mViewModel.Initialize();

			#region Event Handlers

			if (mViewModel.CanExecuteScanning)
			{
				var gesture = new TapGestureRecognizer();
				gesture.Tapped += (sender, eventArgs) => mViewModel.ScanButtonCommand.Execute(null);
				ScanViewBox.GestureRecognizers.Add(gesture);
			}
			#endregion

			BindingContext = mViewModel;
		}

		public override IPageViewModel ViewModel => mViewModel;

		public override void RegisterMessages()
		{
			base.RegisterMessages();

			Messenger.Register<FocusMessage>(this, message =>
			{
				if (message.FieldName == "TagId")
				{
					// The search bar is only remembered when the Bluetooth scanner setting is on,
					// so otherwise this does nothing.
					mNavBarSearchBar?.Focus();
				}
			});
		}

		public override void UnregisterMessages()
		{
			base.UnregisterMessages();
			Messenger.Unregister<FocusMessage>(this);
		}

		protected ILocalSettings LocalSettings => mLocalSettings.Value;

		protected override void OnAppearing()
		{
			base.OnAppearing();

			if (LocalSettings.UseBluetoothScanner)
			{
				foreach (var child in SearchBar.Children)
				{
					var navSearchBar = child as NavBarSearchBar;
					navSearchBar?.Focus();
					if (navSearchBar != null)
					{
						mNavBarSearchBar = navSearchBar;
					}
				}
			}
		}
	}
}
