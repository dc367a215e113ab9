/*
 * Read-only paging inputs: nullable page number and size, plus a local pagination id.
 */
namespace IxreVio.MobileCore.Interfaces.Pagination
{
    public interface IPaginatedServiceRequest
    {
        int? PageNumber { get; }
        int? PageSize { get; }
        string UniqueLocalPaginationInfoId { get; }
    }
}
