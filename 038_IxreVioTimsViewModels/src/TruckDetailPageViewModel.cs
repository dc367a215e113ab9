/*
 * Backs the truck detail page: it shows the current truck, toggles a details section, and routes
 * to the truck's map location, base stock, inventory, orders, and load or unload pages. Every
 * command except the details toggle first asks ActionLockCoordinator whether its action URI may
 * run. The geolocation, load and unload paths later release that URI through UnlockAction or
 * UnlockActionWithDelay. Load and unload share _Continue, which locks the truck for its current
 * user, refreshes orders and inventory, saves the truck and navigates. CurrentTruck.Instance is
 * the state read and written throughout, and Refresh relies on the TruckViewModel that Initialize
 * creates.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Interfaces.Connectivity;
using IxreVio.MobileCore.Interfaces.Sqlite;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Geolocation;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;
using Xamarin.Forms;

namespace IxreVio.Tims.ViewModels
{
	public class TruckDetailPageViewModel : BasePageHelperViewModel<ViewModelHelper>
	{
		#region View Bindings

		private TimsRelayCommand mGeolocationCommand;
		public TimsRelayCommand GeolocationCommand
		{
			get
			{
				// Built on first read and cached in the field; the lambda can read
				// mGeolocationCommand.Name because the field is assigned before the command can
				// ever run, and the other commands below follow the same pattern.
				return mGeolocationCommand ?? (mGeolocationCommand = new TimsRelayCommand(async () =>
				{
					if (ActionLockCoordinator.CanActionExecute(BuildActionUri(
						    mGeolocationCommand.Name), true))
					{
						await _Geolocation();
					}
				}));
			}
		}

		private TimsRelayCommand mShowHideDetailsCommand;
		public TimsRelayCommand ShowHideDetailsCommand
		{
			get
			{
				return mShowHideDetailsCommand ?? (mShowHideDetailsCommand = new TimsRelayCommand(() =>
				{
					// Flips the flag; the setter goes through the base class Set helper rather
					// than assigning the field directly.
					ShowTruckDetails = !ShowTruckDetails;
				}));
			}
		}

		private bool mShowTruckDetails = false;
		public bool ShowTruckDetails
		{
			get { return mShowTruckDetails; }
			set { Set(() => ShowTruckDetails, ref mShowTruckDetails, value); }
		}

		private TimsRelayCommand mTruckBaseStockCommand;
		public TimsRelayCommand TruckBaseStockCommand
		{
			get
			{
				return mTruckBaseStockCommand ?? (mTruckBaseStockCommand = new TimsRelayCommand(async () =>
				{
					if (ActionLockCoordinator.CanActionExecute(BuildActionUri(
						    mTruckBaseStockCommand.Name), true))
					{
						await _TruckBaseStock();
					}
				}));
			}
		}

		private TimsRelayCommand mTruckInventoryCommand;
		public TimsRelayCommand TruckInventoryCommand
		{
			get
			{
				return mTruckInventoryCommand ?? (mTruckInventoryCommand = new TimsRelayCommand(async () =>
				{
					if (ActionLockCoordinator.CanActionExecute(BuildActionUri(
						    mTruckInventoryCommand.Name), true))
					{
						await _TruckInventory();
					}
				}));
			}
		}

		private TimsRelayCommand mTruckLoadCommand;
		private string mTruckLoadUnloadCommandName;

		public TimsRelayCommand TruckLoadCommand
		{
			get
			{
				// The lambda is synchronous, so _Continue is started without being awaited and the
				// command returns while locking and retrieval are still running.
				return mTruckLoadCommand ?? (mTruckLoadCommand = new TimsRelayCommand(() =>
				{
					if (ActionLockCoordinator.CanActionExecute(BuildActionUri(
						    mTruckLoadCommand.Name), true))
					{
						// Records which command started the flow, so _Continue releases the
						// matching action URI on its failure paths.
						mTruckLoadUnloadCommandName = mTruckLoadCommand.Name;

						if (Connectivity.IsConnected)
						{
							// IsBeingLoaded later selects the loading text in _Continue and
							// whether it navigates to the load or the unload page.
							CurrentTruck.Instance.TruckLoadUnloadType = TruckLoadUnloadType.New;
							CurrentTruck.Instance.IsBeingLoaded = true;
							CurrentTruck.Instance.IsBeingUnloaded = false;
							_Continue().ConfigureAwait(false);
						}
						else
						{
							// When offline, no truck state is changed; the alert is shown and the
							// action is released after a delay.
							SendOkAlertMessage("Credentials", "Failure locking truck, retrieving orders and retrieving " +
							                   "truck inventory. Unable to connect to the network." +
							                   "Please connect to a wireless network and try again.");
							ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mTruckLoadCommand.Name));
						}
					}
				}));
			}
		}

		private TimsRelayCommand mTruckUnloadCommand;
		public TimsRelayCommand TruckUnloadCommand
		{
			get
			{
				return mTruckUnloadCommand ?? (mTruckUnloadCommand = new TimsRelayCommand(() =>
				{
					if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mTruckUnloadCommand.Name), true))
					{
						// Mirrors the load command but sets IsBeingUnloaded, so _Continue later
						// routes to the unload page.
						mTruckLoadUnloadCommandName = mTruckUnloadCommand.Name;
						if (Connectivity.IsConnected)
						{
							CurrentTruck.Instance.TruckLoadUnloadType = TruckLoadUnloadType.New;
							CurrentTruck.Instance.IsBeingLoaded = false;
							CurrentTruck.Instance.IsBeingUnloaded = true;
							_Continue().ConfigureAwait(false);
						}
						else
						{
							SendOkAlertMessage("Credentials", "Failure locking truck and retrieving truck inventory. Unable to connect to the network." +
							                   "Please connect to a wireless network and try again.");
							ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mTruckUnloadCommand.Name));
						}
					}
				}));
			}
		}

		private TimsRelayCommand mTruckOrdersCommand;
		public TimsRelayCommand TruckOrdersCommand
		{
			get
			{
				return mTruckOrdersCommand ?? (mTruckOrdersCommand = new TimsRelayCommand(async () =>
				{
					if (ActionLockCoordinator.CanActionExecute(BuildActionUri(
						    mTruckOrdersCommand.Name), true))
					{
						await _TruckOrders();
					}
				}));
			}
		}

		#endregion

		#region View Model Properties

		public TruckViewModel TruckViewModel { get; set; }

		#endregion

		#region Initialization

		public void Initialize()
		{
			TruckViewModel = new TruckViewModel(CurrentTruck.Instance);

			PageTitle = $"Truck {CurrentTruck.Instance.TruckNumber} Detail";
		}

		#endregion

		#region Private Methods

		private async Task _Continue()
		{
			// Remains true when the truck's current username does not match the local user, so
			// retrieval then runs without any lock request.
			bool success = true;

			// only lock the truck if the user did so
			if (CurrentTruck.Instance.CurrentUsername.Matches(ViewModelHelper.LocalSettings.UserName))
			{
				UserDialogs.ShowLoading("Locking truck...");

				var lockTruckResult = await ReferenceDataManager.LockResource(ResourceLock.ToTruckLock(
					CurrentTruck.Instance.TruckId.ToString()));
				success = lockTruckResult.Success;

				UserDialogs.HideLoading();

				// A failed lock shows the server message, and success stays false so the final
				// else branch releases the action.
				if (!lockTruckResult.Success)
				{
					SendOkAlertMessage("Lock Truck", lockTruckResult.Message);
				}
			}

			if (success)
			{
				// For example, a load shows "Retrieving orders and truck inventory..." while an
				// unload shows "Retrieving truck inventory...".
				string retrieveText = CurrentTruck.Instance.IsBeingLoaded
					? "orders and truck inventory..."
					: "truck inventory...";
				UserDialogs.ShowLoading("Retrieving " + retrieveText);
				// Stored first: the retrieval replaces CurrentTruck.Instance with the stored truck.
				TruckDataAccess.Save(CurrentTruck.Instance);
				// Orders and inventory are requested for both load and unload; base stock is never
				// refreshed on this path.
				var message = await TrucksManager.RetrieveTruckData(
					CurrentTruck.Instance.TruckId,
					refreshOrders: true,
					refreshBaseStock: false,
					refreshInventory: true);

				UserDialogs.HideLoading();

				if (message.IsSuccess)
				{
					// Saved a second time so the stored truck holds the data that retrieval just
					// placed on CurrentTruck.Instance.
					TruckDataAccess.Save(CurrentTruck.Instance);
					NavigateForward(CurrentTruck.Instance.IsBeingLoaded
						? DestinationMappings.TruckLoadPage
						: DestinationMappings.TruckUnloadPage);
				}
				else if (message.IsAuthorizationFailure)
				{
					// On an authorization failure, the action stays held until the user accepts
					// the dialog; only then is the truck resource unlocked and the action
					// released.
					DialogManager.Show(new DialogMessage
					{
						Title = "Retrieval Failure",
						Message = "Failure retrieving " + retrieveText + ": " + message.Message,
						ButtonAcceptText = "OK",
						AcceptAction = async () =>
						{
							UserDialogs.ShowLoading("Unlocking truck...");

							await ReferenceDataManager.UnlockResource(ResourceLock.ToTruckUnlock(
								CurrentTruck.Instance.TruckId.ToString()));

							UserDialogs.HideLoading();

							ActionLockCoordinator.UnlockAction(BuildActionUri(mTruckLoadUnloadCommandName));
						}
					});
				}
				else
				{
					// Any other retrieval failure releases only the action and shows no dialog.
					ActionLockCoordinator.UnlockAction(BuildActionUri(mTruckLoadUnloadCommandName));
				}
			}
			else
			{
				ActionLockCoordinator.UnlockAction(BuildActionUri(mTruckLoadUnloadCommandName));
			}
		}

		private async Task _Geolocation()
		{
			string errorMessage = string.Empty;

			// The location refresh flag is set before the request is made, whatever the outcome.
			CurrentTruck.Instance.RefreshTypes[RefreshType.RefreshLocation] = true;

			UserDialogs.ShowLoading("Retrieving location...");
			var locationResult = await TrucksManager.RetrieveTruckLocation(CurrentTruck.Instance.TruckId);
			UserDialogs.HideLoading();

			// Both a successful result and a non-null value are required; otherwise the result's
			// message becomes the error.
			if (locationResult.Success && locationResult.Value != null)
			{
				if (locationResult.Value.Locations.HasData())
				{
					// Only the first location in the list is mapped.
					TruckLocation location = locationResult.Value.Locations.First();

					// The pin label is the truck description, a newline, and then
					// LocationDateTime.
					string mapUri = ViewModelMapHelper.GetMapUri(new GeolocationPosition(
						                                             (double)location.Latitude,
						                                             (double)location.Longitude),
					                                             CurrentTruck.Instance.Description + Environment.NewLine +
					                                             CurrentTruck.Instance.LocationDateTime);

					// A failure to build or open the Uri is caught and turned into a dialog
					// message instead of escaping the command.
					try
					{
						Device.OpenUri(new Uri(mapUri));
					}
					catch(Exception exception)
					{
						errorMessage = $"Error loading map: {exception}";
					}
				}
				else
				{
					errorMessage = "No location on file for today";
				}
			}
			else
			{
				errorMessage = $"Error retrieving location {locationResult.Message}";
			}

			// All three error cases share this single dialog, and a successful map open shows
			// nothing.
			if (!string.IsNullOrEmpty(errorMessage))
			{
				DialogManager.Show(new DialogMessage
				{
					Title = "Truck Location",
					Message = errorMessage,
					ButtonAcceptText = "OK"
				});
			}

			// Released with a delay at the end of every branch above.
			ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mGeolocationCommand.Name));
		}

		private async Task _TruckBaseStock()
		{
			// When a refresh is due, the flag is set and the page is opened before the base stock
			// request is awaited, so the page appears while the data is still loading. Inventory
			// and orders below follow the same order.
			if (DataSynchronizationManager.IsRefreshRequired(CurrentTruck.Instance, RefreshType.RefreshTypeTruckBaseStock))
			{
				CurrentTruck.Instance.RefreshTypes[RefreshType.RefreshTypeTruckBaseStock] = true;
				NavigateForward(DestinationMappings.TruckBaseStock);
				await TrucksManager.RetrieveTruckBaseStock(CurrentTruck.Instance.TruckId).
					ConfigureAwait(continueOnCapturedContext: false);
			}
			else
			{
				NavigateForward(DestinationMappings.TruckBaseStock);
			}
		}

		private async Task _TruckInventory()
		{
			if (DataSynchronizationManager.IsRefreshRequired(CurrentTruck.Instance, RefreshType.RefreshInventory))
			{
				CurrentTruck.Instance.RefreshTypes[RefreshType.RefreshInventory] = true;
				NavigateForward(DestinationMappings.TruckInventory);
				await TrucksManager.RetrieveTruckInventory(CurrentTruck.Instance.TruckId).
					ConfigureAwait(continueOnCapturedContext: false);
			}
			else
			{
				NavigateForward(DestinationMappings.TruckInventory);
			}
		}

		private async Task _TruckOrders()
		{
			if (DataSynchronizationManager.IsRefreshRequired(CurrentTruck.Instance, RefreshType.RefreshTypeOrders))
			{
				CurrentTruck.Instance.RefreshTypes[RefreshType.RefreshTypeOrders] = true;
				NavigateForward(DestinationMappings.TruckOrdersPage);
				await TrucksManager.RetrieveTruckOrders(CurrentTruck.Instance.TruckId).
					ConfigureAwait(continueOnCapturedContext: false);
			}
			else
			{
				NavigateForward(DestinationMappings.TruckOrdersPage);
			}
		}

		#endregion

		#region Overrides

		/// <summary>
		/// The load and unload pages clear the current truck when they close; back here it is
		/// this page's truck again, as stored.
		/// </summary>
		public override void Refresh(object data)
		{
			base.Refresh(data);
			CurrentTruck.Instance = CurrentTruck.Instance ?? TruckDataAccess.Select(TruckViewModel.TruckId);
		}

		protected override void Back(object data = null)
		{
			// Clears the orders and inventory and saves the truck before leaving the page, so the
			// stored copy no longer holds them.
			CurrentTruck.Instance.Orders = new System.Collections.Generic.List<TruckOrder>();
			CurrentTruck.Instance.Inventory = new System.Collections.Generic.List<Inventory>();
			TruckDataAccess.Save(CurrentTruck.Instance);

			base.Back(data);
		}

		#endregion

		#region Manager Dependencies

		/// <summary>
		/// Each property returns the Value of its LazyDependency field, and each field is created
		/// together with the view model.
		/// </summary>
		protected IConnectivity Connectivity => mConnectivity.Value;
		private readonly LazyDependency<IConnectivity> mConnectivity = new LazyDependency<IConnectivity>();

		protected IDataSynchronizationManager DataSynchronizationManager => mDataSynchronizationManager.Value;
		private readonly LazyDependency<IDataSynchronizationManager> mDataSynchronizationManager
			= new LazyDependency<IDataSynchronizationManager>();

		protected IReferenceDataManager ReferenceDataManager => mReferenceDataManager.Value;
		private readonly LazyDependency<IReferenceDataManager> mReferenceDataManager
			= new LazyDependency<IReferenceDataManager>();

		protected ITruckDataAccess TruckDataAccess => mTruckDataAccess.Value;
		private readonly LazyDependency<ITruckDataAccess> mTruckDataAccess = new LazyDependency<ITruckDataAccess>();

		protected ITrucksManager TrucksManager => mTrucksManager.Value;
		private readonly LazyDependency<ITrucksManager> mTrucksManager = new LazyDependency<ITrucksManager>();

		#endregion
	}
}
