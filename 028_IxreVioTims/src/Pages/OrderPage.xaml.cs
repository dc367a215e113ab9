/*
 * Sets up the order screen by wrapping the navigation data in a page view model and adjusting
 * controls from the order's mode and transfer settings. It binds the page to that view model last.
 * Tapping the customer criteria bar shows or hides the header.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.ViewModels;

using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
	[XamlFilePath("Pages/OrderPage.xaml")]
	public partial class OrderPage : BaseContentPage
	{
		private readonly OrderPageViewModel mViewModel;
		private readonly LazyDependency<CustomerCriteriaInformationBarViewModel> mCustomerCriteriaInformationBarViewModel = new LazyDependency<CustomerCriteriaInformationBarViewModel>();
		private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();

		public OrderPage(object data)
		{
			InitializeComponent();
			// The data must be an OrderPageModel; any other type makes this cast throw.
			mViewModel = new OrderPageViewModel((OrderPageModel)data)
			{
				FocusShipDate = () =>
				{
					// The flag ends false after each call, so every focus request goes through a
					// fresh false-to-true change.
					ShipDatePicker.ShowDialog = true;
					ShipDatePicker.ShowDialog = false;
				},
				FocusQuoteExpirationDate = () =>
				{
					QuoteExpirationDatePicker.ShowDialog = true;
					QuoteExpirationDatePicker.ShowDialog = false;
				}
			};

			// The ship date is highlighted for modes other than Order, except on a new warehouse
			// transfer.
			if (mViewModel.OrderViewModel.Order.MobileOrderMode != MobileOrderMode.Order && !mViewModel.OrderViewModel.IsNewWarehouseTransfer)
			{
				ShipDateLabel.TextColor = AppColors.OrangeTims;
			}
			if (mViewModel.OrderViewModel.IsNewWarehouseTransfer)
			{
				PurchaseOrderGrid.IsVisible = false;
			}
			// Existing transfers hide line adding when purchase orders are created at the
			// OrdersSelected stage.
			if (mViewModel.OrderViewModel.Order.IsWarehouseTransfer && !mViewModel.OrderViewModel.IsNewWarehouseTransfer)
			{
				if (StaticConfiguration.Order.TransferPurchaseOrderCreationTime == IxreVio.MobileCore.Models.Enums.TransferPurchaseOrderCreationTime.OrdersSelected)
				{
					LineAddIcon.IsVisible = false;
				}
			}
			// Reading this property resolves the lazy dependency on first use.
			CustomerCriteriaInformationBarViewModel.SetTapAction(() =>
			{
				mViewModel.ShowHeader = !mViewModel.ShowHeader;
			});

			BindingContext = mViewModel;
		}

		public override IPageViewModel ViewModel { get { return mViewModel; } }
		protected CustomerCriteriaInformationBarViewModel CustomerCriteriaInformationBarViewModel { get { return mCustomerCriteriaInformationBarViewModel.Value; } }
		protected ILocalSettings LocalSettings { get { return mLocalSettings.Value; } }

	}
}
