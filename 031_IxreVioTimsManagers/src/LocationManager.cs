/*
 * Tracks whether the device position can be read and reads it for cylinder coordinates. Permission
 * checks go through the location service, and their outcome is kept as two flags in local
 * settings. Check and verify both pass their result to one handler that updates those flags.
 * Position retrieval runs under a shared async lock, verifies permissions first and queries the
 * device only when verification succeeds. A successful position is then stored.
 */
using System;
using System.Threading.Tasks;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Interfaces.Location;
using IxreVio.MobileCore.Interfaces.Permission;
using IxreVio.MobileCore.Models.Location;
using IxreVio.MobileCore.Models.Sqlite;
using IxreVio.Tims.DataAccess.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Settings.Contracts;
using Nito.AsyncEx;

namespace IxreVio.Tims.Managers
{
	public class LocationManager : ILocationManager
	{
		public async Task<Result> CheckLocationServices()
		{
			Result result = await Location.CheckLocationPermissions().ConfigureAwait(false);

			_HandleLocationPermissionResult(result);

			return result;
		}

		public bool IsLocationRetrievalPermitted()
		{
			// Possibility alone is not enough; the user-level geolocation setting must also be on.
			return ( IsLocationRetrievalPossible() && LocalSettings.IsUserLevelGeolocationActivated );
		}

		public bool IsLocationRetrievalPossible()
		{
			return ( LocalSettings.IsLocationPermissionGranted && LocalSettings.IsLocationServicesActivated );
		}

		public void Reset()
		{
			Location.Reset();
		}

		public async Task<LocationResult> RetrieveCylinderGeocoordinates()
		{
			// The stored cylinder coordinates are deleted before the position is requested, so they
			// are gone even when retrieval fails.
			ApplicationDataAccess.Delete(ApplicationDataAccessKeyType.CylinderCoordinates);

			// Passes 50 as the accuracy that the helper sets on the location service before it
			// queries.
			LocationResult result = await _RetrieveCurrentPositionAsync( 50 ).ConfigureAwait(false);

			// The null-conditional guards a null result, and a successful result with no position
			// is not stored.
			if( result?.Success == true && result.Position != null )
			{
				ApplicationDataAccess.InsertLocationResult(result);
			}

			return result;
		}

		public async Task<Result> VerifyLocationServices()
		{
			Result result = await Location.VerifyLocationPermissions().ConfigureAwait(false);

			_HandleLocationPermissionResult(result);

			return result;
		}

		private void _HandleLocationPermissionResult(Result result)
		{
			if( !result.Success )
			{
				// Matches exact message strings from the location service, so any other failure
				// message leaves both flags as they were.
				if( string.Equals( result.Message, "Application location services are not granted." ) )
				{
					LocalSettings.IsLocationPermissionGranted = false;
				}
				else if( string.Equals( result.Message, "Device location services are not enabled." ) )
				{
					LocalSettings.IsLocationServicesActivated = false;
				}
			}
			else
			{
				// Any successful check sets both flags, even if an earlier failure cleared only
				// one.
				LocalSettings.IsLocationPermissionGranted = true;
				LocalSettings.IsLocationServicesActivated = true;
			}

			return;
		}

		private async Task<LocationResult> _RetrieveCurrentPositionAsync(double accuracy)
		{
			// The lock is static, so all instances share it and retrievals run one at a time; one
			// call's Accuracy cannot change while another call is still requesting.
			using( await mRetrieveCurrentPositionLock.LockAsync() )
			{
				Location.Accuracy = accuracy;

				// Starts as a failure, so a failed verification returns its message without
				// querying the device.
				LocationResult result = new LocationResult { Success = false };

				Result locationServicesResult = await VerifyLocationServices().ConfigureAwait(false);

				if( locationServicesResult.Success )
				{
					result = await Location.RetrieveCurrentPositionAsync( false ).ConfigureAwait(false);
				}
				else
				{
					result.Message = locationServicesResult.Message;
				}

				return result;
			}
		}

		protected IApplicationDataAccess ApplicationDataAccess => mApplicationDataAccess.Value;

		protected ILocalSettings LocalSettings => mLocalSettings.Value;

		protected ILocation Location => mLocation.Value;

		protected IPermissionCoordinator PermissionCoordinator => mPermissionCoordinator.Value;
		private readonly LazyDependency<IApplicationDataAccess> mApplicationDataAccess = new LazyDependency<IApplicationDataAccess>();
		private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
		private readonly LazyDependency<ILocation> mLocation = new LazyDependency<ILocation>();
		private readonly LazyDependency<IPermissionCoordinator> mPermissionCoordinator = new LazyDependency<IPermissionCoordinator>();
		private static readonly AsyncLock mRetrieveCurrentPositionLock = new AsyncLock();
	}
}
