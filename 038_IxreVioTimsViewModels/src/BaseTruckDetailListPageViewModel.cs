using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.RefreshData;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// A list of the current truck shown on a tab of the truck detail page; pull to refresh downloads it again.
    /// </summary>
    /// <typeparam name="TListObject">List object type.</typeparam>
    /// <typeparam name="TItem">Type of the truck's items the list shows.</typeparam>
    /// <typeparam name="TRefreshMessage">Refresh message object type.</typeparam>
    public abstract class BaseTruckDetailListPageViewModel<TListObject, TItem, TRefreshMessage>
        : BaseRefreshListPageViewModel<TListObject, TRefreshMessage>
        where TListObject : class, ISelectableViewModel, IComparable
        where TRefreshMessage : BaseListRefreshMessage<TItem>, new()
    {
        #region Fields (Readonly)

        private readonly RefreshType mRefreshType;
        private readonly string mListName;

        #endregion

        #region Constructors

        /// <param name="refreshType">The truck's refresh flag and date for this list.</param>
        /// <param name="listName">Name of the list in the page title and the failure dialog.</param>
        protected BaseTruckDetailListPageViewModel(RefreshType refreshType, string listName)
        {
            mRefreshType = refreshType;
            mListName = listName;
        }

        #endregion

        #region Properties

        public string GenericInformation => $"{CurrentTruck.Instance.TruckNumber} - {CurrentTruck.Instance.Description}";

        public override string RefreshText => DataFormatter.FormatRefreshText(IsRefreshing, CurrentTruck.Instance.LastRefreshDates[mRefreshType]);

        public override string SearchBarPlaceholderText => "Filter items";

        /// <summary>
        /// The list the current truck holds.
        /// </summary>
        protected abstract List<TItem> CurrentTruckItems { get; }

        #endregion

        #region Functions

        public void Initialize()
        {
            PageTitle = $"Truck {CurrentTruck.Instance.TruckNumber} {mListName}";

            ExecuteTapToRefresh = true;
            // The truck detail page sets this flag while the download it started is running.
            CheckRefreshingProperty = () => CurrentTruck.Instance.RefreshTypes[mRefreshType];

            // A new message carries no Value, so the first fill comes from the current truck.
            _LoadRefreshedData(new TRefreshMessage());
        }

        public override void LoadRefreshedData(TRefreshMessage message)
        {
            if (message.IsAuthorizationFailure)
            {
                HandleAuthorizationFailure(NavigateForward);
                return;
            }

            if (message.IsSuccess)
            {
                _LoadRefreshedData(message);
            }
            else
            {
                DialogManager.Show(new DialogMessage { ButtonAcceptText = "OK", Message = message.Message, Title = $"Truck {mListName} Refresh Failure" });
            }

            RaiseRefreshProperties();
        }

        public override async Task RefreshData()
        {
            // The shared flag keeps a second download from starting while one is running; the
            // manager clears it.
            if (!CurrentTruck.Instance.RefreshTypes[mRefreshType])
            {
                CurrentTruck.Instance.RefreshTypes[mRefreshType] = true;
                await RetrieveTruckItems(CurrentTruck.Instance.TruckId).ConfigureAwait(false);
            }
        }

        protected abstract TListObject CreateItemViewModel(TItem item);

        /// <summary>
        /// Downloads the list; the manager sends the refreshed message when it is done.
        /// </summary>
        protected abstract Task RetrieveTruckItems(Guid truckId);

        private void _LoadRefreshedData(TRefreshMessage refreshedMessage)
        {
            var items = refreshedMessage.Value ?? CurrentTruckItems ?? new List<TItem>();

            ListItems = items.Select(CreateItemViewModel).ToList();

            FinalizeListItems();
        }

        #endregion

        #region Dependencies

        private readonly LazyDependency<ITrucksManager> mTrucksManager = new LazyDependency<ITrucksManager>();
        protected ITrucksManager TrucksManager => mTrucksManager.Value;

        #endregion
    }
}
