/*
 * Bundles mode types under one menu entry titled from the group type's ToDescription text;
 * authorization, image and flags are set after construction.
 */
using System.Collections.Generic;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.Tims.Models
{
    public class ApplicationModeGroup
    {
        public ApplicationModeGroup(ApplicationModeGroupType applicationModeGroupType, List<ApplicationModeType> applicationModeTypes)
        {
            this.ApplicationModeGroupType = applicationModeGroupType;
            this.ApplicationModeTypes = applicationModeTypes;
            // Groups are shown with a sub-menu unless an initializer clears these flags.
            ShowOnMenu = true;
            HasSubMenu = true;
            Title = applicationModeGroupType.ToDescription();
        }

        public ApplicationGroupAuthorization ApplicationGroupAuthorization { get; set; }
        public ApplicationModeGroupType ApplicationModeGroupType { get; }
        public List<ApplicationModeType> ApplicationModeTypes { get; set; }
        public bool HasSubMenu { get; set; }
        public string ImageFile { get; set; }
        /// <summary>
        /// Stays false unless set; unlike the two menu flags, the constructor gives it no default.
        /// </summary>
        public bool IsAuthorized { get; set; }
        public bool ShowOnMenu { get; set; }
        public string Title { get; set; }
    }
}
