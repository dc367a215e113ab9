/*
 * Pairs an application mode with an untyped data payload for a page.
 */
namespace IxreVio.Tims.Models
{
    public class MasterDetailPageModel
    {
        public ApplicationModeType ApplicationModeType { get; set; }
        public object Data { get; set; }
    }
}
