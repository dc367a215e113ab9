/*
 * Lists the tracking entries of one inventory item on the current truck and filters them by
 * primary identifier. Initialize must run first, because it supplies the item, fills ListItems and
 * calls FinalizeListItems. ViewLocationCommand runs its work on the main thread, looks up the
 * entry whose identifier matches the argument, shows any error in a dialog, and then releases its
 * action lock after a delay.
 */
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
	public class TruckInventoryItemPageViewModel
		: BaseListPageHelperViewModel<ITruckInventoryTrackingInformationViewModel, ViewModelHelper>
	{
		#region View Bindings

		/// <summary>
		/// For example, truck number 12 with description "North route" gives "12 - North route".
		/// </summary>
		public string GenericInformation => $"{CurrentTruck.Instance.TruckNumber} - {CurrentTruck.Instance.Description}";

		private TimsRelayCommand<object> mViewLocationCommand;
		public TimsRelayCommand<object> ViewLocationCommand
		{
			get
			{
				return mViewLocationCommand ?? (mViewLocationCommand = new TimsRelayCommand<object>(
					(primaryIdentifier) =>
					{
						if (ActionLockCoordinator.CanActionExecute(BuildActionUri(
							    mViewLocationCommand.Name), true))
						{
							ThreadCoordinator.BeginInvokeOnMainThread(() =>
							{
								UserDialogs.ShowLoading("Loading map...");
								try
								{
									// First throws when no entry matches, and the cast throws when
									// the argument is not a string; both cases land in the catch
									// and show a "Mapping Error" dialog.
									var itemModel = ItemViewModel.TrackingInformationViewModels.First(
										vm => vm.PrimaryIdentifier.Matches((string)primaryIdentifier));
								}
								catch (System.Exception exception)
								{
									DialogManager.Show(new DialogMessage
									{
										Title = "Mapping Error",
										Message = $"Exception: {exception}",
										ButtonAcceptText = "OK"
									});
								}

								// Runs after the try and the catch, so the loading indicator is
								// hidden and the lock is released on both paths.
								UserDialogs.HideLoading();
								ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(
									mViewLocationCommand.Name));
							});
						}
					}));
			}
		}

		#endregion

		#region View Model Properties

		public ITruckInventoryViewModel ItemViewModel { get; set; }

		/// <summary>
		/// Falls back to an empty string when the item has no filter text.
		/// </summary>
		public override string SearchBarPlaceholderText => ItemViewModel.FilterText ?? "";

		#endregion

		#region Initialization

		public void Initialize(ITruckInventoryViewModel inventoryItemViewModel)
		{
			PageTitle = "Inventory Item";
			ShowBackIcon = true;
			ShowMenuIcon = false;

			ItemViewModel = inventoryItemViewModel;
			ListItems = ItemViewModel.TrackingInformationViewModels;
			FinalizeListItems();
		}

		#endregion

		#region Overrides

		protected override List<ITruckInventoryTrackingInformationViewModel> GetFilteredListItems()
		{
			// string.Contains is an ordinal, case-sensitive match, so a filter of "ab" does not
			// match the identifier "AB12".
			return ListItems.Where(item => item.PrimaryIdentifier.Contains(FilterText)).ToList();
		}

		#endregion
	}
}
