/*
 * Holds the sort options shown in a drawer and tracks which one is selected. Every option shares
 * SelectSortTypeCommand, which moves the selection to the tapped option. The save command reports
 * the selected sort type through ApplySort. Both commands check ActionLockCoordinator first, so a
 * repeated tap does nothing while the action is locked, and they unlock it after a delay. Before
 * either command runs, an AddSortTypes call must leave exactly one option selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Core.Models.Enums;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.Tims.ViewModels
{
    public class SortDrawerViewModel : BaseViewModel
    {
        #region Commands

        private TimsRelayCommand mSaveDrawerCommand;
        public new TimsRelayCommand SaveDrawerCommand => mSaveDrawerCommand ?? (mSaveDrawerCommand = new TimsRelayCommand(() =>
        {
            if (ActionLockCoordinator.CanActionExecute(this.BuildActionUri(mSaveDrawerCommand.Name)))
            {
                // Single requires exactly one selected option and throws otherwise. If ApplySort
                // is unset, nothing is invoked, but the action is still unlocked.
                ApplySort?.Invoke(mSortTypeViewModels.Single(type => type.IsSelectedSort).SortType);

                ActionLockCoordinator.UnlockActionWithDelay(this.BuildActionUri(mSaveDrawerCommand.Name));
            }
        }));

        private TimsRelayCommand<object> mSelectSortTypeCommand;
        public TimsRelayCommand<object> SelectSortTypeCommand => mSelectSortTypeCommand ?? (mSelectSortTypeCommand = new TimsRelayCommand<object>(type =>
        {
            if (ActionLockCoordinator.CanActionExecute(this.BuildActionUri(mSelectSortTypeCommand.Name)))
            {
                // Clearing the old selection first keeps only one option selected. First throws if
                // no option is currently selected, or if the parameter matches no option's
                // SortType.
                mSortTypeViewModels.First(sortType => sortType.IsSelectedSort).IsSelectedSort = false;
                mSortTypeViewModels.First(sortType => sortType.SortType == (ListPageSortType) type).IsSelectedSort = true;

                ActionLockCoordinator.UnlockActionWithDelay(this.BuildActionUri(mSelectSortTypeCommand.Name));
            }
        }));

        #endregion
        
        #region Fields

        private IList<SortTypeViewModel> mSortTypeViewModels;

        #endregion

        #region Constructors

        public SortDrawerViewModel()
        {
            mSortTypeViewModels = new List<SortTypeViewModel>();
        }

        #endregion
        #region Properties

        public Action<ListPageSortType> ApplySort { get; set; }

        /// <summary>
        /// Returns a copy, so changes callers make to this list don't alter the drawer's options.
        /// </summary>
        public IList<SortTypeViewModel> SortTypeViewModels => mSortTypeViewModels.ToList();

        #endregion

        #region Public Methods

        public void AddSortTypes(ListPageSortTypeModel[] sortPageFilterTypeModels)
        {
            // This overload marks no option as selected.
            mSortTypeViewModels.AddRange(sortPageFilterTypeModels.Select(filterTypeModel => new SortTypeViewModel(filterTypeModel) { SelectCommand = SelectSortTypeCommand}));
        }

        public void AddSortTypes(ListPageSortType[] sortTypes)
        {
            mSortTypeViewModels.AddRange(sortTypes.Select(sortType => new SortTypeViewModel(sortType) { SelectCommand = SelectSortTypeCommand }));
            // Selects the list's first entry, which is the earliest option ever added and not
            // necessarily one from this call. First throws if the list is empty.
            mSortTypeViewModels.First().IsSelectedSort = true;
        }
        #endregion
    }
}
