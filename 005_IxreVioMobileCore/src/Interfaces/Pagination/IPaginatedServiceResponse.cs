/*
 * Settable nullable page number and total count for paged replies.
 */
namespace IxreVio.MobileCore.Interfaces.Pagination
{
    public interface IPaginatedServiceResponse
    {
        int? PageNumber { get; set; }
        int? TotalCount { get; set; }
    }
}
