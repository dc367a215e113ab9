/*
 * Registers this device with the server and saves what comes back in local settings.
 * RegisterDevice builds the request from device details and stored user details. It runs
 * ExecuteRegistrationCheck through the API invoker, with HandleApiException as the handler that
 * turns a failed call into a message. When that handler sees Wipe, a second invoker call confirms
 * the wipe and sends ResetAppMessage. Both calls pass the same static AsyncLock.
 * ValidateDeviceRegistration repeats registration with the stored values and decides whether the
 * app stays usable and whether to force a controlled state.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Nito.AsyncEx;
using IxreVio.MobileCore.ApiInvoker.Contracts;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Interfaces.DeviceInformation;
using IxreVio.MobileCore.Interfaces.Permission;
using IxreVio.MobileCore.Interfaces.Settings;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Messages;
using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.MobileCore.Registration.Contracts;
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Registration
{
    public class DeviceRegistrar : IDeviceRegistrar
    {
        /// <summary>
        /// The same text is passed as the web-exception message to both ExecuteApiAction calls, for
        /// registration and for wipe confirmation.
        /// </summary>
        public string WebExceptionErrorMessage { get { return "Failed to register this device."; } }

        public virtual async Task<Result> ExecuteRegistrationCheck(RegistrationRequest request)
        {
            // Every settings write below comes after this await, so an exception from the server
            // call leaves all stored values as they were.
            var registration = await DeviceRegistrationService.RegisterDevice(request)
                                                              .ConfigureAwait(false);

            // This must run before the endpoint and version fields are overwritten below, because
            // it compares the old stored values with the response. A device that was not
            // registered beforehand never gets the change notification.
            var haveChanges = LocalSettings.IsRegistered() && _HaveEndpointsChanged(registration);

            //assign the registration code now that it is valid
            LocalSettings.OrganizationRegistrationCode = request.OrganizationRegistrationCode;
            // The lowercased code is searched for either substring anywhere. For example,
            // "PlayGround7" becomes "playground7", which contains "play", so the masked value is
            // "Test", while "ACME42" gives "Live".
            LocalSettings.MaskedRegistrationCode = request.OrganizationRegistrationCode.ToLower()
                                                                                        .Contains("test") || request.OrganizationRegistrationCode.ToLower().Contains("play") ? "Test" : "Live";
            LocalSettings.DeviceNickname = request.DeviceName;
            // A null phone number is stored as 0.
            LocalSettings.DevicePhoneNumber = request.PhoneNumber.GetValueOrDefault();

            //save endpoints and organization name
            var registrationResult = registration.value;
            LocalSettings.RegisteredOrganizationName = registrationResult.organizationName;
            LocalSettings.AuthenticationEndpoint = registrationResult.authenticationEndpoint;
            LocalSettings.MobileEndpoint = registrationResult.mobileEndpoint;
            // An apiVersion that matches no known description is stored as Version1_0_0_0.
            LocalSettings.TimsMobileServiceVersion = _ParseMobileServiceVersion(registrationResult.apiVersion);

            //notify if endpoints have changed
            if (haveChanges)
            {
                // The message is sent only after all new endpoints and the version have been
                // saved, so receivers read the updated values.
                MessengerService.Send(new EndpointsChangedMessage());
            }

            // Success carries no value; the caller sees only that the stored settings were
            // refreshed.
            return Result.Succeed();
        }

        /// <summary>
        /// Turns a failed registration call into a failed Result with a readable message.
        /// shouldWipe is set only when the server reports the device as Wipe.
        /// </summary>
        public virtual Result HandleApiException(
            ApiInvokerException apiException,
            out bool shouldWipe)
        {
            const string FAIL_REASON_GENERAL = "Unable to register. Please try again.";
            // The general text is kept as the base. It is fully replaced only when a known error
            // code arrives, and detail is appended to it in every other case.
            var failReasonTotal = FAIL_REASON_GENERAL;
            shouldWipe = false;
            // Every failure is reported as RegistrationFailure except Wipe, which becomes
            // RegistrationFailureCausingWipe.
            var errorCode = ErrorCode.RegistrationFailure;

            try
            {
                // The error body is read as the same envelope a successful registration returns,
                // so that its errorCode field can be inspected.
                var registrationResult = JsonConvert.DeserializeObject<RegistrationResult<RegistrationResponse>>(apiException.Content);
                if (registrationResult != null && registrationResult.errorCode.HasValue)
                {
                    // Each known code replaces the whole message with that enum member's
                    // description. Only Wipe also sets shouldWipe and switches the error code.
                    switch (registrationResult.errorCode.Value)
                    {
                        case RegistrationErrorCode.ErrorCodeNotSet:
                            failReasonTotal = RegistrationErrorCode.ErrorCodeNotSet.ToDescription();
                            break;

                        case RegistrationErrorCode.DeviceUniqueIdNotSet:
                            failReasonTotal = RegistrationErrorCode.DeviceUniqueIdNotSet.ToDescription();
                            break;

                        case RegistrationErrorCode.InvalidOrganizationRegistrationCode:
                            failReasonTotal = RegistrationErrorCode.InvalidOrganizationRegistrationCode.ToDescription();
                            break;

                        case RegistrationErrorCode.InvalidProduct:
                            failReasonTotal = RegistrationErrorCode.InvalidProduct.ToDescription();
                            break;

                        case RegistrationErrorCode.InvalidOrganization:
                            failReasonTotal = RegistrationErrorCode.InvalidOrganization.ToDescription();
                            break;

                        case RegistrationErrorCode.NoAvailableRegistrationSlotsForOrganization:
                            failReasonTotal = RegistrationErrorCode.NoAvailableRegistrationSlotsForOrganization.ToDescription();
                            break;

                        case RegistrationErrorCode.ProductNotSet:
                            failReasonTotal = RegistrationErrorCode.ProductNotSet.ToDescription();
                            break;

                        case RegistrationErrorCode.DeviceRegistrationInactive:
                            failReasonTotal = RegistrationErrorCode.DeviceRegistrationInactive.ToDescription();
                            break;

                        case RegistrationErrorCode.Wipe:
                            failReasonTotal = RegistrationErrorCode.Wipe.ToDescription();
                            shouldWipe = true;
                            errorCode = ErrorCode.RegistrationFailureCausingWipe;
                            break;

                        case RegistrationErrorCode.OrganziationNotLicensed:
                            failReasonTotal = RegistrationErrorCode.OrganziationNotLicensed.ToDescription();
                            break;

                        case RegistrationErrorCode.UnsupportedVersion:
                            failReasonTotal = RegistrationErrorCode.UnsupportedVersion.ToDescription();
                            break;

                        case RegistrationErrorCode.Unauthorized:
                            failReasonTotal = RegistrationErrorCode.Unauthorized.ToDescription();
                            break;

                        case RegistrationErrorCode.OrganizationRegistrationCodeNotSet:
                            failReasonTotal = RegistrationErrorCode.OrganizationRegistrationCodeNotSet.ToDescription();
                            break;

                        case RegistrationErrorCode.NotFound:
                            failReasonTotal = RegistrationErrorCode.NotFound.ToDescription();
                            break;

                        default:
                            // The value is cast to int so the raw number appears. For example, an
                            // unmapped value 42 yields "Unable to register. Please try again.",
                            // two newlines, then "Unknown response error code value of: 42".
                            failReasonTotal += "\n\nUnknown response error code value of: " + (int)registrationResult.errorCode.Value;
                            break;
                    }
                }
                else
                {
                    // This branch covers a body that deserializes to null or carries no errorCode.
                    // The base message is then kept and the status code is added.
                    failReasonTotal += "\n\nRegistration response with HttpStatusCode of: " + apiException.StatusCode;
                }
            }
            catch (JsonReaderException)
            {
                // Only JsonReaderException is caught here; any other exception thrown while
                // deserializing leaves this method.
                failReasonTotal += "\n\nRegistration response deserialization exception with HttpStatusCode of: " + apiException.StatusCode;
            }

            // errorCode is RegistrationFailureCausingWipe only when Wipe was seen; otherwise it is
            // RegistrationFailure.
            return Result.Fail(errorCode, failReasonTotal);
        }

        /// <summary>
        /// Builds the request from device information and the stored user details, then runs it
        /// through the API invoker under the registration lock. A Wipe reply starts a wipe
        /// confirmation before the result is returned.
        /// </summary>
        public virtual async Task<Result> RegisterDevice(string organizationRegistrationCode, string deviceNickname, long? devicePhoneNumber)
        {
            // It starts false so that it stays false when the exception handler never runs, as on
            // a successful registration.
            var shouldWipe = false;

            // The organization code, nickname and phone number come from the caller. Username and
            // Initials always come from local settings, and the rest comes from device and global
            // settings.
            var request = new RegistrationRequest
                          {
                              BuildVersion = DeviceInfo.BuildVersion,
                              DeviceModel = DeviceInfo.Model,
                              DeviceName = deviceNickname,
                              DevicePlatform = DeviceInfo.Platform,
                              DeviceUniqueIdentifier = DeviceInfo.UniqueIdentifier,
                              DeviceVersion = DeviceInfo.OperatingSystemVersion,
                              MajorVersion = DeviceInfo.MajorVersion,
                              MinorVersion = DeviceInfo.MinorVersion,
                              OrganizationRegistrationCode = organizationRegistrationCode,
                              PatchVersion = DeviceInfo.PatchVersion,
                              PhoneNumber = devicePhoneNumber,
                              ProductName = GlobalSettings.RegistrationProductName,
                              IsEmulator = DeviceInfo.IsEmulator,
                              Username = LocalSettings.UserName,
                              UserInitials = LocalSettings.Initials
                          };

            // shouldWipe is captured by the exception handler lambda. It is true after this await
            // only if that handler ran and saw Wipe.
            var finalResult = await ApiInvoker.ExecuteApiAction(() => ExecuteRegistrationCheck(request),
                                                                             mRegistrationApiLock,
                                                                             exception => HandleApiException(exception, out
                                                                                 shouldWipe),
                                                                             WebExceptionErrorMessage).ConfigureAwait(false);

            // The wipe confirmation runs only after the registration call has returned, as a
            // separate invoker call. finalResult.Message is passed on as the text for the reset
            // message.
            if (shouldWipe)
            {
                // _ConfirmAndWipeDevice swallows its own exceptions, so finalResult is still
                // returned even if confirming the wipe fails.
                await _ConfirmAndWipeDevice(request.OrganizationRegistrationCode,
                                           request.DeviceUniqueIdentifier,
                                           finalResult.Message).ConfigureAwait(false);
            }

            return finalResult;
        }

        public async Task<Result> RegisterDeviceUser()
        {
            // Re-registers with the values saved by the last successful ExecuteRegistrationCheck.
            return await RegisterDevice(LocalSettings.OrganizationRegistrationCode, LocalSettings.DeviceNickname, LocalSettings.DevicePhoneNumber)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Success tells whether the device may keep running, Value tells whether to force a
        /// controlled state, and Message holds the registration message, which is empty when no
        /// server call was made.
        /// </summary>
        public async Task<Result<bool>> ValidateDeviceRegistration()
        {
            bool result;
            var forceControlledState = false;
            var failReason = string.Empty;

            // A device that is not registered skips the server call and reports success, with no
            // forced state and an empty message.
            if (LocalSettings.IsRegistered())
            {
                var registerResult = await RegisterDevice(LocalSettings.OrganizationRegistrationCode, LocalSettings.DeviceNickname, LocalSettings.DevicePhoneNumber)
                    .ConfigureAwait(false);

                // The message is copied even on success, so it may hold text from the registration
                // result.
                failReason = registerResult.Message;

                if (registerResult.Success)
                {
                    result = true;
                    forceControlledState = false;
                }
                else if (registerResult.ErrorCode == ErrorCode.OtherConnectivityIssue || registerResult.ErrorCode == ErrorCode.NoConnectivity)
                {
                    result = true;
                    forceControlledState = true;
                }
                else
                {
                    // Any other failure, including RegistrationFailureCausingWipe, marks the
                    // registration invalid.
                    result = false;
                    forceControlledState = false;
                }
            }
            else
            {
                result = true;
                forceControlledState = false;
            }

            return new Result<bool> { Success = result, Message = failReason, Value = forceControlledState };
        }

        #region Private Methods

        /// <summary>
        /// Any exception from the confirmation is swallowed. ResetAppMessage is sent only when the
        /// server confirms the wipe, and it carries the registration failure message.
        /// </summary>
        private async Task _ConfirmAndWipeDevice(string organizationRegistrationCode, string deviceUniqueIdentifier, string message)
        {
            try
            {
                var result = await ApiInvoker.ExecuteApiAction(
                    () => _ConfirmWipe(organizationRegistrationCode, deviceUniqueIdentifier),
                    mRegistrationApiLock,
                    exception => new Result<RegistrationResult>
                                  {
                                      Success = false,
                                      Message = exception.WebExceptionMessage
                                  },
                    WebExceptionErrorMessage).ConfigureAwait(false);
                if (result.Success)
                {
                    MessengerService.Send(new ResetAppMessage(message, false));
                }
            }
            catch (Exception)
            {
            }
        }

        private async Task<Result<RegistrationResult>> _ConfirmWipe(string organizationRegistrationCode, string deviceUniqueIdentifier)
        {
            var result = await DeviceRegistrationService.ConfirmWipe(new ConfirmWipeRequest
                                                                     {
                                                                         organizationRegistrationCode = organizationRegistrationCode,
                                                                         deviceUniqueIdentifier = deviceUniqueIdentifier,
                                                                         productName = GlobalSettings.RegistrationProductName,
                                                                         DevicePlatform = DeviceInfo.Platform
                                                                     })
                                                   .ConfigureAwait(false);
            // A null response, or one with success false, makes the result fail.
            return new Result<RegistrationResult> { Success = result != null && result.success, Value = result };
        }

        private bool _HaveEndpointsChanged(RegistrationResult<RegistrationResponse> registrationResponse)
        {
            // The endpoints are compared ignoring case, so values that differ only in letter case
            // count as unchanged. The version is compared after parsing, so two different
            // unrecognised strings both become Version1_0_0_0 and count as equal.
            return !string.Equals(LocalSettings.AuthenticationEndpoint, registrationResponse.value.authenticationEndpoint, StringComparison.InvariantCultureIgnoreCase)
                   || !string.Equals(LocalSettings.MobileEndpoint, registrationResponse.value.mobileEndpoint, StringComparison.InvariantCultureIgnoreCase)
                   || LocalSettings.TimsMobileServiceVersion != _ParseMobileServiceVersion(registrationResponse.value.apiVersion);
        }

        /// <summary>
        /// Matches apiVersion against each enum member's description, ignoring case under the
        /// current culture. The first match wins and Version1_0_0_0 is the fallback, so a null or unknown
        /// version becomes Version1_0_0_0.
        /// </summary>
        private TimsMobileServiceVersion _ParseMobileServiceVersion(string apiVersion)
        {
            var version = TimsMobileServiceVersion.Version1_0_0_0;
            foreach (TimsMobileServiceVersion v in Enum.GetValues(typeof(TimsMobileServiceVersion)))
            {
                // ToDescription on each member is compared with apiVersion. For example, if
                // apiVersion equals one member's description apart from case, that member is
                // returned.
                if (string.Equals(v.ToDescription(), apiVersion, StringComparison.CurrentCultureIgnoreCase))
                {
                    version = v;
                    break;
                }
            }

            return version;
        }

        #endregion

        #region Dependencies

        protected IApiInvoker ApiInvoker => mApiInvoker.Value;

        protected IDeviceInfo DeviceInfo => mDeviceInfo.Value;

        protected IDeviceRegistrationService DeviceRegistrationService => mDeviceRegistrationService.Value;

        protected IGlobalSettings GlobalSettings => mGlobalSettings.Value;

        protected ILocalSettings LocalSettings => mLocalSettings.Value;

        protected IMessengerService MessengerService => mMessengerService.Value;

        protected IPermissionCoordinator PermissionCoordinator => mPermissionCoordinator.Value;

        #endregion

        private readonly LazyDependency<IApiInvoker> mApiInvoker = new LazyDependency<IApiInvoker>();
        private readonly LazyDependency<IDeviceInfo> mDeviceInfo = new LazyDependency<IDeviceInfo>();
        private readonly LazyDependency<IDeviceRegistrationService> mDeviceRegistrationService = new LazyDependency<IDeviceRegistrationService>();
        private readonly LazyDependency<IGlobalSettings> mGlobalSettings = new LazyDependency<IGlobalSettings>();
        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
        private readonly LazyDependency<IMessengerService> mMessengerService = new LazyDependency<IMessengerService>();
        private readonly LazyDependency<IPermissionCoordinator> mPermissionCoordinator = new LazyDependency<IPermissionCoordinator>();
        /// <summary>
        /// Because the lock is static, every DeviceRegistrar instance shares it, and both the
        /// registration call and the wipe confirmation pass it to the invoker.
        /// </summary>
        private static readonly AsyncLock mRegistrationApiLock = new AsyncLock();
    }
}
