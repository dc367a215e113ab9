/*
 * Two-tab view whose mode values 0 and 1 carry the labels "MY CUSTOMERS" and "ALL CUSTOMERS".
 */
using IxreVio.MobileCore.UserInterface.Views;

namespace IxreVio.Tims.Views
{
    public class TabViewCustomers : TabViewBase
    {
        public TabViewCustomers()
        {
            Construct();
        }

        public override int[] TabModes => new[] { 0, 1 };
        public override string[] TabText => new[] { "MY CUSTOMERS", "ALL CUSTOMERS" };
    }
}
