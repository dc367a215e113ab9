/*
 * Bundles callbacks that clear stored rows, save new ones and read the primary key values. Nothing
 * here fixes the order in which they run.
 */
using System;

namespace IxreVio.MobileCore.Models.RefreshData
{
    public class TimsPaginatedRefreshInfo
    {
        #region Public Properties

        public Action DeleteAllFromDatabaseAction { get; set; }

        public Func<string[]> GetPrimaryKeyValues { get; set; }

        public Action SaveNewToDatabaseAction { get; set; }

        #endregion Public Properties
    }
}
