/*
 * Per-user preferences: favorite application modes, the physical inventory count file location and
 * whether scanning is the default entry. StaticConfiguration.UserConfiguration exposes a shared
 * instance.
 */
using System.Collections.Generic;
using IxreVio.MobileCore.Models.Enums;

namespace IxreVio.Tims.Models
{
    public class UserConfiguration
    {
        /// <summary>
        /// Null until assigned; UseFavoritesAsDefault is a separate flag and is not tied to this
        /// list having entries.
        /// </summary>
        public List<ApplicationModeType> ApplicationModeTypeFavorites { get; set; }

        public string PhysicalInventoryCountFileLocation { get; set; }

        public bool UseFavoritesAsDefault { get; set; }

        public string Username { get; set; }

        public bool UseScanningForDefaultPhysicalInventoryEntry { get; set; }
    }
}
