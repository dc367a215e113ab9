/*
 * Two-tab view, INPUT as mode 0 and HISTORY as mode 1, each with a badge count bound to a property
 * path.
 */
using IxreVio.MobileCore.UserInterface.Views;

namespace IxreVio.Tims.Views
{
    public class TabViewEntryHistory : TabViewBase
    {
        public TabViewEntryHistory()
        {
            Construct();
        }
        public override int[] TabModes => new[] { 0, 1 };
        public override string[] TabText => new[] { "INPUT", "HISTORY" };
        /// <summary>
        /// The binding paths are listed per tab, in the same order as TabText.
        /// </summary>
        public override string[] TabBadgeCountBindings => new[] { "FakeCount", "HistoryCount" };
    }
}
