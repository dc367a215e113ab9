/*
 * Bundles callbacks for serving refreshed data locally: one returns everything as a single page,
 * one returns a page from its number and a key array, and one loads the finished message. It also
 * holds the optional page number and size.
 */
using IxreVio.MobileCore.Interfaces;
using System;

namespace IxreVio.MobileCore.Models.RefreshData
{
    public class LocalPaginatedRefreshInfo<TRefreshMessage, TRefreshMessageValue> where TRefreshMessage : class where TRefreshMessageValue : class
    {
        #region Public Properties

        public Func<IPaginatedResponse<TRefreshMessageValue>> GetAllAsLocalPageFunction { get; set; }

        /// <summary>
        /// Takes the page number and its key array, matching DataAccessBase.Select(int, string[]),
        /// which builds a page from those inputs.
        /// </summary>
        public Func<int, string[], IPaginatedResponse<TRefreshMessageValue>> GetLocalPageFunction { get; set; }

        public Action<TRefreshMessage> LoadRefreshedDataAction { get; set; }

        public int? PageNumber { get; set; }

        public int? PageSize { get; set; }

        #endregion Public Properties
    }
}
