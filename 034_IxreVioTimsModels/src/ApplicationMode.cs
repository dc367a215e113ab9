/*
 * Holds one menu mode; its titles come from the mode type's ToDescription text, and its image,
 * authorizations and sub-modes are set afterwards.
 */
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.Models
{
    public class ApplicationMode
    {
        public ApplicationMode(ApplicationModeType applicationModeType)
        {
            ApplicationModeType = applicationModeType;
            Title = applicationModeType.ToDescription();
            // Unless an initializer overrides it, ExtendedTitle equals Title.
            ExtendedTitle = Title;
        }
        public ApplicationModeType ApplicationModeType { get; }
        public ApplicationSubModeType[] ApplicationSubModeTypes { get; set; }
        public Authorizations[] Authorizations { get; set; }
        public string ExtendedTitle { get; set; }
        public string ImageFile { get; set; }
        public string Title { get; set; }
    }
}
