/*
 * Bindable description of one data set: its name, state, last refresh date and paging settings,
 * plus refresh and selection commands.
 */
using IxreVio.MobileCore.ViewModels;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.Tims.ViewModels
{
    public class DataSetViewModel : BaseViewModel
    {
        #region Fields

        private bool mIsRefreshing;

        private string mName;

        private TimsRelayCommand mRefreshCommand;

        private string mRefreshDate;

        private string mState;

        #endregion

        #region Constructors/Destructors

        public DataSetViewModel()
        {
            // Default to true
            CanRefresh = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// CanRefresh, DataSetType, IsPaged and PageSize are plain auto-properties, so changing
        /// them after binding raises no notification.
        /// </summary>
        public bool CanRefresh { get; set; }

        public DataSetType DataSetType { get; set; }

        public bool IsPaged { get; set; }

        /// <summary>
        /// IsRefreshing, Name, RefreshCommand, RefreshDate and State go through Set, which notifies
        /// bound views when the value changes.
        /// </summary>
        public bool IsRefreshing
        {
            get => mIsRefreshing;
            set => Set(() => IsRefreshing, ref mIsRefreshing, value);
        }

        public string Name
        {
            get => mName;
            set => Set(() => Name, ref mName, value);
        }

        public int PageSize { get; set; }

        public TimsRelayCommand RefreshCommand
        {
            get => mRefreshCommand;
            set => Set(() => RefreshCommand, ref mRefreshCommand, value);
        }

        public string RefreshDate
        {
            get => mRefreshDate;
            set => Set(() => RefreshDate, ref mRefreshDate, value);
        }

        public TimsRelayCommand<object> SelectedDataSetCommand { get; set; }

        public string State
        {
            get => mState;
            set => Set(() => State, ref mState, value);
        }

        #endregion
    }
}
