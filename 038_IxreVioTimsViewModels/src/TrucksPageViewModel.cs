/*
 * Drives the truck selection list. Initialize loads every truck from local data access, keeps the
 * raw list in mTrucks and wraps each truck in a TruckViewModel. Selecting a row stores that truck
 * in CurrentTruck.Instance before navigating to the detail page. Location lookups go through the
 * trucks manager: the per-row command opens one truck's position in the device's map app, and the
 * nav bar icon fetches locations for all trucks and opens a map page. Both location paths report
 * problems in a dialog and then release the action lock keyed by the view-location command's name.
 */
namespace IxreVio.Tims.ViewModels
{
    #region Using Directives

    using Acr.UserDialogs;
    using IxreVio.MobileCore.Core;
    using IxreVio.MobileCore.IocService;
    using IxreVio.MobileCore.Models;
    using IxreVio.MobileCore.Models.Extensions;
    using IxreVio.MobileCore.Models.Geolocation;
    using IxreVio.MobileCore.ViewModels;
    using IxreVio.MobileCore.ViewModels.Contracts.DataContracts;
    using IxreVio.Tims.DataAccess.Contracts;
    using IxreVio.Tims.Managers.Contracts;
    using IxreVio.Tims.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    using IxreVio.MobileCore.Models.Enums;

    #endregion

    /// <summary>
    ///     Class containing view model logic for the truck list page.
    /// </summary>
    public class TrucksPageViewModel : BaseListPageHelperViewModel<TruckViewModel, ViewModelHelper>
    {
        #region Protected Properties

        protected ITruckDataAccess TruckDataAccess
        {
            get { return mTruckDataAccess.Value; }
        }

        protected ITrucksManager TrucksManager
        {
            get { return mTrucksManager.Value; }
        }

        #endregion

        #region Private Fields

        private readonly LazyDependency<ITruckDataAccess> mTruckDataAccess = new LazyDependency<ITruckDataAccess>();
        private readonly LazyDependency<ITrucksManager> mTrucksManager = new LazyDependency<ITrucksManager>();

        private TimsRelayCommand<object> mViewLocationCommand;
        private List<Truck> mTrucks;
        #endregion

        #region Public Properties

        public override string SearchBarPlaceholderText
        {
            get { return "Filter trucks"; }
        }

