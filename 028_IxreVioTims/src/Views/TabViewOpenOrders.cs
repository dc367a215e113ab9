/*
 * Two-tab view switching between ORDERS as mode 0 and QUOTES as mode 1, built by Construct() on
 * creation.
 */
using IxreVio.MobileCore.UserInterface.Views;

namespace IxreVio.Tims.Views
{
    public class TabViewOpenOrders : TabViewBase
    {
        public TabViewOpenOrders()
        {
            Construct();
        }

        public override int[] TabModes => new[] { 0, 1 };
        public override string[] TabText => new[] { "ORDERS", "QUOTES" };
    }
}
