/*
 * Runs service calls through a common pipeline: a cross-version request is converted to the
 * version-specific type with a dynamic cast, the service delegate is invoked, and JSON copies of
 * the request, raw response and converted response are kept in instance fields behind read-only
 * properties. When JSON logging is configured in StaticConfigurationCore and a uri is given,
 * request and response JSON are also handed to its save callbacks, linked by generated ids. The
 * overloads without a uri pass an empty string, which keeps the copies but skips forwarding. Each
 * call overwrites the fields, so the properties show the most recent call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using IxreVio.MobileCore.Interfaces.MobileService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Sqlite;
using Newtonsoft.Json;

namespace IxreVio.MobileCore.MobileService
{
	public abstract class BaseTimsMobileServiceAdapter : IBaseTimsMobileServiceAdapter
    {
        #region Properties and Fields 

        public string MappedResponse
        {
            get { return mMappedResponse; }
        }

        public string Request
        {
            get { return mRequest; }
        }

        public string Response
        {
            get { return mResponse; }
        }

        public bool SerializeMappedResponse { get; set; }

        public bool SerializeRequest { get; set; }

        public bool SerializeResponse { get; set; }

        /// <summary>
        /// These hold the JSON of the last call, or an empty string when serialization was off; a
        /// field that the current overload does not write keeps its earlier value.
        /// </summary>
        private string mMappedResponse;
        private string mRequest;
        private string mResponse;

        #endregion

        #region Public Methods

        public async Task<List<TUnifiedResponse>> PerformListRequest<TUnifiedRequest, TVersionRequest, TVersionResponse, TUnifiedResponse>(TUnifiedRequest request, Func<TVersionRequest, Task<List<TVersionResponse>>> serviceMethod)
        {
            return await PerformListRequest<TUnifiedRequest, TVersionRequest, TVersionResponse, TUnifiedResponse>(request,serviceMethod, string.Empty).ConfigureAwait(false);
        }

        public async Task<List<TUnifiedResponse>> PerformListRequest<TUnifiedRequest, TUnifiedResponse>(
            TUnifiedRequest request, Func<TUnifiedRequest, Task<List<TUnifiedResponse>>> serviceMethod, string uri)
        {
            // The delegate is invoked before the request is serialized, so the call is already
            // under way while the JSON is built and logged.
            var servicePromise = serviceMethod(request);

            _SerializeRequest(request, uri);

            var response = await servicePromise.ConfigureAwait(false);

            // List responses are written here directly rather than through _SerializeResponse, so
            // they are kept only when SerializeResponse is set and are never forwarded to the
            // logging callbacks.
            mResponse = SerializeResponse ? JsonConvert.SerializeObject(response) : string.Empty;

            return response;
        }

        public async Task<List<TUnifiedResponse>> PerformListRequest<TUnifiedRequest, TVersionRequest, TVersionResponse, TUnifiedResponse>(TUnifiedRequest request, Func<TVersionRequest, Task<List<TVersionResponse>>> serviceMethod, string uri)
        {
            // The dynamic cast picks a conversion at run time, such as a user-defined conversion
            // operator on either type or a reference conversion; if none fits, it throws a
            // RuntimeBinderException before the service is called.
            TVersionRequest versionRequest = (TVersionRequest)(dynamic)request;

            var servicePromise = serviceMethod(versionRequest);

            _SerializeRequest(versionRequest, uri);

            var versionResponse = await servicePromise.ConfigureAwait(false);

            mResponse = SerializeResponse ? JsonConvert.SerializeObject(versionResponse) : string.Empty;

            // Each element is converted on its own with the same dynamic cast, so the element
            // types need a conversion, not the list types.
            var unifiedResponse = versionResponse.Select(response => (TUnifiedResponse)(dynamic)response).ToList();

            mMappedResponse = SerializeMappedResponse ? JsonConvert.SerializeObject(unifiedResponse) : string.Empty;

            return unifiedResponse;
        }

        public async Task<TUnifiedResponse> PerformListToObjectRequest<TUnifiedRequest, TVersionRequest, TVersionResponse, TUnifiedResponse>(TUnifiedRequest request, Func<TVersionRequest, Task<List<TVersionResponse>>> serviceMethod, Func<List<TVersionResponse>, TUnifiedResponse> versionToUnifiedMappingFunction)
        {
            return await PerformListToObjectRequest(request, serviceMethod, versionToUnifiedMappingFunction, string.Empty).ConfigureAwait(false);
        }

        public async Task<TUnifiedResponse> PerformListToObjectRequest<TUnifiedRequest, TVersionRequest, TVersionResponse, TUnifiedResponse>(TUnifiedRequest request, Func<TVersionRequest, Task<List<TVersionResponse>>> serviceMethod, Func<List<TVersionResponse>, TUnifiedResponse> versionToUnifiedMappingFunction, string uri)
        {
            TVersionRequest versionRequest = (TVersionRequest)(dynamic)request;

            var servicePromise = serviceMethod(versionRequest);

            _SerializeRequest(versionRequest, uri);

            var versionResponse = await servicePromise.ConfigureAwait(false);

            mResponse = SerializeResponse ? JsonConvert.SerializeObject(versionResponse) : string.Empty;

            // Unlike the list overloads, this passes the whole version list to the caller's
            // mapping function, which may reduce it to one object.
            var unifiedResponse = versionToUnifiedMappingFunction(versionResponse);

            mMappedResponse = SerializeMappedResponse ? JsonConvert.SerializeObject(unifiedResponse) : string.Empty;

            return unifiedResponse;
        }
        /// <summary>
        /// Performs a request and maps the response from a version specific object to a UnifiedResponse
        /// </summary>
        /// <typeparam name="TUnifiedResponse">What we want to get at the end of the request</typeparam>
        /// <typeparam name="TVersionResponse">The response from the Tims service that is specific to a certain version</typeparam>
        public async Task<TUnifiedResponse> PerformRequest<TUnifiedRequest, TVersionRequest, TVersionResponse, TUnifiedResponse>(TUnifiedRequest request, Func<TVersionRequest, Task<TVersionResponse>> serviceMethod)
        {
            return await PerformRequest<TUnifiedRequest, TVersionRequest, TVersionResponse, TUnifiedResponse>(request, serviceMethod, string.Empty).ConfigureAwait(false);
        }

        /// <summary>
        /// Performs a request and maps the response from a version specific object to a UnifiedResponse
        /// </summary>
        /// <typeparam name="TUnifiedRequest">The unified request we have that is cross version</typeparam>
        /// <typeparam name="TUnifiedResponse">What we want to get at the end of the request</typeparam>
        /// <typeparam name="TVersionResponse">The response from the Tims service that is specific to a certain version</typeparam>
        public async Task<TUnifiedResponse> PerformRequest<TUnifiedRequest, TVersionRequest, TVersionResponse, TUnifiedResponse>(TUnifiedRequest request, Func<TVersionRequest, Task<TVersionResponse>> serviceMethod, string uri)
        {
            TVersionRequest versionRequest = (TVersionRequest)(dynamic)request;
            var servicePromise = serviceMethod(versionRequest);

            // The id returned here is passed on, so the response log records it as
            // AssociatedRequestId.
            Guid requestId = _SerializeRequest(versionRequest, uri);

            var versionResponse = await servicePromise.ConfigureAwait(false);

            _SerializeResponse(versionResponse, uri, requestId);

            var unifiedResponse = (TUnifiedResponse)(dynamic)versionResponse;

			_SerializeMappedResponse(unifiedResponse);

            return unifiedResponse;
        }

        /// <summary>
        /// There is no request here, so only the response is recorded, and without a request id its
        /// log entry has no associated request.
        /// </summary>
        public async Task<TUnifiedResponse> PerformRequest<TUnifiedResponse>(Func<Task<TUnifiedResponse>> serviceMethod, string uri)
        {
            var response = await serviceMethod().ConfigureAwait(false);

            _SerializeResponse(response, uri);

            return response;
        }


        public async Task PerformRequest<TUnifiedRequest, TVersionRequest>(TUnifiedRequest request, Func<TVersionRequest, Task> serviceMethod)
        {
            await PerformRequest<TUnifiedRequest, TVersionRequest>(request, serviceMethod, string.Empty).ConfigureAwait(false);
        }

        public async Task PerformRequest<TUnifiedRequest, TVersionRequest>(TUnifiedRequest request, Func<TVersionRequest, Task> serviceMethod, string uri)
        {
            TVersionRequest versionRequest = (TVersionRequest)(dynamic)request;
            var servicePromise = serviceMethod(versionRequest);

            _SerializeRequest(versionRequest, uri);

            // Only the request is recorded; the task has no result, so mResponse and
            // mMappedResponse keep values from earlier calls.
            await servicePromise.ConfigureAwait(false);
        }

        public async Task<TUnifiedResponse> PerformRequest<TVersionResponse, TUnifiedResponse>(Func<Task<TVersionResponse>> serviceMethod)
        {
			var versionResponse = await serviceMethod().ConfigureAwait(false);

            // An empty uri means the response JSON is kept for the Response property but never
            // forwarded to the logging callbacks.
            _SerializeResponse(versionResponse, string.Empty);

            var unifiedResponse = (TUnifiedResponse)(dynamic)versionResponse;

			_SerializeMappedResponse(unifiedResponse);

            return unifiedResponse;
        }

        public async Task<TUnifiedResponse> PerformRequest<TUnifiedRequest, TUnifiedResponse>(TUnifiedRequest request, Func<TUnifiedRequest, Task<TUnifiedResponse>> serviceMethod, string uri)
        {
            var servicePromise = serviceMethod(request);

            Guid requestId = _SerializeRequest(request, uri);

            TUnifiedResponse unifiedResponse = await servicePromise.ConfigureAwait(false);

            _SerializeResponse(unifiedResponse, uri, requestId);

            return unifiedResponse;
        }

        #endregion

        #region Private Methods

        private void _SerializeMappedResponse<TUnifiedResponse>(TUnifiedResponse mappedResponse)
        {
            mMappedResponse = SerializeMappedResponse ? JsonConvert.SerializeObject(mappedResponse) : string.Empty;
        }
        private Guid _SerializeRequest<TVersionRequest>(
            TVersionRequest request, string uri)
        {
            // A new id is made on every call, even when nothing is logged, so callers always get a
            // value to pass to _SerializeResponse.
            var requestId = Guid.NewGuid();
            // Forwarding needs logging enabled and at least one save callback set; the request is
            // then serialized even if SerializeRequest is false.
            var shouldSerialize = StaticConfigurationCore.IsJsonLoggingEnabled && (StaticConfigurationCore.SaveJsonAction != null || StaticConfigurationCore.SaveJsonActionSecondaryKey != null);
            mRequest = SerializeRequest || shouldSerialize? JsonConvert.SerializeObject(request) : string.Empty;

            // A null or empty uri stops forwarding but leaves mRequest filled.
            if (shouldSerialize && !string.IsNullOrEmpty(uri))
            {
                // With LogRequestAndResponse set, the JSON is wrapped in a JsonLog keyed by the id
                // and stored through the secondary-key callback; otherwise the raw JSON is saved
                // under the uri. Only the chosen callback is tried, so if it is null nothing is
                // saved, even when the other callback is set.
                if (StaticConfigurationCore.LogRequestAndResponse)
                {
                    var jsonLog = new JsonLog
                    {
                        Data = mRequest,
                        DateTimeLogged = DateTime.Now,
                        Uri = uri,
                        Id = requestId,
                        IsRequest = true
                    };

                    StaticConfigurationCore.SaveJsonActionSecondaryKey?.Invoke(requestId.ToString(),
                        ApplicationDataAccessKeyType.JsonLog, JsonConvert.SerializeObject(jsonLog));
                }
                else
                {
                    StaticConfigurationCore.SaveJsonAction?.Invoke(uri, mRequest);
                }
            }

            return requestId;
        }

        private void _SerializeResponse<TVersionResponse>(TVersionResponse response, string uri, Guid? requestId = null)
        {
            var responseId = Guid.NewGuid();
            // Unlike the request side, response forwarding also needs LogRequestAndResponse, so
            // with it off a response is serialized only when SerializeResponse is set.
            bool shouldSerialize = StaticConfigurationCore.IsJsonLoggingEnabled && (StaticConfigurationCore.SaveJsonAction != null || StaticConfigurationCore.SaveJsonActionSecondaryKey != null) && StaticConfigurationCore.LogRequestAndResponse;
            mResponse = SerializeResponse || shouldSerialize ? JsonConvert.SerializeObject(response) : string.Empty;

            if (shouldSerialize && !string.IsNullOrEmpty(uri))
            {
                if (StaticConfigurationCore.LogRequestAndResponse)
                {
                    // DateTimeLogged uses local time; AssociatedRequestId is null when the caller
                    // passed no request id, as the overloads that take no request do.
                    var jsonLog = new JsonLog
                    {
                        Data = mResponse,
                        DateTimeLogged = DateTime.Now,
                        Uri = uri,
                        AssociatedRequestId = requestId,
                        Id = responseId
                    };

                    StaticConfigurationCore.SaveJsonActionSecondaryKey?.Invoke(responseId.ToString(),
                        ApplicationDataAccessKeyType.JsonLog,JsonConvert.SerializeObject(jsonLog));
                }
                else
                {
                    StaticConfigurationCore.SaveJsonAction?.Invoke(uri, mResponse);
                }
            }
        }

        #endregion
    }
}
