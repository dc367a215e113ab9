// Stands in for Plugin.Geolocator (CrossGeolocator, IGeolocator, Position and event types): the device's
// position is read from position.json ({"Latitude":..,"Longitude":..}) in its data folder; with none set,
// a position request fails with a GeolocationException and listening raises PositionError.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
	public interface IGeolocator
	{
		double DesiredAccuracy { get; set; }
		bool IsGeolocationAvailable { get; }
		bool IsGeolocationEnabled { get; }
		bool IsListening { get; }
		bool SupportsHeading { get; }
		Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey = null);
		Task<Position> GetLastKnownLocationAsync();
		Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
		Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address, string mapKey = null);
		Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null);
		Task<bool> StopListeningAsync();
		event EventHandler<PositionEventArgs> PositionChanged;
		event EventHandler<PositionErrorEventArgs> PositionError;
	}

	public class Position
	{
		public double Accuracy { get; set; }
		public double Altitude { get; set; }
		public double AltitudeAccuracy { get; set; }
		public double Heading { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public double Speed { get; set; }
		public DateTimeOffset Timestamp { get; set; }
	}

	public class Address
	{
	}

	public class ListenerSettings
	{
	}

	public enum GeolocationError { PositionUnavailable }

	public class GeolocationException : Exception
	{
		public GeolocationException(GeolocationError error) : base("Geolocation error: " + error) { Error = error; }
		public GeolocationError Error { get; }
	}

	public class PositionEventArgs : EventArgs
	{
		public PositionEventArgs(Position position) { Position = position; }
		public Position Position { get; }
	}

	public class PositionErrorEventArgs : EventArgs
	{
		public PositionErrorEventArgs(GeolocationError error) { Error = error; }
		public GeolocationError Error { get; }
	}
}

namespace Plugin.Geolocator
{
	public static class CrossGeolocator
	{
		public static IGeolocator Current { get; } = new GeolocatorImplementation();
	}

	public class GeolocatorImplementation : IGeolocator
	{
		public static string[] ProvidersToUse { get; set; }
		public static string[] ProvidersToUseWhileListening { get; set; }

		public double DesiredAccuracy { get; set; }
		/// <summary>
		/// Availability and enablement are fixed at true in this stub, and heading support at
		/// false, whereas the plug-in reports what the device's location services and sensors
		/// offer.
		/// </summary>
		public bool IsGeolocationAvailable => true;
		public bool IsGeolocationEnabled => true;
		public bool IsListening { get; private set; }
		public bool SupportsHeading => false;

		public event EventHandler<PositionEventArgs> PositionChanged;
		public event EventHandler<PositionErrorEventArgs> PositionError;

		// No geocoder on this device.
		public Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey = null) => Task.FromResult(Enumerable.Empty<Address>());
		public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address, string mapKey = null) => Task.FromResult(Enumerable.Empty<Position>());

		public Task<Position> GetLastKnownLocationAsync() => Task.FromResult(_ReadPosition());

		/// <summary>
		/// The timeout, token and includeHeading are ignored here and the answer comes at once,
		/// whereas the plug-in waits for a fix for up to the timeout and can be cancelled by the
		/// token.
		/// </summary>
		public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
			=> Task.FromResult(_ReadPosition() ?? throw new GeolocationException(GeolocationError.PositionUnavailable));

		/// <summary>
		/// The minimum time and distance are ignored, and only one PositionChanged or PositionError
		/// is raised, at start; the plug-in keeps raising PositionChanged as new fixes arrive until
		/// listening stops.
		/// </summary>
		public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null)
		{
			IsListening = true;
			var position = _ReadPosition();
			if (position != null) PositionChanged?.Invoke(this, new PositionEventArgs(position));
			else PositionError?.Invoke(this, new PositionErrorEventArgs(GeolocationError.PositionUnavailable));
			return Task.FromResult(true);
		}

		public Task<bool> StopListeningAsync()
		{
			IsListening = false;
			return Task.FromResult(true);
		}

		private static Position _ReadPosition()
		{
			var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "position.json");
			if (!File.Exists(path)) return null;
			var position = JsonSerializer.Deserialize<Position>(File.ReadAllText(path));
			if (position != null && position.Timestamp == default) position.Timestamp = DateTimeOffset.Now;
			return position;
		}
	}
}
