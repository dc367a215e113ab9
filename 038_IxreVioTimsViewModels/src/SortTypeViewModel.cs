/*
 * One sort option in a list. It holds a sort type, a description derived from that type, an
 * optional secondary description, a selection flag set through Set, and the command run when the
 * option is tapped.
 */
using IxreVio.MobileCore.Core.Models.Enums;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.Tims.ViewModels
{
    public class SortTypeViewModel : BaseViewModel
    {
        #region Fields

        private bool mIsSelectedSort;

        #endregion

        #region Constructors

        public SortTypeViewModel(ListPageSortTypeModel sortPageFilterTypeModel)
        {
            // Uses the model's ListPageSortType; the model's own description becomes the secondary
            // text.
            Initialize(sortPageFilterTypeModel.ListPageSortType);
            
            SecondaryDescription = sortPageFilterTypeModel.Description;
        }

        public SortTypeViewModel(ListPageSortType sortType)
        {
            // With this constructor SecondaryDescription is left null.
            Initialize(sortType);
        }

        #endregion

        #region Properties

        public string Description { get; set; }
        
        public bool IsSelectedSort
        {
            get => mIsSelectedSort;
            set => Set(ref mIsSelectedSort, value);
        }

        public string SecondaryDescription { get; set; }

        public TimsRelayCommand<object> SelectCommand { get; set; }

        public ListPageSortType SortType { get; set; }

        #endregion

        #region Private Methods
        /// <summary>
        /// Both constructors pass through here. Description is only derived at construction, so
        /// setting SortType later does not update it.
        /// </summary>
        private void Initialize(ListPageSortType sortType)
        {
            SortType = sortType;
            Description = sortType.ToDescription();
        }

        #endregion
    }
}
