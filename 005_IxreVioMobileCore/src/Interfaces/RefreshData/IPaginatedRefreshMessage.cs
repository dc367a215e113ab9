/*
 * A refresh message carrying success and authorization flags, text, a paged response, and both
 * local and remote pagination info.
 */
using IxreVio.MobileCore.Models.RefreshData;

namespace IxreVio.MobileCore.Interfaces.RefreshData
{
    /// <summary>
    /// The first type parameter names the implementing message itself, which lets
    /// LocalPaginatedRefreshInfo refer back to the concrete type.
    /// </summary>
    public interface IPaginatedRefreshMessage<TRefreshMessage, TRefreshMessageValue> where TRefreshMessage : class
        where TRefreshMessageValue : class
    {
        bool IsAuthorizationFailure { get; set; }

        bool IsSuccess { get; set; }

        LocalPaginatedRefreshInfo<TRefreshMessage, TRefreshMessageValue> LocalPaginatedRefreshInfo { get; set; }

        string Message { get; set; }

        IPaginatedResponse<TRefreshMessageValue> PaginatedResponse { get; set; }

        TimsPaginatedRefreshInfo TimsPaginatedRefreshInfo { get; set; }

        string UniqueLocalPaginationInfoId { get; set; }
    }
}
