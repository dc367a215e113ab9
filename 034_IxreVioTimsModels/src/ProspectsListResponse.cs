/*
 * Returns one page of Prospect records with the shared pagination response fields.
 */
using IxreVio.MobileCore.Models.Pagination;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Models
{
    public class ProspectsListResponse : BasePaginatedServiceResponse
    {
        public Prospect[] Prospects { get; set; }
    }
}
