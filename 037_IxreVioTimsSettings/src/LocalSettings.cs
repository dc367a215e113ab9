using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Settings;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using Newtonsoft.Json;

namespace IxreVio.Tims.Settings
{
    /// <summary>
    /// Provides local state settings persisted to a device's registry.
    /// </summary>
    public class LocalSettings : ApplicationSettings, ILocalSettings
    {
        //=============================== PROPERTIES =================================

        /// <summary>
        /// Gets or sets the defaulted Shipping Address Type.
        /// </summary>
        public AddressType AddressType
        {
            get
            {
                string value = GetValue(nameof(AddressType));
                // Enums are stored as their integer value. An empty value falls back to Shipping.
                // A stored number with no matching member is cast as-is and does not throw.
                return string.IsNullOrEmpty(value) ? AddressType.Shipping : (AddressType) Convert.ToInt32(value);
            }

            set { SetValue(nameof(AddressType), CastEnumToString(value)); }
        }

        /// <summary>
        /// Gets or sets the authorizations.
        /// </summary>
        public List<ApplicationGroupAuthorization> ApplicationGroupAuthorizations
        {
            get
            {
                string value = GetValue(nameof(ApplicationGroupAuthorizations));
                // Each read deserializes a new list. Changing the returned list does not change
                // what is stored until it is assigned back.
                return string.IsNullOrEmpty(value)
                    ? null
                    : JsonConvert.DeserializeObject<List<ApplicationGroupAuthorization>>(value);
            }

            set
            {
                // Null removes the key instead of storing "null", so the getter returns null
                // through its empty check and never by deserializing.
                if (value == null) Remove(nameof(ApplicationGroupAuthorizations));
                else SetValue(nameof(ApplicationGroupAuthorizations), JsonConvert.SerializeObject(value));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the operational mode (screen) of the application.
        ///
        /// Defaults to Menu if not set.
        /// </summary>
        public ApplicationModeType ApplicationModeType
        {
            get
            {
                string value = GetValue(nameof(ApplicationModeType));
                // When unset, the mode is the home menu, as stated in the summary.
                return string.IsNullOrEmpty(value) ? ApplicationModeType.Menu : (ApplicationModeType) Convert.ToInt32(value);
            }

            set { SetValue(nameof(ApplicationModeType), CastEnumToString(value)); }
        }

        /// <summary>
        /// Gets or sets a value for a sub mode (context) of a gas method
        /// and/or OfflineOnly/Online mode.
        /// </summary>
        public ApplicationSubModeType ApplicationSubModeType
        {
            get
            {
                string value = GetValue(nameof(ApplicationSubModeType));
                // When unset, the sub mode is None.
                return string.IsNullOrEmpty(value) ? ApplicationSubModeType.None : (ApplicationSubModeType) Convert.ToInt32(value);
            }

            set { SetValue(nameof(ApplicationSubModeType), CastEnumToString(value)); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Customers have been loaded.
        /// </summary>
        public bool AreCustomersLoaded
        {
            // A flag is true when any non-empty string is stored. False is kept as an empty string
            // rather than removed, so it reads back the same as an unset key.
            get => !string.IsNullOrEmpty(GetValue(nameof(AreCustomersLoaded)));
            set => SetValue(nameof(AreCustomersLoaded), value ? "true" : string.Empty);
        }

        /// <summary>
        /// Gets or sets the session's authorizations.
        /// </summary>
        public List<Authorizations> Authorizations
        {
            get
            {
                string value = GetValue(nameof(Authorizations));
                return string.IsNullOrEmpty(value)
                    ? null
                    : JsonConvert.DeserializeObject<List<Authorizations>>(value);
            }

            set
            {
                // Null removes the key, and the getter then returns null.
                if (value == null) Remove(nameof(Authorizations));
                else SetValue(nameof(Authorizations), JsonConvert.SerializeObject(value));
            }
        }

        /// <summary>
        /// Gets or sets the Front Counter Search Type.
        /// </summary>
        public FrontCounterSearchType FrontCounterSearchType
        {
            get
            {
                string value = GetValue(nameof(FrontCounterSearchType));
                // When unset, the search type is All (no flag set: search by every field).
                return string.IsNullOrEmpty(value) ? FrontCounterSearchType.All : (FrontCounterSearchType)Convert.ToInt32(value);
            }

            set { SetValue(nameof(FrontCounterSearchType), CastEnumToString(value)); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Developer Mode is active.
        /// </summary>
        public bool IsDeveloperMode
        {
            get => !string.IsNullOrEmpty(GetValue(nameof(IsDeveloperMode)));
            set => SetValue(nameof(IsDeveloperMode), value ? "true" : string.Empty);
        }

        /// <summary>
        /// Gets or sets a value indicating whether logging Request/Response JSON is activated.
        /// </summary>
        public bool IsJsonLoggingActivated
        {
            get => !string.IsNullOrEmpty(GetValue(nameof(IsJsonLoggingActivated)));
            set => SetValue(nameof(IsJsonLoggingActivated), value ? "true" : string.Empty);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Location permission is granted.
        /// </summary>
        public bool IsLocationPermissionGranted
        {
            get => !string.IsNullOrEmpty(GetValue(nameof(IsLocationPermissionGranted)));
            set => SetValue(nameof(IsLocationPermissionGranted), value ? "true" : string.Empty);
        }

        /// <summary>
        /// Gets or sets a value indicating Location Services available for sharing/receiving
        /// locations for retrieval.
        /// </summary>
        public bool IsLocationServicesActivated
        {
            get => !string.IsNullOrEmpty(GetValue(nameof(IsLocationServicesActivated)));
            set => SetValue(nameof(IsLocationServicesActivated), value ? "true" : string.Empty);
        }

        /// <summary>
        /// Gets or sets a value indicating whether New Order mode is active.
        /// </summary>
        public bool IsNewOrderMode
        {
            get => !string.IsNullOrEmpty(GetValue(nameof(IsNewOrderMode)));
            set => SetValue(nameof(IsNewOrderMode), value ? "true" : string.Empty);
        }

        /// <summary>
        /// Gets or sets a value indicating if <see cref="Cylinder"/> Geolocation is activated.
        /// </summary>
        public bool IsUserLevelGeolocationActivated
        {
            get => !string.IsNullOrEmpty(GetValue(nameof(IsUserLevelGeolocationActivated)));
            set => SetValue(nameof(IsUserLevelGeolocationActivated), value ? "true" : string.Empty);
        }

        /// <summary>
        /// Gets and sets the Last Customer Refresh Time.
        /// </summary>
        public DateTime LastCustomerRefreshTime
        {
            get
            {
                var value = GetValue(nameof(LastCustomerRefreshTime));
                // An unset value reads as DateTime.MinValue. The stored text is in the current
                // culture's format, so Convert.ToDateTime reads it back in that culture. Reading
                // it under another culture may fail or give a different date.
                return string.IsNullOrEmpty(value) ? new DateTime() : Convert.ToDateTime(value);
            }

            // DateTime.ToString() drops the sub-second part and the Kind, so a value read back can
            // differ from the one written.
            set { SetValue(nameof(LastCustomerRefreshTime), value.ToString()); }
        }

        /// <summary>
        /// Gets or sets the last tagged <see cref="Cylinder"/> of the session.
        /// </summary>
        public Cylinder LastTaggedCylinder
        {
            get
            {
                // Each read deserializes a new Cylinder. Changes to the returned object are kept
                // only after it is assigned back.
                var jsonValue = GetValue(nameof(LastTaggedCylinder));
                return string.IsNullOrEmpty(jsonValue)
                    ? null
                    : JsonConvert.DeserializeObject<Cylinder>(jsonValue);
            }

            set
            {
                if (value == null) Remove(nameof(LastTaggedCylinder));
                else SetValue(nameof(LastTaggedCylinder), JsonConvert.SerializeObject(value));
            }
        }

        /// <summary>
        /// Gets or sets the number of serial numbers to fetch for a Physical Inventory task.
        /// </summary>
        public int PhysicalInventoryPageSize
        {
            get
            {
                string value = GetValue(nameof(PhysicalInventoryPageSize));
                // An unset key reads as 500. Storing 0 writes an empty string, so 0 reads back as
                // the default of 500, never as 0.
                return string.IsNullOrEmpty(value) ? 500 : Convert.ToInt32(value);
            }

            // Zero is stored as an empty string so that it falls back to the default on read. A
            // negative value is stored as given.
            set { SetValue(nameof(PhysicalInventoryPageSize), value == 0 ? string.Empty : value.ToString()); }
        }

        /// <summary>
        /// Gets or sets the session's current/default location.
        /// </summary>
        public Location SessionDefaultLocation
        {
            get
            {
                string value = GetValue(nameof(SessionDefaultLocation));
                // Each read deserializes a new Location, so edits must be assigned back to be
                // stored.
                return string.IsNullOrEmpty(value)
                    ? null
                    : JsonConvert.DeserializeObject<Location>(value);
            }

            set
            {
                if (value == null) Remove(nameof(SessionDefaultLocation));
                else SetValue(nameof(SessionDefaultLocation), JsonConvert.SerializeObject(value));
            }
        }

        //======================================= METHODS =========================================

        /// <summary>
        /// Hard Reset
        ///
        /// Wipes all settings from the registry.
        /// </summary>
        public override void HardReset()
        {
            // These keys survive a soft reset and are cleared only here. Keys a soft reset removes
            // are cleared only if base.HardReset clears them.
            Remove(nameof(UseBluetoothScanner));
            Remove(nameof(IsUserLevelGeolocationActivated));
            Remove(nameof(IsDeveloperMode));
            Remove(nameof(IsJsonLoggingActivated));

            // The local keys are removed before the base reset runs.
            base.HardReset();
        }

        /// <summary>
        /// Soft Reset
        ///
        /// Wipes transient settings from the registry.
        /// </summary>
        public override void SoftReset()
        {
            // These are per-session values. Device-level switches such as the scanner, developer
            // and geolocation settings are left in place.
            Remove(nameof(ApplicationModeType));
            // The JSON logging flag and the page size are not cleared here.
            Remove(nameof(AreCustomersLoaded));
            Remove(nameof(Authorizations));
            Remove(nameof(LastCustomerRefreshTime));
            Remove(nameof(SessionDefaultLocation));
            Remove(nameof(FrontCounterSearchType));
            Remove(nameof(LastTaggedCylinder));

            // The session keys are removed first, then the base soft reset clears its own keys.
            base.SoftReset();
        }
    }
}