        /// <summary>
        /// Created on first access and cached. The command parameter must be a boxed Guid, because
        /// it is unboxed with a direct cast. The action lock is checked before any work, and
        /// _Geolocation is queued on the main thread, where it later unlocks the same key.
        /// </summary>
        public TimsRelayCommand<object> ViewLocationCommand
        {
            get
            {
                return mViewLocationCommand ?? (mViewLocationCommand = new TimsRelayCommand<object>(
                    truckId =>
                    {
                        if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mViewLocationCommand.Name)))
                        {
                            ThreadCoordinator.BeginInvokeOnMainThread(() => _Geolocation((Guid)truckId));
                        }
                    }, "DefaultTimsRelayCommandName"));
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Sends the ids of all loaded trucks in one request. An empty location list or a failed
        /// result produces a dialog message instead of navigation. mTrucks is read directly, so
        /// Initialize must have run first. The map pins come from the locally stored truck
        /// coordinates, not from the locations in the response.
        /// </summary>
        public override async Task ExecuteRightNavBarIcon()
        {
            string errorMessage = string.Empty;
            UserDialogs.ShowLoading("Retrieving all truck locations...");
            var listOfTruckIds = mTrucks.Select(truck => truck.TruckId).ToArray();
            Result<TruckLocationResponse> result = await TrucksManager.RetrieveTruckLocations(listOfTruckIds);
            UserDialogs.HideLoading();
            if (result.Success && result.Value != null)
            {
                if (result.Value.Locations.HasData())
                {
                    // Navigate to map popup
                    NavigateForward(DestinationMappings.LocationMapPage,
                        new LocationMapViewModel("Truck Locations", _GetMapLocationsForStops()));
                }
                else
                {
                    errorMessage = "No locations on file for today";
                }
            }
            else
            {
                errorMessage = $"Error retrieving locations {result.Message}";
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                DialogManager.Show(new DialogMessage
                {
                    Title = "Truck Locations",
                    Message = errorMessage,
                    ButtonAcceptText = "OK"
                });
            }
            // Releases the same lock key that the row command checks and that _Geolocation
            // releases.
            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mViewLocationCommand.Name));
        }

        /// <summary>
        /// mTrucks is kept alongside ListItems so that the nav bar action sends ids for every
        /// truck, whatever the current filter shows.
        /// </summary>
        public void Initialize()
        {
            PageTitle = "Trucks";
            ShowMenuIcon = true;
            ShowRightNavBarIcon = true;
            RightNavBarImageSource = "GlobeLocationPinWhite.svg";
            mTrucks = TruckDataAccess.SelectAll();
            ListItems = mTrucks.Select(truck => new TruckViewModel(truck)).ToList();

            FinalizeListItems();
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Case-insensitive substring match on number or description using the current culture.
        /// Example: the filter "12" keeps truck 112 and any truck whose description contains "12".
        /// </summary>
        protected override List<TruckViewModel> GetFilteredListItems()
        {
            return
                ListItems.Where(
                    truck =>
                        (truck.Number.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) ||
                         truck.Description.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase))).ToList();
        }

        /// <summary>
        /// The action lock stops a repeated tap from navigating twice. CurrentTruck.Instance is set
        /// before navigating because the unload page reads its inventory and orders from it.
        /// </summary>
        protected override void ItemSelectedAction()
        {
            if (!ActionLockCoordinator.CanActionExecute(BuildActionUri(nameof(ItemSelectedAction))))
            {
                return;
            }

            CurrentTruck.Instance = SelectedViewModel.Truck;

            NavigateForward(DestinationMappings.TruckDetailPage);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Uses only the first returned location and casts its latitude and longitude to double.
        /// The map label puts the stored truck's description and LocationDateTime on separate
        /// lines. An exception while opening the map URI is caught and shown in the dialog rather
        /// than propagating.
        /// </summary>
        private async Task _Geolocation(Guid truckId)
        {
            string errorMessage = string.Empty;
            UserDialogs.ShowLoading("Retrieving location...");
            Result<TruckLocationResponse> result = await TrucksManager.RetrieveTruckLocation(truckId);
            UserDialogs.HideLoading();
            if (result.Success && result.Value != null)
            {
                if (result.Value.Locations.HasData())
                {
                    var location = result.Value.Locations.First();

                    var truckLocation = new GeolocationPosition((double)location.Latitude, (double)location.Longitude);
                    var truck = TruckDataAccess.Select(truckId);
                    var uri = ViewModelMapHelper.GetMapUri(truckLocation, truck.Description + Environment.NewLine + truck.LocationDateTime.ToString());
                    try
                    {
                        Device.OpenUri(new Uri(uri));
                    }
                    catch (Exception ex)
                    {
                        errorMessage = $"Error loading map: {ex}";
                    }
                }
                else
                {
                    errorMessage = "No location on file for today";
                }
            }
            else
            {
                errorMessage = $"Error retrieving location {result.Message}";
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                DialogManager.Show(new DialogMessage
                {
                    Title = "Truck Location",
                    Message = errorMessage,
                    ButtonAcceptText = "OK"
                });
            }

            // Runs on every path, success or error, through UnlockActionWithDelay, so the row
            // command can be used again.
            ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mViewLocationCommand.Name));
        }

        /// <summary>
        /// Re-reads all trucks from data access instead of using mTrucks, and keeps only trucks
        /// that have both a latitude and a longitude. The address line carries the location
        /// timestamp text, and a missing description becomes an empty name.
        /// </summary>
        private List<MapLocationData> _GetMapLocationsForStops()
        {
            return TruckDataAccess.SelectAll().Where(truck => truck.Latitude.HasValue && truck.Longitude.HasValue).Select(
                truck => new MapLocationData
                {
                    Name = truck.Description ?? "",
                    Address = truck.LocationDateTime.ToString() ?? "",
                    Latitude = truck?.Latitude,
                    Longitude = truck?.Longitude
                }).ToList();
        }
        #endregion
    }
}
