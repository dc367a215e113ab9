/*
 * Lets the user search vendors on the server and pick one. Initialize keeps the model's filter
 * text, and SetFilterText applies it once and then clears it. Search checks the filter length,
 * clears the list, calls the payables manager behind a loading dialog, and adds a VendorViewModel
 * row for each result or shows a message. Rows that are already loaded are filtered locally
 * against each row's fields, and selecting a row returns its Vendor through Back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.BusinesLogic;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Managers.Contracts;

namespace IxreVio.Tims.ViewModels
{
	public class VendorListPageViewModel : BaseListPageHelperViewModel<VendorViewModel, ViewModelHelper>
	{
		#region Constant Fields

		private const string VENDOR_SEARCH_TITLE = "Vendor Search";

		#endregion

		#region Fields

		private string mSavedFilterText;
		/// <summary>
		/// Resolved on the first read of PayablesManager.
		/// </summary>
		private readonly LazyDependency<IPayablesManager> mPayablesManager = new LazyDependency<IPayablesManager>();

		#endregion

		#region Properties

		protected IPayablesManager PayablesManager => mPayablesManager.Value;
		public bool IsUsingCameraAsScanner => ViewModelHelper.IsUsingCameraAsScanner;

		public override string SearchBarPlaceholderText => "Filter and search vendors";

		#endregion

		#region Methods

		public void Initialize(VendorListPageModel model)
		{
			PageTitle = "Vendors";

			mSavedFilterText = model.FilterText;

			FinalizeListItems();
		}

		public async override Task Search()
		{
			// Example: if the allowed length is 3, the filter "AB" shows the too-short message and
			// leaves the list untouched.
			if (FilterText.Length >= CoreConstants.AllowedSearchLength(SearchType.Vendor))
			{
				// Cleared before the call, so an error or an empty result leaves an empty list.
				ListItems.Clear();

				Result<List<Vendor>> result = await DialogManager.AwaitTask(async () =>
				{
					return await PayablesManager.SearchVendors(new Vendor { SearchText = FilterText });
				},
				"Searching vendors...");

				if (!TryHandleAuthorizationFailure(result.ErrorCode, NavigateForward))
				{
					if (result.Success)
					{
						if (result.Value.HasData())
						{
							foreach (var vendor in result.Value)
							{
								ListItems.Add(new VendorViewModel(vendor));
							}
						}
						else
						{
							DialogManager.Show(new DialogMessage
							{
								Title = VENDOR_SEARCH_TITLE,
								Message = "No vendors found",
								ButtonAcceptText = "OK"
							});
						}
					}
					else
					{
						DialogManager.Show(new DialogMessage
						{
							Title = VENDOR_SEARCH_TITLE,
							Message = $"Error: {result.Message}",
							ButtonAcceptText = "OK"
						});
					}

					// Runs for success, empty and error outcomes, but not after a handled
					// authorization failure.
					FinalizeListItems();
				}
			}
			else
			{
				DialogManager.Show(DialogMessageBuilder.BuildSearchQueryTooShortMessage(SearchType.Vendor));
			}
		}

		public void SetFilterText()
		{
			if (!string.IsNullOrWhiteSpace(mSavedFilterText))
			{
				FilterText = mSavedFilterText;

				// Cleared so the saved text is applied only once.
				mSavedFilterText = string.Empty;
			}
		}

		protected override List<VendorViewModel> GetFilteredListItems()
		{
			return ListItems.Where(item => item.Filter(FilterText)).ToList();
		}

		protected override void ItemSelectedAction()
		{
			// The selected vendor is returned only when the action lock allows it; otherwise the
			// selection is ignored.
			if (ActionLockCoordinator.CanActionExecute(BuildActionUri(), true))
			{
				Back(SelectedViewModel.Vendor);
			}
		}

		#endregion
	}
}
