using JetBrains.Annotations;
using Newtonsoft.Json;

namespace IxreVio.MobileCore.Core.Models
{
    /// <summary>
    /// All the data needed to construct and draw a tab of TI or Root or Info style.
    /// </summary>
    public class CUTabInfo
    {
        /// <summary>
        /// The specific image to be drawn within the tab.
        /// </summary>
        public string ImageSource { get; set; }

        /// <summary>
        /// Does the tab need its notification badge to be visible?
        /// </summary>
        [PublicAPI]
        public bool IsBadgeDesired { get; set; }

        /// <summary>
        /// The specific text to draw within the tab. Normally we only want one at a time; either text or image.
        /// </summary>
        public string LabelText { get; set; }

        /// <summary>
        /// Normally one of the constants TABMODE_INVALID, TABMODE_ROOT, TABMODE_INFO, or TABMODE_TI
        /// </summary>
        public int TabMode { get; set; }

        /// <summary>
        /// For Info tabs, we support large text size. This defines whether to use large text size.
        /// </summary>
        public bool UseLargeTextSize { get; set; }
    }
}
