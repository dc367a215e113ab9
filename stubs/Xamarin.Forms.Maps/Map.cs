// Stand-in for the Xamarin.Forms.Maps package: a map view that draws nothing but holds its visible
// region and its pins, so a screen or a test can read them and tap a pin (SendMarkerClick); and a Geocoder with no
// geocoding service behind it (none can be had here), answering as a phone without one does: no positions, no addresses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
	public class Map : View
	{
		public Map(MapSpan region) => VisibleRegion = region;

		public MapSpan VisibleRegion { get; }

		public IList<Pin> Pins { get; } = new List<Pin>();
	}

	public class Geocoder
	{
		public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address) => Task.FromResult(Enumerable.Empty<Position>());

		public Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position) => Task.FromResult(Enumerable.Empty<string>());
	}

	public class Pin : Element
	{
		public string Label { get; set; }
		public string Address { get; set; }
		public Position Position { get; set; }
		public PinType Type { get; set; }

		public event EventHandler Clicked;

		/// <summary>What a tap on the pin's marker does.</summary>
		public void SendMarkerClick() => Clicked?.Invoke(this, EventArgs.Empty);
	}

	public enum PinType
	{
		Generic,
		Place
	}

	public struct Position
	{
		public Position(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; }
		public double Longitude { get; }
	}

	public struct Distance
	{
		public double Kilometers { get; private set; }

		public static Distance FromKilometers(double kilometers) => new Distance { Kilometers = kilometers };
	}

	public class MapSpan
	{
		public Position Center { get; private set; }
		public Distance Radius { get; private set; }

		public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan { Center = center, Radius = radius };
	}
}
