/*
 * A refresh message for paginated data. It carries the fetched page in PaginatedResponse, a
 * UniqueLocalPaginationInfoId, and two sets of callbacks: LocalPaginatedRefreshInfo for reading
 * pages locally and TimsPaginatedRefreshInfo for clearing and saving stored rows.
 */
using IxreVio.MobileCore.Interfaces;
using IxreVio.MobileCore.Interfaces.RefreshData;

namespace IxreVio.MobileCore.Models.RefreshData
{
    public abstract class BasePaginatedRefreshMessage<TRefreshMessage,TRefreshMessageValue> : BaseRefreshMessage,IPaginatedRefreshMessage<TRefreshMessage,TRefreshMessageValue> where TRefreshMessage : class where TRefreshMessageValue : class
    {
        #region Public Properties

        public LocalPaginatedRefreshInfo<TRefreshMessage, TRefreshMessageValue> LocalPaginatedRefreshInfo { get; set; }

        public IPaginatedResponse<TRefreshMessageValue> PaginatedResponse { get; set; }

        public TimsPaginatedRefreshInfo TimsPaginatedRefreshInfo { get; set; }

        public string UniqueLocalPaginationInfoId { get; set; }

        #endregion Public Properties
    }
}
