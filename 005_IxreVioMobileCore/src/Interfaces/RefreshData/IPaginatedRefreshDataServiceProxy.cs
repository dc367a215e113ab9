/*
 * Extends the base proxy with paged refresh handling, generic over a message type and the value
 * type of its pages.
 */
using IxreVio.MobileCore.Models.RefreshData;

namespace IxreVio.MobileCore.Interfaces.RefreshData
{
    public interface IPaginatedRefreshDataServiceProxy : IBaseRefreshDataServiceProxy
    {
        /// <summary>
        /// Both arguments are ints. Callers must supply a page length that is not zero.
        /// </summary>
        int GetPageCount(int totalItems, int pageLength);

        /// <summary>
        /// The message type must implement IPaginatedRefreshMessage with itself as the first type
        /// argument, so the handler works on the concrete message.
        /// </summary>
        void HandleTimsRefreshMessage<TRefreshMessage, TRefreshMessageValue>(TRefreshMessage refreshMessage)
            where TRefreshMessage : class, IPaginatedRefreshMessage<TRefreshMessage, TRefreshMessageValue>
            where TRefreshMessageValue : class;

        /// <summary>
        /// Returns a bool reporting whether a local page was loaded for this message.
        /// </summary>
        bool TryLoadLocalPage<TRefreshMessage, TRefreshMessageValue>(TRefreshMessage refreshMessage)
            where TRefreshMessage : class, IPaginatedRefreshMessage<TRefreshMessage, TRefreshMessageValue>
            where TRefreshMessageValue : class;
    }
}
