using System.Text.RegularExpressions;
using Xamarin.Forms;
using IxreVio.MobileCore.Models.Geolocation;

namespace IxreVio.MobileCore.ViewModels
{
    /// <summary>
    /// MAP helper class
    /// </summary>
    public static class ViewModelMapHelper
    {
        /// <summary>
        /// Gets the URI for an address
        /// </summary>
        /// <param name="address">The address</param>
        /// <returns>The URI</returns>
        public static string GetMapUri(string address)
        {
            // The address is flattened and then escaped as a single query value, so commas and '#'
            // are not read as URI syntax.
            return _ResolveUri(System.Uri.EscapeDataString(_FormatAddress(address))) ?? string.Empty;
        }

        /// <summary>
        /// Gets the URI for a position and location name
        /// </summary>
        /// <param name="position">The position data</param>
        /// <param name="locationName">The location name (Name, address, or both)</param>
        /// <returns>The URI</returns>
        public static string GetMapUri(GeolocationPosition position, string locationName)
        {
            // Only Android puts the name into the link, as a label in parentheses after the
            // coordinates.
            var escapedLocationName = System.Uri.EscapeDataString(locationName);
            return _ResolveUri(position, escapedLocationName) ?? string.Empty;
        }

        /// <summary>
        /// Formats the address
        /// </summary>
        /// <param name="address">The address</param>
        /// <returns>The address</returns>
        private static string _FormatAddress(string address)
        {
            // CRLF is turned into ", " and spaces after '#' are removed; for example "12
            // Main\r\nUnit # 4" becomes "12 Main, Unit #4".
            var retVal = Regex.Replace(address.Replace("\r\n", ", "), @"#[\ ]+", "#");
            return retVal;
        }

        /// <summary>
        /// Resolves the URI
        /// </summary>
        /// <param name="address">The address</param>
        /// <returns>The URI</returns>
        private static string _ResolveUri(string address)
        {
            string retVal = null;
            // On any other platform the result is null, which the public methods turn into an
            // empty string.
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    retVal = $"http://maps.apple.com/?q={address}";
                    break;

                case Device.Android:
                    // With "0,0" as the centre, the q parameter decides what is searched.
                    retVal = $"geo:0,0?q={address}";
                    break;

                case Device.UWP:
                    retVal = $"bingmaps:?q={address}";
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// Resolves the URI
        /// </summary>
        /// <param name="position">The position</param>
        /// <param name="location">The location</param>
        /// <returns>The URI</returns>
        private static string _ResolveUri(GeolocationPosition position, string location)
        {
            string retVal = null;
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    retVal = $"http://maps.apple.com/?q={position.Latitude},{position.Longitude}";
                    break;

                case Device.Android:
                    retVal = $"geo:0,0?q={position.Latitude},{position.Longitude}({location})";
                    break;

                case Device.UWP:
                    retVal = $"bingmaps:?q={position.Latitude},{position.Longitude}";
                    break;
            }
            return retVal;
        }
    }
}
