/*
 * Runs one call against a versioned service. It takes a unified request, passes a version-specific
 * request to the supplied service delegate, and returns a unified result, with the generic
 * parameters naming each stage. Write-only Serialize flags sit alongside the read-only Request,
 * Response and MappedResponse strings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace IxreVio.MobileCore.Interfaces.MobileService
{
    public interface IBaseTimsMobileServiceAdapter
    {
        string MappedResponse { get; }

        string Request { get; }

        string Response { get; }

        bool SerializeMappedResponse { set; }

        bool SerializeRequest { set; }

        bool SerializeResponse { set; }

        /// <summary>
        /// The delegate returns a list of version responses, and the caller gets back a list of
        /// unified responses.
        /// </summary>
        Task<List<TUnifiedResponse>> PerformListRequest<TUnifiedRequest, TVersionRequest, TVersionResponse, TUnifiedResponse>(
            TUnifiedRequest request,
            Func<TVersionRequest, Task<List<TVersionResponse>>> serviceMethod);

        /// <summary>
        /// The only overload given an explicit mapping function. It turns a whole list of version
        /// responses into one unified object.
        /// </summary>
        Task<TUnifiedResponse> PerformListToObjectRequest<TUnifiedRequest, TVersionRequest, TVersionResponse, TUnifiedResponse>(
            TUnifiedRequest request,
            Func<TVersionRequest, Task<List<TVersionResponse>>> serviceMethod,
            Func<List<TVersionResponse>, TUnifiedResponse> versionToUnifiedMappingFunction); 

        Task<TUnifiedResponse> PerformRequest<TUnifiedRequest, TVersionRequest, TVersionResponse, TUnifiedResponse>(
            TUnifiedRequest request,
            Func<TVersionRequest, Task<TVersionResponse>> serviceMethod);

        /// <summary>
        /// For service calls that return nothing. The awaited Task carries no result.
        /// </summary>
        Task PerformRequest<TUnifiedRequest, TVersionRequest>(
            TUnifiedRequest request,
            Func<TVersionRequest, Task> serviceMethod);

        /// <summary>
        /// Takes no request, so only the response side is converted.
        /// </summary>
        Task<TUnifiedResponse> PerformRequest<TVersionResponse, TUnifiedResponse>(
            Func<Task<TVersionResponse>> serviceMethod);
    }
}
