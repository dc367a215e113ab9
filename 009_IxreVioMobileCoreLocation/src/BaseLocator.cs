using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

namespace IxreVio.MobileCore.Location
{
    /// <summary>
    /// Provides an abstract definition to mimic <see cref="IGeolocator"/> while adding support for additional methods of know location.
    /// </summary>
    public abstract class BaseLocator : ILocator
    {
        /// <summary>
        /// Constructs a <see cref="BaseLocator"/> instance.
        /// </summary>
        protected BaseLocator()
        {
            // Every instance shares the single plugin geolocator. Accuracy set through one wrapper
            // is therefore seen by every other wrapper.
            mLocator = CrossGeolocator.Current;
        }

        /// <summary>
        /// <see cref="IGeolocator.DesiredAccuracy"/>
        /// </summary>
        public double DesiredAccuracy
        {
            get
            {
                return mLocator.DesiredAccuracy;
            }
            set
            {
                // This writes straight to the shared plugin instance, so the value also applies to
                // requests made through other wrappers.
                mLocator.DesiredAccuracy = value;
            }
        }

        /// <summary>
        /// <see cref="IGeolocator.IsGeolocationAvailable"/>
        /// </summary>
        public bool IsGeolocationAvailable
        {
            get
            {
                return mLocator.IsGeolocationAvailable;
            }
        }

        /// <summary>
        /// <see cref="IGeolocator.IsGeolocationEnabled"/>
        /// </summary>
        public bool IsGeolocationEnabled
        {
            get
            {
                return mLocator.IsGeolocationEnabled;
            }
        }

        /// <summary>
        /// <see cref="IGeolocator.IsListening"/>
        /// </summary>
        public bool IsListening
        {
            get
            {
                return mLocator.IsListening;
            }
        }

        /// <summary>
        /// <see cref="IGeolocator.SupportsHeading"/>
        /// </summary>
        public bool SupportsHeading
        {
            get
            {
                return mLocator.SupportsHeading;
            }
        }

        /// <summary>
        /// <see cref="ILocator.UseOnlyGPSProvider"/>
        /// </summary>
        public virtual bool UseOnlyGPSProvider { get; set; }

        /// <summary>
        /// <see cref="IGeolocator.GetAddressesForPositionAsync(Position, string)"/>
        /// </summary>
        /// <param name="position">The <see cref="Position"/> instance to look up.</param>
        /// <param name="mapKey">The map key to be used when looking up the position.</param>
        /// <returns>An awaitable task that contains an <see cref="IEnumerable{Address}"/> instance.</returns>
        public Task<IEnumerable<Address>> GetAddressesForPositionAsync(Position position, string mapKey = null)
        {
            // This and the other plain members pass arguments through unchanged and add no
            // handling of their own, so null arguments and exceptions behave exactly as in the
            // plugin.
            return mLocator.GetAddressesForPositionAsync(position, mapKey);
        }

        /// <summary>
        /// <see cref="IGeolocator.GetLastKnownLocationAsync"/>
        /// </summary>
        /// <returns>An awaitable task that contains a <see cref="Position"/> instance.</returns>
        public Task<Position> GetLastKnownLocationAsync()
        {
            return mLocator.GetLastKnownLocationAsync();
        }

        /// <summary>
        /// <see cref="IGeolocator.GetPositionAsync(TimeSpan?, CancellationToken?, bool)"/>
        /// </summary>
        /// <param name="timeout">The period to wait when attempting to determine the current location.</param>
        /// <param name="token">The optional <see cref="CancellationToken"/> to cancel request.</param>
        /// <param name="includeHeading">Specify whether heading related information should be included as part of the position request.</param>
        /// <returns>An awaitable task that contains a <see cref="Position"/> instance.</returns>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = default(TimeSpan?), CancellationToken? token = default(CancellationToken?), bool includeHeading = false)
        {
            return mLocator.GetPositionAsync(timeout, token, includeHeading);
        }

        /// <summary>
        /// <see cref="IGeolocator.GetPositionsForAddressAsync(string, string)"/>
        /// </summary>
        /// <param name="address">The textual representation of the physical location.</param>
        /// <param name="mapKey">The optional map key to utilize when looking up the location.</param>
        /// <returns>An awaitable task that contains an <see cref="IEnumerable{Position}"/> instance.</returns>
        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address, string mapKey = null)
        {
            return mLocator.GetPositionsForAddressAsync(address, mapKey);
        }

        /// <summary>
        /// <see cref="IGeolocator.StartListeningAsync(TimeSpan, double, bool, ListenerSettings)"/>
        /// </summary>
        /// <param name="minimumTime">The minimum time between updates.</param>
        /// <param name="minimumDistance">The minimum distance (in meters) between updates.</param>
        /// <param name="includeHeading">Specify whether heading related information should be included as part of the position requests.</param>
        /// <param name="listenerSettings">Optional settings for configuring the location listener.</param>
        /// <returns>An awaitable task that returns true if successfully able to attach the events.</returns>
        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null)
        {
            // Each call adds another subscription, so calling this twice without a stop in between
            // raises PositionChanged and PositionError twice per update. The handlers are attached
            // before listening starts so that an update raised during start-up is not lost.
            mLocator.PositionChanged += _HandlePositionChanged;
            mLocator.PositionError += _HandlePositionError;

            return mLocator.StartListeningAsync(minimumTime, minimumDistance, includeHeading, listenerSettings);
        }

        /// <summary>
        /// <see cref="IGeolocator.StopListeningAsync"/>
        /// </summary>
        /// <returns>An awaitable task that returns true if successfully removed the position events.</returns>
        public Task<bool> StopListeningAsync()
        {
            // Unsubscribing before stopping the plugin means no event is forwarded while the stop
            // is in progress. Removing a handler that was never added does nothing, so calling
            // stop without a prior start does no harm.
            mLocator.PositionChanged -= _HandlePositionChanged;
            mLocator.PositionError -= _HandlePositionError;

            return mLocator.StopListeningAsync();
        }

        /// <summary>
        /// <see cref="IGeolocator.PositionChanged"/>
        /// </summary>
        public event EventHandler<PositionEventArgs> PositionChanged;

        /// <summary>
        /// <see cref="IGeolocator.PositionError"/> 
        /// </summary>
        public event EventHandler<PositionErrorEventArgs> PositionError;

        /// <summary>
        /// Handles the <see cref="IGeolocator.PositionChanged"/> event and calls the event registered on this instance, if any.
        /// </summary>
        /// <param name="sender">The originator of the call.</param>
        /// <param name="args">The argument associated with the event.</param>
        private void _HandlePositionChanged(object sender, PositionEventArgs args)
        {
            // The original sender is passed through unchanged, so subscribers see the plugin's
            // geolocator as the sender, not this wrapper. The null-conditional call makes an
            // update with no subscribers a no-op.
            PositionChanged?.Invoke(sender, args);
        }

        /// <summary>
        /// Handles the <see cref="IGeolocator.PositionError"/> event and calls the event registered on this instance, if any.
        /// </summary>
        /// <param name="sender">The originator of the call.</param>
        /// <param name="args">The argument associated with the event.</param>
        private void _HandlePositionError(object sender, PositionErrorEventArgs args)
        {
            // Errors are forwarded the same way as position changes, keeping the plugin's sender;
            // with no subscribers the error is dropped silently.
            PositionError?.Invoke(sender, args);
        }

        /// <summary>
        /// The reference to the locator implementation.
        /// </summary>
        private readonly IGeolocator mLocator;
    }
}
