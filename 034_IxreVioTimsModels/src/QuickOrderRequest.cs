/*
 * Quick order search request, using the same search type enum as the front counter request.
 */
namespace IxreVio.Tims.Models
{
    public class QuickOrderRequest
    {
        public FrontCounterSearchType FrontCounterSearchType { get; set; }

        public string SearchText { get; set; }
    }
}
