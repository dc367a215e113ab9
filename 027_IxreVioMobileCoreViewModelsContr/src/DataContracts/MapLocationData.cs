/*
 * Holds a map location's name, address, optional coordinates and click callback, and builds a
 * GeolocationPosition from the coordinates when both are present.
 */
using System;
using IxreVio.MobileCore.Models.Geolocation;

namespace IxreVio.MobileCore.ViewModels.Contracts.DataContracts
{
    public class MapLocationData
    {
        public string Address 
		{ 
			get; 
			set; 
		}

		public Action ClickAction
		{ 
			get;
			set;
		}
        
        public decimal? Latitude 
		{ 
			get; 
			set; 
		}
        
        public decimal? Longitude 
		{ 
			get; 
			set; 
		}

        public string Name 
		{ 
			get; 
			set; 
		}

        public GeolocationPosition Position 
		{ 
			get
			{
				// Both coordinates are required, so Latitude 1.5 with Longitude null gives a null
				// Position rather than a half-filled point.
				if (!Latitude.HasValue || !Longitude.HasValue)
				{
					return null;
				}

				return new GeolocationPosition((double)Latitude, (double)Longitude);
			}
		}
    }
}
