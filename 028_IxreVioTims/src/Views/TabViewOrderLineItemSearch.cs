/*
 * Two-tab view whose mode 0 tab reads INVENTORY and whose mode 1 tab reads ORDER HISTORY, built by
 * Construct() on creation.
 */
using IxreVio.MobileCore.UserInterface.Views;

namespace IxreVio.Tims.Views
{
    public class TabViewOrderLineItemSearch : TabViewBase
    {
        public TabViewOrderLineItemSearch()
        {
            Construct();
        }

        public override int[] TabModes => new[] { 0, 1 };
        public override string[] TabText => new[] { "INVENTORY", "ORDER HISTORY" };
    }
}
