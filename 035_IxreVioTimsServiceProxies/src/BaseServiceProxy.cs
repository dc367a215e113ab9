/*
 * Gives service proxies a shared base that looks up local settings and the mobile service adapter,
 * turns awaited service calls into Result objects, and turns API exceptions into failed or
 * special-cased results. HandleApiException sorts bad-request responses by their body text and
 * passes other statuses to the base class. It then always sets a new default value and, except in
 * the order-lock case, appends the message read from the JSON error body through
 * _GetErrorResponseMessage.
 */
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Models;
using IxreVio.Tims.MobileService.Contracts;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.MobileCore.Models.Enums;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using ApiInvoker = IxreVio.MobileCore.ApiInvoker.Contracts;

namespace IxreVio.Tims.ServiceProxies
{
    public abstract class BaseServiceProxy : MobileCore.ServiceProxies.BaseServiceProxy
    {
        #region Protected Class Constants

        /// <summary>
        /// This is the whole result message when the exception body reports an order-locking error,
        /// because the body text is not appended in that case.
        /// </summary>
        protected const string ORDER_LOCKED_MESSAGE = "Order is currently locked";

        #endregion Protected Class Constants

        #region Protected Class Properties

        private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
        protected ILocalSettings LocalSettings { get { return mLocalSettings.Value; } }

        private readonly LazyDependency<IMobileServiceFactory> mTimsMobileServiceFactory = new LazyDependency<IMobileServiceFactory>();
        protected IMobileServiceFactory TimsMobileServiceFactory { get { return mTimsMobileServiceFactory.Value; } }

        /// <summary>
        /// The adapter is requested from the factory on every read, using the version currently
        /// held in local settings; the as-cast yields null if the factory returns some other type.
        /// </summary>
        public IMobileServiceAdapter TimsMobileService { get { return TimsMobileServiceFactory.GetAdapter(LocalSettings.TimsMobileServiceVersion) as IMobileServiceAdapter; } }

        #endregion Protected Class Properties

        #region Private Class Methods

        private string _GetErrorResponseMessage(string apiExceptionContent)
        {
            if (string.IsNullOrEmpty(apiExceptionContent))
            {
                return string.Empty;
            }
            ErrorResponse errorResponse;
            try
            {
                // Content that is not valid JSON for ErrorResponse yields an empty string instead
                // of an exception.
                errorResponse = JsonConvert.DeserializeObject<ErrorResponse>(apiExceptionContent);
            }
            catch (JsonException)
            {
                return string.Empty;
            }
            // The verbatim pattern matches the four literal characters backslash-r-backslash-n and
            // turns them into real line breaks; a null object or message gives an empty string.
            return errorResponse?.Message?.Replace(@"\r\n", "\r\n") ?? string.Empty;
        }

        #endregion Private Class Methods

        #region Protected Class Methods

        /// <summary>
        /// Awaits a service call and turns its answer into a Result the way ApiInvoker does for
        /// calls it runs directly: success only on AcknowledgeType.Success, otherwise the service's
        /// message with ApiValidationFailure or ApiFailure.
        /// </summary>
        protected async Task<Result<TResultType>> CreateResult<TResultType>(Task<ApiResult<TResultType>> serviceCall)
        {
            // Exceptions thrown by the awaited call are not caught here, so they reach the caller
            // instead of becoming a failed Result.
            var apiResult = await serviceCall.ConfigureAwait(false);
            return new Result<TResultType>
            {
                Success = apiResult.IsApiSuccess(),
                Message = apiResult.IsApiSuccess() ? null : apiResult.Message,
                ErrorCode = apiResult.IsApiSuccess() ? ErrorCode.Unknown
                    : apiResult.AcknowledgeType == MobileCore.Core.AcknowledgeType.ValidateionFailure ? ErrorCode.ApiValidationFailure : ErrorCode.ApiFailure,
                Value = apiResult.Value
            };
        }

        #endregion Protected Class Methods

        #region Protected Overrideable Class Methods

        protected override Result<TResultType> HandleApiException<TResultType>(ApiInvoker.ApiInvokerException apiException)
        {
            var showErrorResponseMessage = true;
            Result<TResultType> result;
            if (apiException.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                // This bad-request body is treated as success with no message.
                if (apiException.Content.Contains("Expression list contains no elements."))
                {
                    result = new Result<TResultType>() { Success = true };
                }
                else if (apiException.Content.Contains("error locking order", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Suppressing the body text keeps the message exactly equal to
                    // ORDER_LOCKED_MESSAGE.
                    showErrorResponseMessage = false;
                    result = new Result<TResultType>() { Message = ORDER_LOCKED_MESSAGE };
                }
                else
                {
                    result = new Result<TResultType>() { Message = GetDefaultApiExceptionMessage(apiException) };
                }
            }
            else
            {
                result = base.HandleApiException<TResultType>(apiException);
            }

            // The value is replaced in every branch, so even the success case above returns a
            // freshly constructed value.
            result.Value = new TResultType();
            if (showErrorResponseMessage)
            {
                // A null message concatenates as empty. If the message is "X" and the body cannot
                // be parsed, the result is "X" followed by a trailing line break.
                result.Message = result.Message + "\r\n" + _GetErrorResponseMessage(apiException.Content);
            }
            return result;
        }

        #endregion Protected Overrideable Class Methods
    }
}
