/*
 * Tab bar of the truck load and unload scan page, with one tab each for cylinders, hardgoods and
 * rentals, each with a count badge and an error icon bound to whether that kind has errors.
 */
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class TabViewTruckLoadUnloadScan : TabViewBase
    {
        public TabViewTruckLoadUnloadScan()
        {
            Construct();
        }

        /// <summary>
        /// The modes are the TruckLoadItemType values of the Cylinders, Hardgoods and Rentals tabs.
        /// </summary>
        public override int NumberOfTabs => 3;

        /// <summary>
        /// The arrays line up by index, so index 1 is the Hardgoods tab, with HardgoodCount,
        /// HardgoodErrorsExist and mode 2.
        /// </summary>
        public override string[] TabBadgeCountBindings => new[] { "CylinderCount", "HardgoodCount", "RentalCount" };

        public override Binding[] TabImageBindings => new[]
        {
            new Binding("CylinderErrorsExist"),
            new Binding("HardgoodErrorsExist"),
            new Binding("RentalErrorsExist")
        };

        public override string[] TabImageSources => new[]
        {
            "ErrorCircleWhiteFill.svg",
            "ErrorCircleWhiteFill.svg",
            "ErrorCircleWhiteFill.svg"
        };

        public override int[] TabModes => new[] { 1, 2, 4 };

        public override string[] TabText => new[] { "Cylinders", "Hardgoods", "Rentals" };
    }
}
