/*
 * Holds PaginationInfo entries keyed by string. It starts with an empty dictionary, so lookups and
 * adds work without a null check.
 */
using System.Collections.Generic;

namespace IxreVio.MobileCore.Models.Pagination
{
    public class LocalPaginationInfo
    {
        #region Public Constructors

        public LocalPaginationInfo()
        {
            PaginationInfos = new Dictionary<string, PaginationInfo>();
        }

        #endregion Public Constructors

        #region Public Properties

        public Dictionary<string, PaginationInfo> PaginationInfos { get; set; }

        #endregion Public Properties
    }
}
