/*
 * Base for list pages that keep a full item list, derive a filtered and sorted copy for display,
 * and track one selected item. Filter text changes are debounced and then run FinalizeListItems.
 * That method takes either all items or the subclass's GetFilteredListItems, sorts them by the
 * items' own comparison, and raises change notifications on the main thread. Selection goes
 * through ResetSelectedViewModel, so a replaced single-select item loses its selected flag.
 */
using IxreVio.MobileCore.ViewModels.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Core.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.MobileCore.ViewModels
{
    public abstract class BaseListPageViewModel<TListObject> : BasePageViewModel
        where TListObject : class, ISelectableViewModel, IComparable
    {
        private string mFilterText;
        private RelayCommand<object> mListItemTappedCommand;
        private TimsRelayCommand mPresentFilterTypesCommand;
        private TimsRelayCommand mPresentSortTypesCommand;
        private RelayCommand mSearchCommand;
        private TListObject mSelectedViewModel;
        /// <summary>
        /// Replaced on every filter change, so each pending delayed refilter can be cancelled by
        /// the next change or by SearchCommand.
        /// </summary>
        private CancellationTokenSource mFilterCancellationTokenSource = new CancellationTokenSource();
        protected List<TListObject> ListItems = new List<TListObject>();
        protected ListPageFilterType[] mFilterTypesApplied = new ListPageFilterType[0];
        protected ListPageSortType mSortTypeApplied;

        public virtual string FilterText
        {
            get => mFilterText ?? string.Empty;
            set
            {
                var originalValue = mFilterText;
                Set(() => FilterText, ref mFilterText, value);

                // Refilters only when a previous value existed and actually changed, so the first
                // assignment from null triggers nothing. Each change cancels the prior pending
                // delay and starts a new 0.5 second one. Only a delay that runs to completion
                // calls FinalizeListItems, so typing "a" then "ab" within half a second refilters
                // once. That refilter runs in a task continuation.
                if (!(originalValue is null) && originalValue != mFilterText)
                {
                    mFilterCancellationTokenSource.Cancel();
                    mFilterCancellationTokenSource = new CancellationTokenSource();
                    Task.Delay(TimeSpan.FromSeconds(0.5), mFilterCancellationTokenSource.Token)
                        .ContinueWith(task =>
                        {
                            FinalizeListItems();
                        }, TaskContinuationOptions.OnlyOnRanToCompletion);
                }
            }
        }
        public virtual string FilterTypesApplied
        {
            // One applied filter shows its own description, while none or several show "Filters".
            // With several, the count text below gives their number, so three filters show
            // "Filters" and "3". The empty setters let bindings write without effect.
            get => mFilterTypesApplied.Any() && mFilterTypesApplied.Length <= 1 ? mFilterTypesApplied[0].ToDescription() : "Filters";
            set { }
        }
        public string FilterTypesAppliedCount
        {
            get => mFilterTypesApplied.Any() && mFilterTypesApplied.Length > 1 ?  mFilterTypesApplied.Length.ToString() : string.Empty;
            set { }
        }
        /// <summary>
        /// Null until FinalizeListItems first runs; holds the displayed filtered and sorted copy,
        /// kept apart from ListItems.
        /// </summary>
        protected System.Collections.Generic.List<TListObject> FinalizedListItems;
        public System.Collections.Generic.IList<TListObject> FinalizedItemList => FinalizedListItems;
        public RelayCommand<object> ListItemTappedCommand => mListItemTappedCommand ?? (mListItemTappedCommand = new RelayCommand<object>(tappedViewModel =>
        {
            // Null taps are ignored; a tapped item becomes the selection, and then the subclass's
            // ItemSelectedAction runs.
            if (!(tappedViewModel is null))
            {
                SelectedViewModel = (TListObject)tappedViewModel;
                ItemSelectedAction();
            }
        }, CanListItemTappedCommandExecute()));
        public virtual TimsRelayCommand PresentFilterTypesCommand => mPresentFilterTypesCommand ?? (mPresentFilterTypesCommand = new TimsRelayCommand(() =>
        {
            // The drawer is toggled only when the action lock allows it, and the lock is then
            // released after a delay.
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mPresentFilterTypesCommand.Name), true))
            {
                ShowHideDrawer.Invoke(FilterDrawerIndex);
                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mPresentFilterTypesCommand.Name));
            }
        }));
        public virtual TimsRelayCommand PresentSortTypesCommand => mPresentSortTypesCommand ?? (mPresentSortTypesCommand = new TimsRelayCommand(() =>
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mPresentSortTypesCommand.Name), true))
            {
                ShowHideDrawer.Invoke(SortDrawerIndex);
                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mPresentSortTypesCommand.Name));
            }
        }));
        public virtual string ResultCountText
        {
            get
            {
                var listItemCount = GetListItemsCount();
                // With 10 items of which 3 match the filter, this reads "3 of 10"; an empty list
                // reads "No results" without touching FinalizedListItems.
                return listItemCount <= 0 ? "No results" : $"{GetFinalizedListItemsCount()} of {listItemCount}";
            }
        }
        public virtual string SearchBarPlaceholderText => "Filter and search";
        public virtual RelayCommand SearchCommand => mSearchCommand ?? (mSearchCommand = new RelayCommand(async () =>
        {
            // Cancels any pending debounced refilter, so the list is not recomputed again half a
            // second after the search.
            mFilterCancellationTokenSource.Cancel();
            await Search();
        }));
        public TListObject SelectedViewModel
        {
            get => mSelectedViewModel;
            set
            {
                // Unlike SetSelectedViewModel, this clears the old single-select item's flag but
                // does not set IsSelected on the new value.
                ResetSelectedViewModel(value);
                mSelectedViewModel = value;
            }
        }
        public string SortTypeApplied => mSortTypeApplied.ToDescription();

        public void ClearFilterText()
        {
            // Writes the field directly, skipping the setter's debounce, and refilters at once.
            mFilterText = string.Empty;
            FinalizeListItems();

            if (!IsInitialPageAppearance)
            {
                ThreadCoordinator.BeginInvokeOnMainThread(() =>
                {
                    RaisePropertyChanged(() => FilterText);
                    RaisePropertyChanged(() => SearchBarPlaceholderText);
                });
            }
        }
        public virtual Task Search()
        {
            FinalizeListItems();
            return Task.FromResult(true);
        }

        protected virtual int FilterDrawerIndex => 1;
        protected virtual int SortDrawerIndex => 0;
        protected virtual System.Func<object, bool> CanListItemTappedCommandExecute() { return value => true; }
        protected virtual void FinalizeListItems()
        {
            // With an empty filter the display gets a copy of every item, so sorting it never
            // reorders ListItems.
            FinalizedListItems = string.IsNullOrEmpty(FilterText) ? GetListItems() : GetFilteredListItems();

            SortFinalizedListItems();

            PostFinalizationProcessing();
        }
        protected virtual List<TListObject> GetFilteredListItems() => throw new NotImplementedException("When required, GetFilteredListItems must be overridden in the extended class");
        protected virtual int GetFinalizedListItemsCount() => FinalizedListItems.Count;
        protected virtual List<TListObject> GetListItems() => ListItems.ToList();
        protected virtual int GetListItemsCount() => ListItems.Count;
        protected virtual void ItemSelectedAction()
        {
        }
        protected virtual void PostFinalizationProcessing()
        {
            // Notifications are skipped while IsInitialPageAppearance is set and are otherwise
            // raised on the main thread, since FinalizeListItems can run from the debounce
            // continuation.
            if (!IsInitialPageAppearance)
            {
                ThreadCoordinator.BeginInvokeOnMainThread(() =>
                {
                    RaisePropertyChanged(() => FinalizedItemList);
                    RaisePropertyChanged(() => ResultCountText);
                });
            }
        }
        protected void ResetSelectedViewModel(TListObject newSelectedViewModel)
        {
            // The old item is deselected only if it was selected, belongs to a single-select list
            // and differs from the new one. The field is cleared in every case, leaving the caller
            // to assign it.
            if (mSelectedViewModel?.IsSelected == true && !mSelectedViewModel.IsForMultiSelectList && newSelectedViewModel != mSelectedViewModel)
            {
                mSelectedViewModel.IsSelected = false;
            }

            mSelectedViewModel = null;
        }
        protected void SetFilterText(string filterText) { mFilterText = filterText; }
        protected void SetSelectedViewModel(TListObject selectedViewModel)
        {
            ResetSelectedViewModel(selectedViewModel);

            if (!(selectedViewModel is null))
            {
                selectedViewModel.IsSelected = true;
            }

            mSelectedViewModel = selectedViewModel;
        }
        /// <summary>
        /// Uses List.Sort with the default comparer, so the order comes from each item's CompareTo.
        /// </summary>
        protected virtual void SortFinalizedListItems() { FinalizedListItems.Sort(); }
    }
}
