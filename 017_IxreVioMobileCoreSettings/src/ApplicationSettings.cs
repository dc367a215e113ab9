using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.Models.Enums;


namespace IxreVio.MobileCore.Settings
{

    /// <summary>
    /// Settings for the app
    /// </summary>
    public abstract class ApplicationSettings : ILocalSettings
    {

        /// <summary>
        /// Keys are property names; a cached empty string stands for "not stored", so every key is
        /// read from storage at most once until it is removed or the cache is replaced.
        /// </summary>
        protected Dictionary<string, string> SettingsCache;

        /// <summary>
        /// Represents TRUE
        /// </summary>
        protected const string TRUE = "true";

        /// <summary>
        /// Also the registration test value: while the stored version is missing or empty,
        /// IsRegistered() returns false.
        /// </summary>
        private const TimsMobileServiceVersion DEFAULTVALUE_TIMS_MOBILE_SERVICE_VERSION = TimsMobileServiceVersion.Unknown;

        /// <summary>
        /// Default Constructor
        /// </summary>
        protected ApplicationSettings()
        {
            SettingsCache = new Dictionary<string, string>();
        }

        /// <summary>
        /// Get or set ApplicationUniqueIdentifier.
        /// </summary>
        public string ApplicationUniqueIdentifier
        {
            get
            {
                // An empty value is treated as missing, so an identifier is created and saved
                // once, on first read; later reads return the saved value until it is removed or
                // overwritten.
                var value = GetValue(nameof(ApplicationUniqueIdentifier));
                if (string.IsNullOrEmpty(value))
                {
                    value = Guid.NewGuid().ToString();
                    SetValue(nameof(ApplicationUniqueIdentifier), value);
                }
                return value;
            }
            set => SetValue(nameof(ApplicationUniqueIdentifier), value);
        }


