/*
 * Keeps device registration, session and preference values in the plugin settings store, read
 * through the static AppSettings, which is taken from CrossSettings.Current when the type
 * initializes, so assigning Settings.Instance does not redirect it. Each property but LogLevel
 * pairs a store key with a private backing field that acts as a lazy cache. Getters fill the field
 * from the store, and setters write the store and the field together. HardReset and SoftReset
 * clear values by assigning defaults through those same setters, which keeps store and cache in
 * step, and IsRegistered reads the result back through the getters.
 */
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.Models.Enums;
using System;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace IxreVio.MobileCore.Settings
{
    /// <summary>
    /// Settings for the app
    /// </summary>
    public abstract class LocalSettings : ILocalSettings
    {
        #region Private Properties

        /// <summary>
        /// String caches start null and are re-read from the store on every get while they hold
        /// null, empty or whitespace. Nullable value-type caches below are read once, when null,
        /// and then kept even when the loaded value is the default.
        /// </summary>
        private string mApplicationUniqueIdentifier;

        private string mAuthenticationEndpoint;

        private string mAuthorizationToken;

        /// <summary>
        /// Null means not yet loaded; a stored or default 0 is cached like any other value.
        /// </summary>
        private int? mBarcodeScannerType;

        private string mCurrentSessionAppVersion;

        private int? mCustomerSearchType;

        private string mDeviceNickname;

        private long? mDevicePhoneNumber;

        private string mInitials;

        /// <summary>
        /// The store holds this as the string "1" or "0", not as a bool.
        /// </summary>
        private bool? mIsStagingRegistration;

        /// <summary>
        /// After a load this holds the stored value passed through ToLocalTime; after a set it
        /// holds the value exactly as it was passed in.
        /// </summary>
        private DateTime? mLastLoginDateTime;

        private string mMaskedRegistrationCode;

        private string mMobileEndpoint;

        private string mOrganizationRegistrationCode;

        private string mRegisteredOrganizationName;

        private TimsMobileServiceVersion? mTimsMobileServiceVersion;

        private bool? mUseBluetoothScanner;

        private string mUserName;

        #endregion

        #region Constants

        /// <summary>
        /// Represents the Bool Default Value.
        /// </summary>
        protected const bool DefaultValueBool = false;

        /// <summary>
        /// Represents the String Default Value.
        /// </summary>
        protected static readonly string DefaultValueString = string.Empty;

        /// <summary>
        /// Represents the DateTime Default Value.
        /// </summary>
        protected static readonly DateTime DefaultValueForDateTime = DateTime.MinValue;

        /// <summary>
        /// Represents the DateTime Default Value for Last Slept.
        /// </summary>
        protected static readonly DateTime DefaultValueForLastSlept = DateTime.Now.ToUniversalTime();

        protected static readonly double DefaultValueDouble = 0;

        /// <summary>
        /// Represents the Integer Default Value.
        /// </summary>
        protected static readonly int DefaultValueInt = 0;

        /// <summary>
        /// Represents the LogLevel default;
        /// </summary>
        protected const LogLevel DefaultValueLogLevel = LogLevel.Debug;

        /// <summary>
        /// Represents the Long Default Value.
        /// </summary>
        protected static readonly long DefaultValueLong = 0;

        /// <summary>
        /// Represents the Guid Default Value.
        /// </summary>
        protected static readonly Guid? DefaultValueForGuid = Guid.Empty;

        /// <summary>
        /// Represents the Object Default Value.
        /// </summary>
        protected static readonly object DefaultValueForObject = null;

        #endregion

        #region Settings Keys

        /// <summary>
        /// These strings are the store keys, so changing one makes the property stop seeing values
        /// saved under the old text. ApplicationUniqueIdentifier and IsStagingRegistration use
        /// nameof instead, so renaming those properties changes their keys.
        /// </summary>
        private const string CUSTOMER_SEARCH_TYPE_KEY = "CustomerSearchType";

        private const string KEY_AUTHENTICATION_ENDPOINT = "AuthenticationEndpoint";

        /// <summary>
        /// The key text is "AuthenticationToken" while the property is AuthorizationToken; stored
        /// entries live under this text.
        /// </summary>
        private const string KEY_AUTHENTICATION_TOKEN = "AuthenticationToken";

        private const string KEY_BARCODE_SCANNER_TYPE = "BarcodeScannerType";

        private const string KEY_CURRENT_SESSION_APP_VERSION = "CurrentSessionAppVersion";

        private const string KEY_DEVICE_NICKNAME = "DeviceNickname";

        private const string KEY_DEVICE_PHONE_NUMBER = "DevicePhoneNumber";

        private const string KEY_INITIALS = "Initials";

        private const string KEY_LAST_LOGIN_DATE_TIME = "LastLoginDateTime";

        private const string KEY_LOG_LEVEL = "LogLevel";

        private const string KEY_MASKED_REGISTRATION_CODE = "MaskedRegistrationCode";

        private const string KEY_MOBILE_ENDPOINT = "MobileEndpoint";

        private const string KEY_ORGANIZATION_REGISTRATION_CODE = "OrganizationRegistrationCode";

        private const string KEY_REGISTERED_ORGANIZATION_NAME = "RegisteredOrganizationName";

        private const string KEY_TIMS_MOBILE_SERVICE_VERSION = "TimsMobileServiceVersion";

        private const string KEY_USE_BLUETOOTH_SCANNER = "UseBluetoothScanner";

        private const string KEY_USER_NAME = "UserName";

        /// <summary>
        /// Also the registration test value: while the stored version is Unknown,
        /// IsRegistered() returns false.
        /// </summary>
        private const TimsMobileServiceVersion DEFAULTVALUE_TIMS_MOBILE_SERVICE_VERSION = TimsMobileServiceVersion.Unknown;

        #endregion

        /// <summary>
        /// Represents the app settings.
        /// </summary>
        protected static readonly ISettings AppSettings = CrossSettings.Current;

        #region ApplicationSettings

        /// <summary>
        /// Get or set ApplicationUniqueIdentifier.
        /// </summary>
        public string ApplicationUniqueIdentifier
        {
            // Tries the cache, then the store, and only if both are blank creates a new Guid and
            // saves it at once. Later reads, including after a restart, then return that same
            // value, e.g. a first launch saves one Guid and every later get returns it.
            get
            {
                if (string.IsNullOrWhiteSpace(mApplicationUniqueIdentifier))
                {
                    mApplicationUniqueIdentifier = AppSettings.GetValueOrDefault(nameof(ApplicationUniqueIdentifier), DefaultValueString);
                }

                if (string.IsNullOrWhiteSpace(mApplicationUniqueIdentifier))
                {
                    mApplicationUniqueIdentifier = Guid.NewGuid().ToString();
                    AppSettings.AddOrUpdateValue(nameof(ApplicationUniqueIdentifier), mApplicationUniqueIdentifier);
                }

                return mApplicationUniqueIdentifier;
            }
            // Assigning an empty or whitespace value makes the next get create and save a fresh
            // Guid.
            set
            {
                AppSettings.AddOrUpdateValue(nameof(ApplicationUniqueIdentifier), value);
                mApplicationUniqueIdentifier = value;
            }
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string AuthenticationEndpoint
        {
            // A blank cache triggers a store read on each get, so a value written to the store
            // outside this instance is seen until a non-blank value gets cached.
            get
            {
                if (string.IsNullOrWhiteSpace(mAuthenticationEndpoint))
                {
                    mAuthenticationEndpoint = AppSettings.GetValueOrDefault(KEY_AUTHENTICATION_ENDPOINT, DefaultValueString);
                }

                return mAuthenticationEndpoint;
            }
            set
            {
                AppSettings.AddOrUpdateValue(KEY_AUTHENTICATION_ENDPOINT, value);
                mAuthenticationEndpoint = value;
            }
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string AuthorizationToken
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mAuthorizationToken))
                {
                    mAuthorizationToken = AppSettings.GetValueOrDefault(KEY_AUTHENTICATION_TOKEN, DefaultValueString);
                }

                return mAuthorizationToken;
            }
            // The store write is skipped only when the cache already holds a non-blank value equal
            // to the new one. For example, with "abc" cached, setting "abc" writes nothing, while
            // setting "" writes "". With "" cached, setting "" still writes.
            set
            {
                //If the value is different, update the settings
                if (string.IsNullOrWhiteSpace(mAuthorizationToken) || !string.Equals(value, mAuthorizationToken))
                {
                    AppSettings.AddOrUpdateValue(KEY_AUTHENTICATION_TOKEN, value);
                    mAuthorizationToken = value;
                }
            }
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public int BarcodeScannerType
        {
            // Reads the store once. An absent key yields 0.
            get
            {
                if (mBarcodeScannerType == null)
                {
                    // Execute only if unset.
                    mBarcodeScannerType = AppSettings.GetValueOrDefault(KEY_BARCODE_SCANNER_TYPE, DefaultValueInt);
                }

                // The field is never null here, because the branch above assigns it whenever it
                // was null.
                return (int)mBarcodeScannerType;
            }
            set
            {
                AppSettings.AddOrUpdateValue(KEY_BARCODE_SCANNER_TYPE, value);
                mBarcodeScannerType = value;
            }
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string CurrentSessionAppVersion
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mCurrentSessionAppVersion))
                {
                    mCurrentSessionAppVersion = AppSettings.GetValueOrDefault(KEY_CURRENT_SESSION_APP_VERSION, DefaultValueString);
                }
                return mCurrentSessionAppVersion;
            }
            set
            {
                AppSettings.AddOrUpdateValue(KEY_CURRENT_SESSION_APP_VERSION, value);
                mCurrentSessionAppVersion = value;
            }
        }

        /// <summary>
        /// Get or set selected customer search type
        /// </summary>
        public CustomerSearchType CustomerSearchType
        {
            // Stored as an int. An absent key yields 0, cast to CustomerSearchType without
            // checking that a member has that value.
            get
            {
                if (mCustomerSearchType == null)
                {
                    mCustomerSearchType = AppSettings.GetValueOrDefault(CUSTOMER_SEARCH_TYPE_KEY, DefaultValueInt);
                }

                return (CustomerSearchType)mCustomerSearchType;
            }
            set
            {
                // The numeric value is saved, so reordering or renumbering the enum changes how
                // saved values read back.
                AppSettings.AddOrUpdateValue(CUSTOMER_SEARCH_TYPE_KEY, (int)value);
                mCustomerSearchType = (int)value;
            }
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string DeviceNickname
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mDeviceNickname))
                {
                    mDeviceNickname = AppSettings.GetValueOrDefault(KEY_DEVICE_NICKNAME, DefaultValueString);
                }

                return mDeviceNickname;
            }
            set
            {
                AppSettings.AddOrUpdateValue(KEY_DEVICE_NICKNAME, value);
                mDeviceNickname = value;
            }
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public long DevicePhoneNumber
        {
            // Stored as a long; an absent key yields 0.
            get
            {
                if (mDevicePhoneNumber == null)
                {
                    // Execute only if unset.
                    mDevicePhoneNumber = AppSettings.GetValueOrDefault(KEY_DEVICE_PHONE_NUMBER, DefaultValueLong);
                }

                return (long)mDevicePhoneNumber;
            }
            set
            {
                AppSettings.AddOrUpdateValue(KEY_DEVICE_PHONE_NUMBER, value);
                mDevicePhoneNumber = value;
            }

        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string Initials
        {
            // Uses string.Empty directly, which equals DefaultValueString.
            get
            {
                if (string.IsNullOrWhiteSpace(mInitials))
                {
                    mInitials = AppSettings.GetValueOrDefault(KEY_INITIALS, string.Empty);
                }

                return mInitials;
            }
            set
            {
                AppSettings.AddOrUpdateValue(KEY_INITIALS, value);
                mInitials = value;
            }
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public bool IsStagingRegistration
        {
            // Only the stored string "1" reads as true. "0", an absent key or any other text, such
            // as "true", reads as false.
            get
            {
                if (mIsStagingRegistration == null)
                {
                    // Execute only if unset.
                    var stagingResult = AppSettings.GetValueOrDefault(nameof(IsStagingRegistration), "0");
                    mIsStagingRegistration = (stagingResult == "1");
                }

                return (bool)mIsStagingRegistration;
            }
            // Unlike most setters here, the cache is updated before the store write.
            set
            {
                mIsStagingRegistration = value;
                AppSettings.AddOrUpdateValue(nameof(IsStagingRegistration), (value) ? "1" : "0");
            }
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public DateTime LastLoginDateTime
        {
            // An absent key yields DateTime.MinValue before the ToLocalTime conversion.
            get
            {
                if (mLastLoginDateTime == null)
                {
                    // Execute only if unset.
                    mLastLoginDateTime = AppSettings.GetValueOrDefault(KEY_LAST_LOGIN_DATE_TIME, DefaultValueForDateTime).ToLocalTime();
                }

                return (DateTime)mLastLoginDateTime;
            }
            set
            {
                AppSettings.AddOrUpdateValue(KEY_LAST_LOGIN_DATE_TIME, value);
                mLastLoginDateTime = value;
            }
        }


        /// <summary>
        /// Has no backing field, so every get reads the store. Stored as an int with Debug as the
        /// default when absent.
        /// </summary>
        public LogLevel LogLevel
        {
            get => (LogLevel)AppSettings.GetValueOrDefault(KEY_LOG_LEVEL, (int)LogLevel.Debug);
            set => AppSettings.AddOrUpdateValue(KEY_LOG_LEVEL, (int)value);
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string MaskedRegistrationCode
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mMaskedRegistrationCode))
                {
                    mMaskedRegistrationCode = AppSettings.GetValueOrDefault(KEY_MASKED_REGISTRATION_CODE, DefaultValueString);
                }

                return mMaskedRegistrationCode;
            }
            set
            {
                AppSettings.AddOrUpdateValue(KEY_MASKED_REGISTRATION_CODE, value);
                mMaskedRegistrationCode = value;
            }
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string MobileEndpoint
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mMobileEndpoint))
                {
                    mMobileEndpoint = AppSettings.GetValueOrDefault(KEY_MOBILE_ENDPOINT, DefaultValueString);
                }

                return mMobileEndpoint;
            }
            set
            {
                AppSettings.AddOrUpdateValue(KEY_MOBILE_ENDPOINT, value);
                mMobileEndpoint = value;
            }
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string OrganizationRegistrationCode
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mOrganizationRegistrationCode))
                {
                    mOrganizationRegistrationCode = AppSettings.GetValueOrDefault(KEY_ORGANIZATION_REGISTRATION_CODE, DefaultValueString);
                }

                return mOrganizationRegistrationCode;
            }
            set
            {
                AppSettings.AddOrUpdateValue(KEY_ORGANIZATION_REGISTRATION_CODE, value);
                mOrganizationRegistrationCode = value;
            }
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string RegisteredOrganizationName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mRegisteredOrganizationName))
                {
                    mRegisteredOrganizationName = AppSettings.GetValueOrDefault(KEY_REGISTERED_ORGANIZATION_NAME, DefaultValueString);
                }

                return mRegisteredOrganizationName;
            }
            set
            {
                AppSettings.AddOrUpdateValue(KEY_REGISTERED_ORGANIZATION_NAME, value);
                mRegisteredOrganizationName = value;
            }
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public TimsMobileServiceVersion TimsMobileServiceVersion
        {
            // An absent key yields Unknown, which IsRegistered treats as not registered.
            get
            {
                if (mTimsMobileServiceVersion == null)
                {
                    // Execute only if unset.
                    mTimsMobileServiceVersion = (TimsMobileServiceVersion)AppSettings.GetValueOrDefault(KEY_TIMS_MOBILE_SERVICE_VERSION, (int)DEFAULTVALUE_TIMS_MOBILE_SERVICE_VERSION);
                }

                return (TimsMobileServiceVersion)mTimsMobileServiceVersion;
            }
            set
            {
                AppSettings.AddOrUpdateValue(KEY_TIMS_MOBILE_SERVICE_VERSION, (int)value);
                mTimsMobileServiceVersion = value;
            }
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public bool UseBluetoothScanner
        {
            // Same "1"/"0" string encoding as IsStagingRegistration: only "1" reads as true.
            get
            {
                if (mUseBluetoothScanner == null)
                {
                    // Execute only if unset.
                    var useBluetoothScanner = AppSettings.GetValueOrDefault(KEY_USE_BLUETOOTH_SCANNER, "0");
                    mUseBluetoothScanner = (useBluetoothScanner == "1");
                }

                return (bool)mUseBluetoothScanner;
            }
            // Cache first, then store, matching IsStagingRegistration.
            set
            {
                mUseBluetoothScanner = value;
                AppSettings.AddOrUpdateValue(KEY_USE_BLUETOOTH_SCANNER, (value) ? "1" : "0");
            }
        }

        /// <summary>
        /// Get or set 
        /// </summary>
        public string UserName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(mUserName))
                {
                    mUserName = AppSettings.GetValueOrDefault(KEY_USER_NAME, DefaultValueString);
                }

                return mUserName;
            }
            set
            {
                AppSettings.AddOrUpdateValue(KEY_USER_NAME, value);
                mUserName = value;
            }
        }

        /// <summary>
        /// Clear the setup data
        /// </summary>
        public virtual void HardReset()
        {
            // SoftReset runs first, so the token, session app version and log level are reset too.
            // The assignments that follow write defaults through the setters rather than removing
            // keys, so the entries stay in the store holding empty or default values.
            // ApplicationUniqueIdentifier, BarcodeScannerType, CustomerSearchType, DeviceNickname,
            // DevicePhoneNumber, MaskedRegistrationCode and UseBluetoothScanner are left as they
            // are.
            SoftReset();
            AuthenticationEndpoint = DefaultValueString;
            Initials = DefaultValueString;
            IsStagingRegistration = false;
            // Stored as MinValue. The cache holds it unconverted until the next load applies
            // ToLocalTime.
            LastLoginDateTime = DateTime.MinValue;
            MobileEndpoint = DefaultValueString;
            OrganizationRegistrationCode = DefaultValueString;
            RegisteredOrganizationName = DefaultValueString;
            // Writing Unknown is what makes IsRegistered() return false after a hard reset,
            // along with the empty endpoints and organization values.
            TimsMobileServiceVersion = TimsMobileServiceVersion.Unknown;
            UserName = DefaultValueString;
        }

        /// <summary>
        /// Checks if the device is registered
        /// </summary>
        /// <returns></returns>
        public bool IsRegistered()
        {
            // Compares each string by value with the empty default. A whitespace-only stored value
            // is not equal to it, so it passes the check. For example, MobileEndpoint " " with the
            // other three strings filled and a known version returns true.
            return OrganizationRegistrationCode != DefaultValueString &&
                   RegisteredOrganizationName != DefaultValueString &&
                   MobileEndpoint != DefaultValueString &&
                   AuthenticationEndpoint != DefaultValueString &&
                   TimsMobileServiceVersion != TimsMobileServiceVersion.Unknown;
        }

        /// <summary>
        /// Clear the session data
        /// </summary>
        public virtual void SoftReset()
        {
            // The token setter's guard still writes here: with "abc" cached, "" differs, and with
            // a blank cache the write always happens.
            AuthorizationToken = DefaultValueString;
            CurrentSessionAppVersion = DefaultValueString;
            // A soft reset also puts logging back to Debug, because LogLevel has no cache and is
            // written straight to the store.
            LogLevel = DefaultValueLogLevel;
        }

        #endregion
    }
}
