/*
 * Tracks the paging state of one data set: the pages already downloaded, the page and item counts,
 * and the last refresh time. DownloadedPages maps a page number to a string array, the same shape
 * as the page number and key array passed to GetLocalPageFunction.
 */
using System;
using System.Collections.Generic;

namespace IxreVio.MobileCore.Models.Pagination
{
    public class PaginationInfo
    {
        #region Public Constructors

        public PaginationInfo()
        {
            // Starts empty so the first downloaded page can be added without a null check.
            DownloadedPages = new Dictionary<int, string[]>();
        }

        #endregion Public Constructors

        #region Public Properties

        public Dictionary<int, string[]> DownloadedPages { get; set; }

        public bool IsPaginationSupportRequired { get; set; }

        public DateTime LastRefreshDateTime { get; set; }

        public int PageCount { get; set; }

        public int TotalItemCount { get; set; }

        #endregion Public Properties
    }
}