        /// <summary>
        /// Get or set 
        /// </summary>
        public string AuthenticationEndpoint
        {
            get => GetValue(nameof(AuthenticationEndpoint));
            set => SetValue(nameof(AuthenticationEndpoint), value);
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string AuthorizationToken
        {
            get => GetValue(nameof(AuthorizationToken));
            set => SetValue(nameof(AuthorizationToken), value);
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public int BarcodeScannerType
        {
            get
            {
                var strVal = GetValue(nameof(BarcodeScannerType));
                // A stored value that is not a valid integer throws FormatException here; only a
                // missing or empty value falls back to 0.
                if (!string.IsNullOrEmpty(strVal))
                    return Convert.ToInt32(strVal);
                return 0;
            }
            set => SetValue(nameof(BarcodeScannerType), value.ToString());
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string CurrentSessionAppVersion
        {
            get => GetValue(nameof(CurrentSessionAppVersion));
            set => SetValue(nameof(CurrentSessionAppVersion), value);
        }

        /// <summary>
        /// Get or set selected customer search type
        /// </summary>
        public CustomerSearchType CustomerSearchType
        {
            get
            {
                var strVal = GetValue(nameof(CustomerSearchType));
                // The stored integer is cast without a range check, so a number outside the enum
                // gives an unnamed CustomerSearchType value.
                if (!string.IsNullOrEmpty(strVal))
                    return (CustomerSearchType)Convert.ToInt32(strVal);
                return CustomerSearchType.BillToName;
            }
            set => SetValue(nameof(CustomerSearchType), ((int)value).ToString());
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string DeviceNickname
        {
            get => GetValue(nameof(DeviceNickname));
            set => SetValue(nameof(DeviceNickname), value);
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public long DevicePhoneNumber
        {
            get
            {
                var strVal = GetValue(nameof(DevicePhoneNumber));
                if (!string.IsNullOrEmpty(strVal))
                    return long.Parse(strVal);
                return 0;
            }
            set => SetValue(nameof(DevicePhoneNumber), value.ToString());
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string Initials
        {
            get => GetValue(nameof(Initials));
            set => SetValue(nameof(Initials), value);
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public bool IsStagingRegistration
        {
            // Any non-empty stored string reads as true, and false is written as an empty string,
            // so "false" stored by other code would still read as true.
            get => !string.IsNullOrEmpty(GetValue(nameof(IsStagingRegistration)));
            set => SetValue(nameof(IsStagingRegistration), value ? TRUE : string.Empty);
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public DateTime LastLoginDateTime
        {
            get
            {
                var strVal = GetValue(nameof(LastLoginDateTime));
                if (!string.IsNullOrEmpty(strVal))
                    return Convert.ToDateTime(strVal);
                return DateTime.MinValue;
            }
            set => SetValue(nameof(LastLoginDateTime), value.ToString());
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string MaskedRegistrationCode
        {
            get => GetValue(nameof(MaskedRegistrationCode));
            set => SetValue(nameof(MaskedRegistrationCode), value);
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string MobileEndpoint
        {
            get => GetValue(nameof(MobileEndpoint));
            set => SetValue(nameof(MobileEndpoint), value);
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string OrganizationRegistrationCode
        {
            get => GetValue(nameof(OrganizationRegistrationCode));
            set => SetValue(nameof(OrganizationRegistrationCode), value);
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string RegisteredOrganizationName
        {
            get => GetValue(nameof(RegisteredOrganizationName));
            set => SetValue(nameof(RegisteredOrganizationName), value);
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public TimsMobileServiceVersion TimsMobileServiceVersion
        {
            get
            {
                var strVal = GetValue(nameof(TimsMobileServiceVersion));
                if (!string.IsNullOrEmpty(strVal))
                    return (TimsMobileServiceVersion)Convert.ToInt32(strVal);
                return DEFAULTVALUE_TIMS_MOBILE_SERVICE_VERSION;
            }
            set => SetValue(nameof(TimsMobileServiceVersion), ((int)value).ToString());
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public bool UseBluetoothScanner
        {
            get => !string.IsNullOrEmpty(GetValue(nameof(UseBluetoothScanner)));
            set => SetValue(nameof(UseBluetoothScanner), value ? TRUE : string.Empty);
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string UserName
        {
            get => GetValue(nameof(UserName));
            set => SetValue(nameof(UserName), value);
        }


        /// <summary>
        /// Clear the setup data
        /// </summary>
        public virtual void HardReset()
        {
            // Session keys are cleared first. ApplicationUniqueIdentifier, DeviceNickname,
            // DevicePhoneNumber, MaskedRegistrationCode, CustomerSearchType and
            // UseBluetoothScanner are kept by this reset.
            SoftReset();
            Remove(nameof(AuthenticationEndpoint));
            Remove(nameof(BarcodeScannerType));
            Remove(nameof(Initials));
            Remove(nameof(IsStagingRegistration));
            Remove(nameof(LastLoginDateTime));
            Remove(nameof(MobileEndpoint));
            Remove(nameof(OrganizationRegistrationCode));
            Remove(nameof(RegisteredOrganizationName));
            Remove(nameof(TimsMobileServiceVersion));
            Remove(nameof(UserName));
            // Replacing the cache drops every cached key, including ones this method keeps in
            // storage, so each is read again from storage on next access.
            SettingsCache = new Dictionary<string, string>();
        }

        /// <summary>
        /// Checks if the device is registered
        /// </summary>
        /// <returns></returns>
        public bool IsRegistered()
        {
            // GetValue never returns null, so a missing value shows up as string.Empty; all four
            // strings must be non-empty and the version must not be Unknown.
            return OrganizationRegistrationCode != string.Empty &&
                   RegisteredOrganizationName != string.Empty &&
                   MobileEndpoint != string.Empty &&
                   AuthenticationEndpoint != string.Empty &&
                   TimsMobileServiceVersion != TimsMobileServiceVersion.Unknown;
        }

        /// <summary>
        /// Clear the session data
        /// </summary>
        public virtual void SoftReset()
        {
            Remove(nameof(AuthorizationToken));
            Remove(nameof(CurrentSessionAppVersion));
        }

        /// <summary>
        /// Caste the enum to it's corresponding integer and convert it to a string value
        /// </summary>
        /// <param name="enumValue"></param>
        /// <returns></returns>
        protected string CastEnumToString<TEnum>(TEnum enumValue) where TEnum : Enum
        {
            // Convert.ToInt32 on an enum whose underlying value does not fit in an int throws
            // OverflowException.
            return Convert.ToInt32(enumValue).ToString();
        }

        /// <summary>
        /// Get the value for the key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns>A stored value or string.Empty if one is not found.</returns>
        protected string GetValue(string key)
        {
            var result = string.Empty;
            //Check the cache first
            if (!SettingsCache.TryGetValue(key, out result))
            {
                result = Settings.Instance.GetValueOrDefault(key, string.Empty);
                //Add it to the cache
                //This way, if the setting does not exist in the cache, we check the stored settings
                //once, storing the empty result in the cache for future access
                SettingsCache[key] = result;
            }
            return result;
        }

        /// <summary>
        /// Remove the specified key
        /// </summary>
        /// <param name="key"></param>
        protected void Remove(string key)
        {
            // The key leaves the cache as well as storage, so the next read goes back to storage
            // and sees empty.
            SettingsCache.Remove(key);
            Plugin.Settings.Abstractions.ISettings appSettings = Settings.Instance;
            appSettings.Remove(key);
        }

        /// <summary>
        /// Set the key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        protected void SetValue(string key, string value)
        {
            bool keyValueChanged = true;
            string existingValue = string.Empty;
            //Update the cache
            if (SettingsCache.TryGetValue(key, out existingValue))
            {
                //Update the cache if the key already exists
                SettingsCache[key] = value;
                //Make sure we update the existing key if needed
                keyValueChanged = !string.Equals(existingValue, value);
            }
            else
            {
                //Add the key to our cache if it does not exist
                SettingsCache.Add(key, value);
            }

            //If the values differ, update the stored setting
            if (keyValueChanged)
            {
                // Storage is written only when the value changed, so setting the same value again
                // costs no storage write.
                Plugin.Settings.Abstractions.ISettings appSettings = Settings.Instance;
                appSettings.AddOrUpdateValue(key, value);
            }
        }
    }
}
