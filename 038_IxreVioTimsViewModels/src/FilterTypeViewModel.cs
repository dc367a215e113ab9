/*
 * One selectable filter entry, built either from a bare ListPageFilterType or from a model that
 * adds dynamic text, an initial selection, a selection callback and a list of filters it excludes.
 * The entry's SelectedAction fires whenever IsSelectedFilter is set to true.
 */
using System;
using IxreVio.MobileCore.Core.Models.Enums;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.Tims.ViewModels
{
    public class FilterTypeViewModel :BaseViewModel
    {
        #region Fields

        private bool mIsSelectedFilter;

        #endregion

        #region Constructors/Destructors

        public FilterTypeViewModel(ListPageFilterTypeModel listPageFilterTypeModel)
        {
            // The enum description is set first so a non-empty DynamicDescription can replace it.
            // The model's own Description moves to SecondaryDescription.
            _Initialize(listPageFilterTypeModel.ListPageFilterType);
            
            if (!string.IsNullOrEmpty(listPageFilterTypeModel.DynamicDescription))
            {
                Description = listPageFilterTypeModel.DynamicDescription;
            }
            
            SecondaryDescription = listPageFilterTypeModel.Description;
            // SelectedAction is assigned before IsSelectedFilter, so a model marked as selected
            // runs its action during construction.
            SelectedAction = listPageFilterTypeModel.SelectedAction;
            IsSelectedFilter = listPageFilterTypeModel.IsSelected;
            MutuallyExclusiveListPageFilterTypes = listPageFilterTypeModel.MutuallyExclusiveListPageFilterTypes;
        }

        public FilterTypeViewModel(ListPageFilterType filterType)
        {
            // This path leaves SelectedAction, SecondaryDescription and
            // MutuallyExclusiveListPageFilterTypes unset.
            _Initialize(filterType);
        }

        #endregion

        #region Properties

        public string Description { get; set; }

        public ListPageFilterType FilterType { get; set; }

        public bool IsSelectedFilter
        {
            get => mIsSelectedFilter;
            set
            {
                Set(ref mIsSelectedFilter, value);

                // The action runs on every assignment of true, even when the entry was already
                // selected, and never on false.
                if (!mIsSelectedFilter || !SelectedAction.HasValue())
                    return;
                
                SelectedAction();
            }
        }

        public ListPageFilterType[] MutuallyExclusiveListPageFilterTypes { get; set; }

        public string SecondaryDescription { get; set; }
        public TimsRelayCommand<object> SelectCommand { get; set; }

        public Action SelectedAction { get; set; }

        #endregion

        #region Methods

        private void _Initialize(ListPageFilterType filterType)
        {
            FilterType = filterType;
            Description = filterType.ToDescription();
        }

        #endregion
    }
}
