/*
 * Lists cylinder workflow states for the user to pick from and marks those that match stored top
 * favorites. Initialize builds row view models from the tuple's list and preselects the row whose
 * State equals the tuple's string. It then loads favorites and finalizes the list. Selecting a row
 * updates the stored favorites and returns the chosen state to the previous page. Clearing
 * favorites asks for confirmation, deletes the stored workflow-state favorites, and rebuilds the
 * flags and grouping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.Tims.Managers.Contracts;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
	public class WorkflowStatesPageViewModel : BaseListPageViewModel<WorkflowStateViewModel>
	{
		#region Instance Variables

		private readonly LazyDependency<IFavoritesManager> mFavoritesManager = new LazyDependency<IFavoritesManager>();

		private TimsRelayCommand mClearFavoritesCommand;
		/// <summary>
		/// This list is loaded by _InitializeFavorites and passed back to the favorites manager
		/// when a row is selected.
		/// </summary>
		private List<Favorite> mFavoriteWorkflowStates;

		#endregion Instance Variables

		#region Properties

		public TimsRelayCommand ClearFavoritesCommand
		{
			get
			{
				return mClearFavoritesCommand ?? (mClearFavoritesCommand = new TimsRelayCommand(() =>
				{
					if (ActionLockCoordinator.CanActionExecute(base.BuildActionUri(mClearFavoritesCommand.Name)))
					{
						DialogManager.Show(new DialogQuestion
						{
							Title = TextLibrary.ClearFavoritesTitleMessage.Item1,
							Message = TextLibrary.ClearFavoritesTitleMessage.Item2,
							IsYesNoAlert = true,
							AcceptAction = () =>
							{
								// After deletion, favorites are reloaded and the list is finalized
								// again, so the row flags and group headers reflect the empty
								// favorites.
								FavoritesManager.DeleteFavorites(FavoriteType.WorkflowState);

								_InitializeFavorites();
								FinalizeListItems();

								RaisePropertyChanged(() => HasAtLeastOneFavorite);
							},
							DeclineAction =
								() => ActionLockCoordinator.UnlockActionWithDelay(base.BuildActionUri(mClearFavoritesCommand.Name))
						});
					}
				}, "DefaultTimsRelayCommandName"));
			}
		}

		public bool HasAtLeastOneFavorite { get; set; }

		public override string SearchBarPlaceholderText => "Filter work flow states";

		#endregion Properties

		public void Initialize(Tuple<List<CylinderWorkflowState>, string> cylinderWorkflowStates)
		{
			PageTitle = "Work Flow States";

			ListItems = cylinderWorkflowStates.Item1
				.Select(cylinderWorkflowState => new WorkflowStateViewModel(cylinderWorkflowState)).ToList();

			// A null or empty string preselects nothing. An unmatched state is ignored, and
			// matching is ordinal and case-sensitive.
			if (string.IsNullOrEmpty(cylinderWorkflowStates.Item2) == false)
			{
				var selectedWorkFlowState = ListItems.Find(workFlowState => String.Equals(workFlowState.State, cylinderWorkflowStates.Item2));
				if (selectedWorkFlowState != null)
				{
					SetSelectedViewModel(selectedWorkFlowState);
				}
			}

			_InitializeFavorites();
			FinalizeListItems();
		}

		#region Private Functions

		private void _InitializeFavorites()
		{
			// The flag is recomputed on each call and becomes true only when a top favorite
			// matches a listed state.
			HasAtLeastOneFavorite = false;

			mFavoriteWorkflowStates = FavoritesManager.SelectFavorites(FavoriteType.WorkflowState);

			if (mFavoriteWorkflowStates.Any())
			{
				foreach (var favoriteWorkflowState in FavoritesManager.GetTopFavorites(mFavoriteWorkflowStates))
				{
					// Only the first row whose State matches the favorite's key is marked, and it
					// takes that favorite's selected count.
					var workflowState = ListItems.Find(wfState => wfState.State.Matches(favoriteWorkflowState.Key));
					if (workflowState != null)
					{
						workflowState.IsFavorite = true;
						workflowState.FavoriteCount = favoriteWorkflowState.SelectedCount;

						HasAtLeastOneFavorite = true;
					}
				}
			}
			else
			{
				// With no stored favorites, every row's flag and count are reset, which clears the
				// rows after ClearFavoritesCommand deletes them.
				foreach (var state in ListItems)
				{
					state.IsFavorite = false;
					state.FavoriteCount = 0;
				}
			}
		}

		protected IFavoritesManager FavoritesManager => mFavoritesManager.Value;

		#endregion Private Functions

		#region Overrides

		protected override List<WorkflowStateViewModel> GetFilteredListItems()
		{
			// Keeps rows whose State or Description contains the filter text, ignoring case under
			// the current culture.
			return ListItems.Where(
					state => state.State.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) || state.Description.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)).ToList();
		}

		protected override void ItemSelectedAction()
		{
			if (ActionLockCoordinator.CanActionExecute((BuildActionUri("ItemSelectedAction"))))
			{
				// The factory builds a favorite from the selected state for the manager to use.
				// The state itself is then handed back to the previous page.
				FavoritesManager.UpdateFavorites(mFavoriteWorkflowStates,
					() => Favorite.FromWorkflowState(SelectedViewModel.CylinderWorkflowState),
					SelectedViewModel.CylinderWorkflowState.State);

				Back(SelectedViewModel.CylinderWorkflowState);
			}
		}

		protected override void PostFinalizationProcessing()
		{
			var firstFavoriteFound = false;
			var firstNonFavoriteFound = false;

			// Marks the first favorite and the first non-favorite in finalized order as group
			// headers. For example, the order F, N, F, N flags only the first F and the first N.
			// This happens before sorting.
			foreach (var workflowState in FinalizedListItems)
			{
				if (workflowState.IsFavorite)
				{
					workflowState.IsFirstInGrouping = (firstFavoriteFound == false);

					firstFavoriteFound = true;
				}
				else
				{
					workflowState.IsFirstInGrouping = (firstNonFavoriteFound == false);
					firstNonFavoriteFound = true;
				}
			}

			// Sorting uses WorkflowStateViewModel.CompareTo, which orders by the base comparison
			// and then by state.
			FinalizedListItems.Sort();

			base.PostFinalizationProcessing();
		}

		#endregion Overrides
	}
}
