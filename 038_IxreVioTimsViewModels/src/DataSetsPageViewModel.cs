/*
 * Builds and drives the list of data-set tiles on the data sets page. Each tile is a
 * DataSetViewModel that carries a name, a type, a state line, a refresh date and the commands it
 * invokes. Initialize must run first: it creates DataSets, always adds the physical inventory and
 * application configuration tiles, and adds the cylinder, locations and trucks tiles only when the
 * configuration manager reports authorization, then fills each tile's text through the private
 * _Initialize helpers. Each refresh command takes a per-command lock from ActionLockCoordinator,
 * flags its tile as refreshing, awaits a download, rebuilds that tile's text and releases the
 * lock. Selecting a tile opens the raw data page with matching data, and Refresh persists the
 * configuration that was being viewed and clears the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// The view-model behind 'DataSetsPage.xaml'
    /// </summary>
    /// <seealso cref="DataSetViewModel" />
    public class DataSetsPageViewModel : BasePageHelperViewModel<ViewModelHelper>
    {
        #region Fields
        /// <summary>
        /// Services are held in LazyDependency wrappers and reached only through the Value getters
        /// of the protected properties further down, so every command and helper goes through those
        /// properties.
        /// </summary>
        private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess =
            new LazyDependency<IApplicationDataAccess>();
        private readonly LazyDependency<IConfigurationManager> mConfigurationManager =
            new LazyDependency<IConfigurationManager>();
        private readonly LazyDependency<ILocationDataAccess> mLocationDataAccess =
            new LazyDependency<ILocationDataAccess>();
        private readonly LazyDependency<IPhysicalInventoryHardgoodDataAccess> mPhysicalInventoryHardgoodDataAccess =
            new LazyDependency<IPhysicalInventoryHardgoodDataAccess>();
        private readonly LazyDependency<ITruckDataAccess> mTruckDataAccess =
            new LazyDependency<ITruckDataAccess>();
        #endregion

        #region Commands
        /// <summary>
        /// Each command field is filled on the first get of its property and reused afterwards, so
        /// every tile bound to a command shares one instance and one lock key.
        /// </summary>
        private TimsRelayCommand mApplicationConfigurationRefreshCommand;
        private TimsRelayCommand mCylinderConfigurationRefreshCommand;
        /// <summary>
        /// Tile last picked through SelectedDataSetCommand; Refresh reads its DataSetType to choose
        /// which configuration to save, then sets it back to null.
        /// </summary>
        private DataSetViewModel mDataSetSelected;
        private TimsRelayCommand mLocationsRefreshCommand;
        private TimsRelayCommand<object> mSelectedDataSetCommand;
        private string mTrucksCount;
        private TimsRelayCommand mTrucksRefreshCommand;
        private TimsRelayCommand mUpdatePageSizeCommand;
        #endregion

        #region Constants

        /// <summary>
        /// Prefix for each downloadable tile's RefreshDate; it ends in a space and the templates
        /// add another, so the text reads as the prefix, two spaces, then the retrieval time.
        /// </summary>
        private const string LAST_REFRESH = "Last refresh: ";

        #endregion

        #region Properties
        /// <summary>
        /// Refresh the Application Configuration (the store state, safety categories, etc).
        /// </summary>
        /// <remarks>This command is bound to the 'Application' refresh button.</remarks>
        public TimsRelayCommand ApplicationConfigurationRefreshCommand
        {
            get
            {
                // The lambda reads mApplicationConfigurationRefreshCommand.Name only when it
                // executes, by which time the field has been assigned, so the lock key comes from
                // this same instance.
                return mApplicationConfigurationRefreshCommand ??
                       (mApplicationConfigurationRefreshCommand = new TimsRelayCommand(async () =>
                       {
                           // When this command's lock is already held, for example by a second tap
                           // while a download is in flight, the call does nothing at all.
                           if (ActionLockCoordinator.CanActionExecute(BuildActionUri(
                               mApplicationConfigurationRefreshCommand.Name)))
                           {
                               // First throws InvalidOperationException if no tile of this type
                               // exists; this tile is always added by Initialize, so Initialize
                               // must have run before the command executes.
                               DataSets.First(@set => @set.DataSetType == DataSetType.ApplicationConfiguration)
                                       .IsRefreshing = true;

                               // The refreshing flag stays true for the whole awaited download and
                               // is cleared only after it completes.
                               await ConfigurationManager.RetrieveApplicationConfiguration();

                               DataSets.First(@set => @set.DataSetType == DataSetType.ApplicationConfiguration)
                                       .IsRefreshing = false;

                               // Rebuilds the tile's State and RefreshDate from
                               // StaticConfiguration.Application, which now holds the outcome of
                               // the retrieval.
                               _InitializeAppConfiguration();

                               // Released last, after the tile text is rewritten, so another run
                               // of this command cannot start while this one is still updating the
                               // tile.
                               ActionLockCoordinator.UnlockAction(BuildActionUri(
                                   mApplicationConfigurationRefreshCommand.Name));
                           }
                       }, "AppRefreshCommand"));
            }
        }

        /// <summary>
        /// Refresh the Cylinder Configuration.
        /// </summary>
        /// <remarks>This command bound to the 'Cylinder' refresh button.</remarks>
        public TimsRelayCommand CylinderConfigurationRefreshCommand
        {
            get
            {
                // Same lock, flag, retrieve, rebuild and unlock sequence as the application
                // refresh, keyed on this command's own name so the two refreshes lock
                // independently.
                return mCylinderConfigurationRefreshCommand ??
                       (mCylinderConfigurationRefreshCommand = new TimsRelayCommand(async () =>
                       {
                           if (ActionLockCoordinator.CanActionExecute(BuildActionUri(
                               mCylinderConfigurationRefreshCommand.Name)))
                           {
                               // The cylinder tile exists only when
                               // IsAuthorizedForCylinderOperations returned true in Initialize,
                               // and this command is attached only to that tile.
                               DataSets.First(@set => @set.DataSetType == DataSetType.CylinderConfiguration)
                                       .IsRefreshing = true;

                               await ConfigurationManager.RetrieveCylinderConfiguration();

                               DataSets.First(@set => @set.DataSetType == DataSetType.CylinderConfiguration)
                                       .IsRefreshing = false;

                               // Rewrites the tile text from StaticConfiguration.Cylinder after
                               // the download has finished.
                               _InitializeCylinderConfiguration();

                               ActionLockCoordinator.UnlockAction(BuildActionUri(
                                   mCylinderConfigurationRefreshCommand.Name));
                           }
                       }, "CylinderRefreshCommand"));
            }
        }

        /// <summary>
        /// Gets or sets the data sets.
        /// </summary>
        /// <value>The data sets.</value>
        /// <remarks>This is bound to the list of data sets on the view.</remarks>
        public List<DataSetViewModel> DataSets { get; set; }

        /// <summary>
        /// Gets or sets the selected data set.
        /// </summary>
        /// <value>The data set selected.</value>
        /// <remarks>This is refreshed with the view-model.</remarks>
        public DataSetViewModel DataSetSelected
        {
            get { return mDataSetSelected; }
            set { Set(nameof(DataSetSelected), ref mDataSetSelected, value, false); }
        }

        /// <summary>
        /// Refreshes the locations.
        /// </summary>
        /// <value>The locations refresh.</value>
        public TimsRelayCommand LocationsRefreshCommand
        {
            get
            {
                // Follows the same sequence; after RetrieveLocations completes,
                // _InitializeLocations recounts the stored locations and reads the stored download
                // state.
                return mLocationsRefreshCommand ??
                       (mLocationsRefreshCommand = new TimsRelayCommand(async () =>
                       {
                           if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mLocationsRefreshCommand.Name)))
                           {
                               DataSets.First(@set => @set.DataSetType == DataSetType.Locations).IsRefreshing = true;

                               await ConfigurationManager.RetrieveLocations();

                               DataSets.First(@set => @set.DataSetType == DataSetType.Locations).IsRefreshing = false;

                               _InitializeLocations();

                               ActionLockCoordinator.UnlockAction(BuildActionUri(mLocationsRefreshCommand.Name));
                           }
                       }, "LocationsRefreshCommand"));
            }
        }

        /// <summary>
        /// Gets the title for the page (overridden).
        /// </summary>
        /// <value>The page title.</value>
        public override string PageTitle
        {
            get { return "Data Sets"; }
        }

        /// <summary>
        /// Gets the selected data set command.
        /// </summary>
        public TimsRelayCommand<object> SelectedDataSetCommand
        {
            get
            {
                // The command parameter is the tile name sent by the view; it is cast to string
                // and compared with each tile Name through Matches.
                return mSelectedDataSetCommand ??
                       (mSelectedDataSetCommand = new TimsRelayCommand<object>(dataSetName =>
                       {
                           // First throws InvalidOperationException when no tile name matches;
                           // with a match the selection is stored before the lock check, so
                           // Refresh can see it when the page returns.
                           DataSetSelected = DataSets.First(@set => @set.Name.Matches((string) dataSetName));
                           if (DataSetSelected != null)
                           {
                               // Navigation or unlocking happens only when this command's lock is
                               // free.
                               if (ActionLockCoordinator.CanActionExecute(BuildActionUri(
                                   mSelectedDataSetCommand.Name)))
                               {
                                   if (DataSetSelected.DataSetType == DataSetType.ApplicationConfiguration)
                                   {
                                       // Passes a tuple of StaticConfiguration.Application and the
                                       // developer-mode flag; when the raw data page returns,
                                       // Refresh saves that same static configuration because this
                                       // tile is still selected.
                                       NavigateForward(DestinationMappings.RawDataPage,
                                           new Tuple<object, bool>(StaticConfiguration.Application,
                                               ViewModelHelper.LocalSettings.IsDeveloperMode));
                                   }
                                   else if (DataSetSelected.DataSetType == DataSetType.CylinderConfiguration)
                                   {
                                       // Same tuple shape as the application branch, carrying
                                       // StaticConfiguration.Cylinder, which Refresh saves
                                       // afterwards.
                                       NavigateForward(DestinationMappings.RawDataPage,
                                           new Tuple<object, bool>(StaticConfiguration.Cylinder,
                                               ViewModelHelper.LocalSettings.IsDeveloperMode));
                                   }
                                   else if ((DataSetSelected.DataSetType == DataSetType.Trucks) ||
                                       (DataSetSelected.DataSetType == DataSetType.Locations))
                                   {
                                       // Locations and trucks share one branch: the cast to object
                                       // lets the conditional choose between two list types, and a
                                       // null from SelectAll becomes an empty list, so the raw
                                       // data page receives a list.
                                       NavigateForward(
                                           DestinationMappings.RawDataPage,
                                           DataSetSelected.DataSetType == DataSetType.Locations
                                               ? (object) (LocationDataAccess.SelectAll() ?? new List<Location>())
                                               : (TruckDataAccess.SelectAll() ?? new List<Truck>()));
                                   }
                                   else if (DataSetSelected.DataSetType == DataSetType.PhysicalInventory)
                                   {
                                       // Physical inventory has no raw data view; selecting it
                                       // only releases this command's lock.
                                       ActionLockCoordinator.UnlockAction(BuildActionUri(
                                           mSelectedDataSetCommand.Name));
                                   }
                               }
                           }
                       }));
            }
        }

        /// <summary>
        /// Gets or sets the trucks.
        /// </summary>
        /// <value>The trucks.</value>
        public string TrucksCount
        {
            get { return mTrucksCount; }
            set { Set(nameof(TrucksCount), ref mTrucksCount, value, false); }
        }

        /// <summary>
        /// Refreshes the trucks.
        /// </summary>
        /// <value>The trucks refresh.</value>
        public TimsRelayCommand TrucksRefreshCommand
        {
            get
            {
                // Same sequence as the other refresh commands; after RetrieveTrucks completes,
                // _InitializeTrucks recounts the stored trucks for the tile's State.
                return mTrucksRefreshCommand ??
                       (mTrucksRefreshCommand = new TimsRelayCommand(async () =>
                       {
                           if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mTrucksRefreshCommand.Name)))
                           {
                               DataSets.First(@set => @set.DataSetType == DataSetType.Trucks).IsRefreshing = true;

                               await ConfigurationManager.RetrieveTrucks();

                               DataSets.First(@set => @set.DataSetType == DataSetType.Trucks).IsRefreshing = false;

                               _InitializeTrucks();

                               ActionLockCoordinator.UnlockAction(BuildActionUri(mTrucksRefreshCommand.Name));
                           }
                       }, "TrucksRefreshCommand"));
            }
        }

        /// <summary>
        /// Refresh the physical inventory page size.
        /// </summary>
        /// <remarks>This command is bound to the entry cell for physical inventory page size.</remarks>
        public TimsRelayCommand UpdatePageSizeCommand
        {
            get
            {
                // The physical inventory tile uses this as its RefreshCommand, so that tile's
                // refresh action stores its PageSize into local settings instead of downloading
                // anything.
                return mUpdatePageSizeCommand ??
                       (mUpdatePageSizeCommand = new TimsRelayCommand(async () =>
                       {
                           if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mUpdatePageSizeCommand.Name)))
                           {
                               // We assume that this is an integer (since the entry field validates it).
                               ViewModelHelper.LocalSettings.PhysicalInventoryPageSize =
                                   DataSets.First(@set => @set.DataSetType == DataSetType.PhysicalInventory).PageSize;

                               // Unlock the action.
                               ActionLockCoordinator.UnlockAction(BuildActionUri(mUpdatePageSizeCommand.Name));
                           }
                       }, "UpdatePageSizeCommand"));
            }
        }

        /// <summary>
        /// Gets the application data access.
        /// </summary>
        /// <value>The application data access.</value>
        protected IApplicationDataAccess ApplicationDataAccess
        {
            get { return mApplicationDataAccess.Value; }
        }

        /// <summary>
        /// Gets the configuration manager.
        /// </summary>
        /// <value>The configuration manager.</value>
        protected IConfigurationManager ConfigurationManager
        {
            // Supplies the downloads used by every refresh command and the authorization checks
            // made in Initialize.
            get { return mConfigurationManager.Value; }
        }

        /// <summary>
        /// Gets the location data access.
        /// </summary>
        /// <value>The location data access.</value>
        protected ILocationDataAccess LocationDataAccess
        {
            get { return mLocationDataAccess.Value; }
        }

        /// <summary>
        /// Gets the physical inventory hardgood data access.
        /// </summary>
        /// <value>The physical inventory hardgood data access.</value>
        protected IPhysicalInventoryHardgoodDataAccess PhysicalInventoryHardgoodDataAccess
        {
            get { return mPhysicalInventoryHardgoodDataAccess.Value; }
        }

        /// <summary>
        /// Gets the truck data access.
        /// </summary>
        /// <value>The truck data access.</value>
        protected ITruckDataAccess TruckDataAccess
        {
            get { return mTruckDataAccess.Value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initialize the view-model.
        /// </summary>
        public void Initialize()
        {
            // The three authorization results are read once and used both to add tiles and to run
            // the matching helpers, so each tile and its helper are present or skipped together.
            var hashTrucks = ConfigurationManager.IsAuthorizedForTrucks();
            var hasLocations = ConfigurationManager.IsAuthorizedForLocations();
            var hasCylinder = ConfigurationManager.IsAuthorizedForCylinderOperations();

            // Load up the data sets.
            DataSets = new List<DataSetViewModel>
                       {
                               // Always show physical inventory and app config
                               new DataSetViewModel
                               {
                                       // Physical inventory cannot be downloaded; CanRefresh false
                                       // and IsPaged true make it the page-size tile, and its
                                       // RefreshCommand saves that size.
                                       Name = "Physical Inventory",
                                       DataSetType = DataSetType.PhysicalInventory,
                                       SelectedDataSetCommand = SelectedDataSetCommand,
                                       CanRefresh = false,
                                       IsPaged = true,
                                       RefreshCommand = UpdatePageSizeCommand
                               },
                               new DataSetViewModel
                               {
                                       Name = "Application Configuration",
                                       RefreshCommand = ApplicationConfigurationRefreshCommand,
                                       DataSetType = DataSetType.ApplicationConfiguration,
                                       SelectedDataSetCommand = SelectedDataSetCommand
                               }
                       };

            // The cylinder tile is added only with cylinder authorization, after the two tiles
            // that are always present.
            if (hasCylinder)
            {
                DataSets.Add(new DataSetViewModel
                {
                    Name = "Cylinder Configuration",
                    RefreshCommand = CylinderConfigurationRefreshCommand,
                    DataSetType = DataSetType.CylinderConfiguration,
                    SelectedDataSetCommand = SelectedDataSetCommand
                });
            }


            // Loading these sets is optional
                       if (hasLocations)
                       {
                           // This State is computed here, but _InitializeLocations, run later in
                           // this method, replaces it with text based on the stored download
                           // state.
                           DataSets.Add(new DataSetViewModel
                                        {
                                                Name = "Locations",
                                                State = $"{LocationDataAccess.SelectAll().Count} locations",
                                                RefreshCommand = LocationsRefreshCommand,
                                                DataSetType = DataSetType.Locations,
                                                SelectedDataSetCommand = SelectedDataSetCommand
                                        });
                       };


            if (hashTrucks)
                       {
                           // Added last, so with every authorization the order is physical
                           // inventory, application, cylinder, locations, trucks.
                           DataSets.Add(new DataSetViewModel
                                        {
           
                                                Name = "Trucks",
                                                RefreshCommand = TrucksRefreshCommand,
                                                DataSetType = DataSetType.Trucks,
                                                SelectedDataSetCommand = SelectedDataSetCommand
                                        });
                       };

            // Tile text is filled only after every tile is in DataSets, because each helper looks
            // up its tile with First and would throw on a missing one.
            if (hashTrucks)
            {
                _InitializeTrucks();
            }
        
            if (hasLocations)
            {
                _InitializeLocations();
            }
            // The application configuration tile is always present, so its helper runs without a
            // check.
            _InitializeAppConfiguration();

            if (hasCylinder)
            {
                _InitializeCylinderConfiguration();
            }

            // Setup the physical inventory with the default page size.
            _InitializePhysicalInventory();
        }

        /// <summary>
        /// Refresh the state of data sets.
        /// </summary>
        /// <param name="data">The data to use to refresh state.</param>
        /// <remarks>Overridden from <see cref="BasePageViewModel" />.</remarks>
        public override void Refresh(object data)
        {
            // The base class runs first; then the switch saves the configuration that matches the
            // selected tile, and any other tile type saves nothing.
            base.Refresh(data);

            // Data receive is from the 'HardgoodListView' async. We save off
            // the configuration since something may have been changed...

            switch (DataSetSelected.DataSetType)
            {
                case DataSetType.ApplicationConfiguration:
                    ApplicationDataAccess.SaveConfiguration(StaticConfiguration.Application);
                    break;
                case DataSetType.CylinderConfiguration:
                    ApplicationDataAccess.SaveConfiguration(StaticConfiguration.Cylinder);
                    break;
            }
               

            // DON'T REMOVE!! ALWAYS PLACE THIS AT THE END!!
            DataSetSelected = null;
        }
        #region Helpers

        /// <summary>
        /// Initialize the application configuration state upon entry.
        /// </summary>
        private void _InitializeAppConfiguration()
        {
            // This tile is always added by Initialize, so the First lookup finds it.
            DataSetViewModel appConfig = DataSets.First(@set => @set.DataSetType == DataSetType.ApplicationConfiguration);

            // A successful download shows only the state description; any other state shows the
            // description in lower case followed by LastRetrievalErrorMessage, so a failure reads
            // as the state and then the reason.
            if (StaticConfiguration.Application.ConfigurationState == ConfigurationState.SuccessfullyDownloaded)
                appConfig.State = StaticConfiguration.Application.ConfigurationState.ToDescription();
            else
                appConfig.State =
                        $"{StaticConfiguration.Application.ConfigurationState.ToDescription().ToLower()} {StaticConfiguration.Application.LastRetrievalErrorMessage}";
            // RefreshDate is written in both cases and always uses LastRetrieval, whatever the
            // outcome.
            appConfig.RefreshDate = $"{LAST_REFRESH} {StaticConfiguration.Application.LastRetrieval}";
        }

        /// <summary>
        /// Initializes the cylinder configuration state upon entry.
        /// </summary>
        private void _InitializeCylinderConfiguration()
        {
            // Mirrors _InitializeAppConfiguration for StaticConfiguration.Cylinder; it is called
            // only when the cylinder tile was added, so the lookup finds it.
            DataSetViewModel appConfig = DataSets.First(@set => @set.DataSetType == DataSetType.CylinderConfiguration);

            if (StaticConfiguration.Cylinder.ConfigurationState == ConfigurationState.SuccessfullyDownloaded)
                appConfig.State = StaticConfiguration.Cylinder.ConfigurationState.ToDescription();
            else
                appConfig.State =
                    $"{StaticConfiguration.Cylinder.ConfigurationState.ToDescription().ToLower()} {StaticConfiguration.Cylinder.LastRetrievalErrorMessage}";
            appConfig.RefreshDate = $"{LAST_REFRESH} {StaticConfiguration.Cylinder.LastRetrieval}";
        }

        /// <summary>
        /// Initializes the locations configuration state upon entry.
        /// </summary>
        private void _InitializeLocations()
        {
            DataSetViewModel locationList = DataSets.First(@set => @set.DataSetType == DataSetType.Locations);
            // Unlike the two configuration helpers, the download state comes from the stored
            // LocationsConfiguration record rather than a static object.
            var loaded = ApplicationDataAccess.Select<LocationsConfiguration>(ApplicationDataAccessKeyType.LocationsConfiguration);
            // On success the State starts with the number of stored locations, so 12 rows give "12
            // locations" followed by the lower-case description; otherwise the count is left out
            // and the error message follows the state.
            if (loaded.ConfigurationState == ConfigurationState.SuccessfullyDownloaded)
                locationList.State =
                    $"{LocationDataAccess.SelectAll().Count} locations {loaded.ConfigurationState.ToDescription().ToLower()}";
            else
                locationList.State =
                    $"{loaded.ConfigurationState.ToDescription().ToLower()} {loaded.LastRetrievalErrorMessage}";
            // Uses the stored record's LastRetrieval, which the locations refresh command updates
            // through the configuration manager's download.
            locationList.RefreshDate = $"{LAST_REFRESH} {loaded.LastRetrieval}";
        }

        /// <summary>
        /// Initializes the physical inventory configuration state upon entry.
        /// </summary>
        private void _InitializePhysicalInventory()
        {
            // The physical inventory tile is always added first by Initialize, so this lookup
            // finds it.
            DataSetViewModel physicalInventory = DataSets.First(@set => @set.DataSetType == DataSetType.PhysicalInventory);
            var inventoryHardgoods = PhysicalInventoryHardgoodDataAccess.SelectAll();

            // When the store holds no hardgoods, a header record is created, added to the
            // in-memory list and saved, so later runs find stored data and take the else branch.
            if (!inventoryHardgoods.HasData())
            {
                // The header is marked by IsHeaderRecord, the fixed CountId COUNT_HEADER and a
                // LastRefreshDate of DateTime.MinValue.
                PhysicalInventoryHardgood header = new PhysicalInventoryHardgood
                {
                    IsHeaderRecord = true,
                    LastRefreshDate = DateTime.MinValue,
                    CountId = "COUNT_HEADER"
                };
                inventoryHardgoods.Add(header);
                PhysicalInventoryHardgoodDataAccess.Save(header);

                // The header just created is not counted; this branch always reports zero.
                physicalInventory.State = "0 physical inventories";
            }
            else
            {
                // Count covers every record SelectAll returned, the stored header included, so a
                // header plus three items gives "4 physical inventories".
                physicalInventory.State = $"{inventoryHardgoods.Count} physical inventories";
            }
            // Shows the saved page size on the tile; UpdatePageSizeCommand writes the edited value
            // back to local settings.
            physicalInventory.PageSize = ViewModelHelper.LocalSettings.PhysicalInventoryPageSize;
      
            // This tile has no download time, so the RefreshDate slot holds a prompt for the
            // page-size entry.
            physicalInventory.RefreshDate = "Enter the default page size";
        }

        /// <summary>
        /// Initializes truck configuration data state upon entry.
        /// </summary>
        private void _InitializeTrucks()
        {
            // Same pattern as _InitializeLocations, using the stored TrucksConfiguration record
            // and the truck count; booleans holds the Trucks tile.
            DataSetViewModel booleans = DataSets.First(@set => @set.DataSetType == DataSetType.Trucks);
            var loaded = ApplicationDataAccess.Select<TrucksConfiguration>(ApplicationDataAccessKeyType.TrucksConfiguration);
            // On success the State reads as the stored truck count, "trucks" and the lower-case
            // description, such as 5 rows giving "5 trucks" then the description; otherwise it
            // reads as the state and the error message.
            if (loaded.ConfigurationState == ConfigurationState.SuccessfullyDownloaded)
                booleans.State =
                    $"{TruckDataAccess.SelectAll().Count} trucks {loaded.ConfigurationState.ToDescription().ToLower()}";
            else
                booleans.State =
                    $"{loaded.ConfigurationState.ToDescription().ToLower()} {loaded.LastRetrievalErrorMessage}";
            // Uses LastRetrieval from the stored trucks record whatever the download state.
            booleans.RefreshDate = $"{LAST_REFRESH} {loaded.LastRetrieval}";
        }
        #endregion
        #endregion
    }
}
