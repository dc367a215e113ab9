/*
 * Two-tab view whose mode values 0 and 1 carry the labels "MY PROSPECTS" and "ALL PROSPECTS".
 */
using IxreVio.MobileCore.UserInterface.Views;

namespace IxreVio.Tims.Views
{
    public class TabViewProspects : TabViewBase
    {
        public TabViewProspects()
        {
            Construct();
        }

        public override int[] TabModes => new[] { 0, 1 };
        public override string[] TabText => new[] { "MY PROSPECTS", "ALL PROSPECTS" };
    }
}
