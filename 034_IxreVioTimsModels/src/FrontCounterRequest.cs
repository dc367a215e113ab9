/*
 * Search request for the front counter, pairing the search text with the kind of search.
 */
namespace IxreVio.Tims.Models
{
    public class FrontCounterRequest
    {
        public FrontCounterSearchType FrontCounterSearchType { get; set; }

        public string SearchText { get; set; }
    }
}
