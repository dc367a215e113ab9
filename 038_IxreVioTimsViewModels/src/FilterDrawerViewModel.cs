/*
 * Backs a filter drawer that holds a list of selectable filter entries. Callers add entries with
 * AddFilterTypes, and each entry is wired to this drawer's SelectFilterTypeCommand. Tapping an
 * entry toggles it and deselects any entries it excludes. Saving reports the selected entries
 * through ApplyDynamicFilter as descriptions, or through ApplyFilter as filter types, depending on
 * IsDynamicFilter.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Core.Models.Enums;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.ViewModels;
using System.Linq;
using IxreVio.MobileCore.Core;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.ViewModels
{
    public class FilterDrawerViewModel : BaseViewModel
    {
        #region Fields

        private IList<FilterTypeViewModel> mFilterTypeViewModels;
        private TimsRelayCommand mSaveDrawerCommand;
        private TimsRelayCommand<object> mSelectFilterTypeCommand;

        #endregion

        #region Constructors/Destructors

        public FilterDrawerViewModel()
        {
            mFilterTypeViewModels = new List<FilterTypeViewModel>();
        }

        #endregion

        #region Properties

        public Action<string[]> ApplyDynamicFilter { get; set; }

        public Action<ListPageFilterType[]> ApplyFilter { get; set; }

        /// <summary>
        /// Returns a copy, so callers cannot add or remove entries in the drawer's own list, though
        /// the entry objects themselves are shared.
        /// </summary>
        public IList<FilterTypeViewModel> FilterTypeViewModels => mFilterTypeViewModels.ToList();

        public bool IsDynamicFilter { get; set; }

        public TimsRelayCommand SaveDrawerCommand =>
            mSaveDrawerCommand ?? (mSaveDrawerCommand = new TimsRelayCommand(() =>
            {
                if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveDrawerCommand.Name), true))
                    return;

                // Dynamic filters are identified by description text rather than by enum value, so
                // that path sends descriptions. If the chosen callback is unset, saving only
                // releases the lock.
                if (IsDynamicFilter)
                {
                    ApplyDynamicFilter?.Invoke(mFilterTypeViewModels
                        .Where(type => type.IsSelectedFilter)
                        .Select(type => type.Description)
                        .ToArray());
                }
                else
                {
                    ApplyFilter?.Invoke(mFilterTypeViewModels
                        .Where(type => type.IsSelectedFilter)
                        .Select(type => type.FilterType)
                        .ToArray());
                }

                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSaveDrawerCommand.Name));
            }));

        public TimsRelayCommand<object> SelectFilterTypeCommand =>
            mSelectFilterTypeCommand ?? (mSelectFilterTypeCommand = new TimsRelayCommand<object>(type =>
            {
                if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(mSelectFilterTypeCommand.Name), true))
                    return;

                // The command parameter must be a FilterTypeViewModel, otherwise the cast throws.
                var filterTypeViewModel = (FilterTypeViewModel)type;

                filterTypeViewModel.IsSelectedFilter = !filterTypeViewModel.IsSelectedFilter;

                // Exclusions apply only when the tap turned the entry on; turning an entry off
                // leaves the others as they are.
                if (filterTypeViewModel.IsSelectedFilter &&
                    filterTypeViewModel.MutuallyExclusiveListPageFilterTypes.HasData())
                {
                    foreach (var mutuallyExclusiveListPageFilterType in filterTypeViewModel
                        .MutuallyExclusiveListPageFilterTypes)
                    {
                        // FirstOrDefault clears only the first entry with that filter type, and a
                        // type not present in the drawer is skipped.
                        var changeSortIndex =
                            mFilterTypeViewModels.FirstOrDefault(sortType =>
                                sortType.FilterType == mutuallyExclusiveListPageFilterType);

                        if (changeSortIndex.HasValue())
                        {
                            // Clearing an entry does not fire its SelectedAction, because
                            // FilterTypeViewModel runs that action only when set to true.
                            changeSortIndex.IsSelectedFilter = false;
                        }
                    }
                }

                ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mSelectFilterTypeCommand.Name));
            }));

        #endregion

        #region Methods

        /// <summary>
        /// Appends to the existing entries, so calling it twice with the same types leaves
        /// duplicates. Building an entry from a preselected model can already run that entry's
        /// SelectedAction.
        /// </summary>
        public void AddFilterTypes(ListPageFilterTypeModel[] listPageFilterTypeModels)
        {
            mFilterTypeViewModels.AddRange(listPageFilterTypeModels.Select(filterTypeModel =>
                new FilterTypeViewModel(filterTypeModel)
                {
                    SelectCommand = SelectFilterTypeCommand
                }));
        }

        public void AddFilterTypes(ListPageFilterType[] filterTypes)
        {
            mFilterTypeViewModels.AddRange(filterTypes.Select(filterType => new FilterTypeViewModel(filterType)
            {
                SelectCommand = SelectFilterTypeCommand
            }));
        }

        /// <summary>
        /// The filter type must already be in the drawer, since First throws when no entry matches.
        /// </summary>
        public void UnselectFilterType(ListPageFilterType filterType)
        {
            mFilterTypeViewModels.First(vm => vm.FilterType == filterType).IsSelectedFilter = false;
        }

        #endregion
    }
}
