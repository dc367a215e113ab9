namespace IxreVio.MobileCore.Models.Pagination
{
    /// <summary>
    /// Class is used to define the page size for screens with pagination enabled
    /// </summary>
    public static class PaginatedPageSize
    {
        #region Public Properties

        /// <summary>
        /// Gets the TeD order history page size.
        /// </summary>
        public static int? TeDOrderHistory => 100;

        /// <summary>
        /// Gets the Tia accounts receivable page size.
        /// </summary>
        public static int? TiaAccountsReceivable { get; }

        /// <summary>
        /// Gets the Tia open orders page size.
        /// </summary>
        public static int? TiaOpenOrders { get; }

        #endregion Public Properties
    }
}
