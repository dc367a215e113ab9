/*
 * Describes one sub-mode of a mode, titled from its type's ToDescription text, with its image file
 * set afterwards.
 */
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.Models
{
    public class ApplicationSubMode
    {
        public ApplicationSubMode(ApplicationSubModeType applicationSubModeType)
        {
            ApplicationSubModeType = applicationSubModeType;
            Title = applicationSubModeType.ToDescription();
        }
        public ApplicationSubModeType ApplicationSubModeType { get; }
        public string ImageFile { get; set; }
        public string Title { get; set; }
    }
}
