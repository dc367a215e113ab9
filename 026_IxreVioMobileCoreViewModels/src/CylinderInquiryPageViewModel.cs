/*
 * Builds the cylinder inquiry list from one cylinder, whose main record and each history record
 * become list items. The constructor derives each item's days in its workflow state before
 * finalizing the list. Filtering applies the shared cylinder filter clause to FilterText. After
 * finalization, group starts are flagged. A ViewCylinderLocationMessage opens the cylinder's
 * position through a map URI, guarded by an action lock that is released afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Geolocation;
using IxreVio.MobileCore.Models.Messages;
using Xamarin.Forms;

namespace IxreVio.MobileCore.ViewModels
{
	public class CylinderInquiryPageViewModel : BaseListPageViewModel<CylinderInquiryViewModel>
	{
		private const string VIEW_CYLINDER_LOCATION_MESSAGE = "ViewCylinderLocationMessage";

		public CylinderInquiryPageViewModel(Cylinder cylinder)
		{
			ShowBackIcon = true;

			PageTitle = "Cylinder Inquiry";

			ListItems.Add(new CylinderInquiryViewModel(cylinder));

			foreach (var cylinderHistory in cylinder.CylinderHistory ?? new List<CylinderHistory>())
			{
				ListItems.Add(new CylinderInquiryViewModel(cylinderHistory));
			}

			CylinderInquiryViewModel previousListItem = null;

			// Only this loop uses the ordering, and ListItems keeps its own order: items with
			// IsHistory 0 come first, then the rest newest to oldest, so for a history item
			// previousListItem is the next-newer entry.
			foreach (var listItem in
				ListItems
					.OrderBy(vm => vm.IsHistory)
					.ThenByDescending(vm => vm.LastTransactionDateTime))
			{
				// History items count whole days between the next-newer entry and their own date,
				// e.g. entries 3 days 20 hours apart give "3", since TimeSpan.Days truncates.
				if (listItem.IsHistory == 1)
				{
					// A date on DateTime.MinValue's day marks a missing date (the time of day is still
					// set); any entry that has one gets no day count.
					if (previousListItem != null && previousListItem.LastTransactionDateTime.Date != DateTime.MinValue &&
						listItem.LastTransactionDateTime.Date != DateTime.MinValue)
					{
						// previousListItem is "after" this one in time, so subtract that time (as a lowerbound estimate)
						listItem.DaysInWorkflowState = (previousListItem.LastTransactionDateTime -
														listItem.LastTransactionDateTime)
							.Days
							.ToString();
					}
				}
				else
				{
					if (listItem.LastTransactionDateTime.Date != DateTime.MinValue)
					{
						// Non-history items count whole days from their last transaction until
						// now.
						listItem.DaysInWorkflowState = (DateTime.Now - listItem.LastTransactionDateTime)
							.Days
							.ToString();
					}
				}

				previousListItem = listItem;
			}

			FinalizeListItems();
		}

		public override string SearchBarPlaceholderText => "Filter results";

		#region Instance Methods
		public override void RegisterMessages()
		{
			base.RegisterMessages();

			Messenger.Register<ViewCylinderLocationMessage>(this, (message) =>
				{
					if (ActionLockCoordinator.CanActionExecute(BuildActionUri(VIEW_CYLINDER_LOCATION_MESSAGE), true))
					{
						_ViewCylinderLocationOnMap(message.Cylinder);
					}
				});
		}

		public override void UnregisterMessages()
		{
			base.UnregisterMessages();

			Messenger.Unregister<ViewCylinderLocationMessage>(this);
		}

		private void _ViewCylinderLocationOnMap(Cylinder cylinder)
		{
			UserDialogs.ShowLoading("Loading map...");

			try
			{
				// Latitude.Value and Longitude.Value throw when either is null; that, like any
				// failure in building or opening the URI, is swallowed, so the loading indicator
				// is still hidden and the lock still released.
				Device.OpenUri(new Uri(ViewModelMapHelper.GetMapUri(
					new GeolocationPosition((double)cylinder.Latitude.Value, (double)cylinder.Longitude.Value),
					cylinder.Barcode)));
			}
			catch (Exception)
			{
			}

			UserDialogs.HideLoading();

			ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(VIEW_CYLINDER_LOCATION_MESSAGE));
		}
		#endregion

		#region Filtering and Sorting and Ordering
		protected override List<CylinderInquiryViewModel> GetFilteredListItems()
		{
			return ListItems.Where(CoreListViewFilterer.StandardCylinderInquiryViewModelFilterClause(FilterText)).ToList();
		}

		protected override void PostFinalizationProcessing()
		{
			foreach (var finalizedListItem in FinalizedListItems)
			{
				if (finalizedListItem.IsHistory == 0)
				{
					finalizedListItem.IsFirstInGrouping = true;
				}
				else
				{
					// Marks the first history entry in finalized order and stops, so later history
					// entries keep whatever flag they already had.
					finalizedListItem.IsFirstInGrouping = true;
					break;
				}
			}

			base.PostFinalizationProcessing();
		}
		#endregion
	}
}
