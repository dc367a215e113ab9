/*
 * Base for service responses that report the returned page number and the total item count. Both
 * are nullable, so a response without paging can leave them unset.
 */
using IxreVio.MobileCore.Interfaces.Pagination;

namespace IxreVio.MobileCore.Models.Pagination
{
    public abstract class BasePaginatedServiceResponse : IPaginatedServiceResponse
    {
        #region Protected Constructors

        protected BasePaginatedServiceResponse()
        {
            // default.
        }

        #endregion Protected Constructors

        #region Public Properties

        public int? PageNumber { get; set; }

        public int? TotalCount { get; set; }

        #endregion Public Properties
    }
}
