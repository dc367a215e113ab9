/*
 * Tab view with GROUPS and ITEMS tabs plus an optional TAG IDS tab. The ShowTagIds flag drives
 * NumberOfTabs, TabModes and TabText together, and setting it rebuilds the children.
 */
using IxreVio.MobileCore.UserInterface.Views;
using System.Collections.Generic;

namespace IxreVio.Tims.Views
{
    public class TabViewCylinderSummary : TabViewBase
    {
        private bool mShowTagIds;

        public TabViewCylinderSummary()
        {
            // Set before Construct() runs so the tab overrides already see the flag, which starts
            // with three tabs shown.
            mShowTagIds = true;
            Construct();
        }

        public override int NumberOfTabs => mShowTagIds ? 3 : 2;

        public bool ShowTagIds
        {
            get { return mShowTagIds; }
            set
            {
                mShowTagIds = value;
                // Any assignment, even of the current value, drops the existing children so that
                // Construct() rebuilds the tabs from scratch.
                Children.Clear();
                Construct();
            }
        }

        public override int[] TabModes
        {
            get
            {
                List<int> modes = new List<int>() {
                    0,
                    1
                };

                // True yields modes {0, 1, 2}, and false yields {0, 1}, matching NumberOfTabs.
                if (mShowTagIds)
                    modes.Add(2);

                return modes.ToArray();
            }
        }

        public override string[] TabText
        {
            get
            {
                List<string> labels = new List<string>() {
                    "GROUPS",
                    "ITEMS"
                };

                if (mShowTagIds)
                    labels.Add("TAG IDS");

                return labels.ToArray();
            }
        }
    }
}
