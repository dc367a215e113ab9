/*
 * Builds a two-tab view whose constructor runs Construct to lay out one column and one tab per
 * array entry. Tab labels come from TabText, because TabTextBindings stays null; badge counts and
 * error-image visibility are bound to view-model properties.
 */
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public class TabViewCylinderStaging : TabViewBase
    {
        public TabViewCylinderStaging()
        {
            Construct();
        }

        public override string[] TabBadgeCountBindings => new[] { "ShipCount", "ReturnCount" };

        public override Binding[] TabImageBindings => new[]
        {
            new Binding("ShipErrorsExist"),
            new Binding("ReturnErrorsExist")
        };

        public override string[] TabImageSources => new[]
        {
            "ErrorCircleWhiteFill.svg",
            "ErrorCircleWhiteFill.svg"
        };

        /// <summary>
        /// Each array here is indexed by tab position, so its length must match NumberOfTabs, which
        /// stays at the default of two.
        /// </summary>
        public override int[] TabModes => new[]
        {
            2,
            4
        };

        public override string[] TabText => new[]
        {
            "SHIPS",
            "RETURNS"
        };
    }
}
