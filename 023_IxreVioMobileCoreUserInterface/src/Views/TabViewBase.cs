using System;
using IxreVio.MobileCore.Core.Models;
using IxreVio.MobileCore.UserInterface.Helpers;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// Subclasses supply arrays indexed by tab position. Each non-null array needs at least
    /// NumberOfTabs entries, or AddTab throws IndexOutOfRangeException. TabText must be non-null
    /// whenever TabTextBindings is null.
    /// </summary>
    public abstract class TabViewBase : Grid
    {
        /// <summary>
        /// Abstract property to be overriden in the child class
        /// to provide the array of tab modes to be used
        /// </summary>
        public abstract int[] TabModes { get; }

        /// <summary>
        /// Default Constructor
        /// </summary>
        protected TabViewBase()
        {
            // Zero spacing lets the equal-width tabs sit edge to edge, and the single auto-height
            // row holds every tab.
            ColumnSpacing = 0;
            RowSpacing = 0;
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto }
            };
        }

        /// <summary>
        /// Number of tabs needed for the desired view
        /// </summary>
        public virtual int NumberOfTabs => 2;

        /// <summary>
        /// Array of tab badge bindings to be implemented by the child
        /// </summary>
        public virtual string[] TabBadgeCountBindings => null;

        /// <summary>
        /// Array of tab image bindings to be implemented by the child
        /// </summary>
        public virtual Binding[] TabImageBindings => null;

        /// <summary>
        /// Array of image paths to be implemente by the child
        /// </summary>
        public virtual string[] TabImageSources => null;

        /// <summary>
        /// Array of tab texts to be implemented by the child
        /// </summary>
        public virtual string[] TabText => null;

        /// <summary>
        /// Array of text bindings to be implemented by the child, they
        /// will be set as the provided string is used
        /// </summary>
        public virtual Binding[] TabTextBindings => null;

        /// <summary>
        /// Create a tab
        /// </summary>
        /// <param name="arrayIndex">Array index of the desired tab</param>
        public void AddTab(int arrayIndex)
        {
            // Create the tab info that will be used by the CUTab control
            var tabInfo = new CUTabInfo
            {
                IsBadgeDesired = TabBadgeCountBindings != null,
                TabMode = TabModes[arrayIndex],
                UseLargeTextSize = NumberOfTabs == 2
            };

            // If an image source is desired, get it
            if (TabImageSources != null) { tabInfo.ImageSource = TabImageSources[arrayIndex]; }

            // If we are not doing a binding pull it from our info
            if (TabTextBindings == null) { tabInfo.LabelText = TabText[arrayIndex]; }

            // Create the CUTab control with the tab info we built
            var cuTab = new CUTab(tabInfo);

            // If a tab text binding is required, create it
            if (TabTextBindings != null)
            {
                // LabelText was left unset for bound tabs, so the text comes only from this
                // binding.
                cuTab.SetBinding(CUTab.TextProperty, TabTextBindings[arrayIndex]);
            }

            // If an image bninding is required, create it
            if (TabImageBindings != null)
            {
                cuTab.SetBinding(CUTab.IsImageVisibleProperty, TabImageBindings[arrayIndex]);
            }

            // If a badge count binding is required, create it
            if (TabBadgeCountBindings != null)
            {
                cuTab.SetBinding(CUTab.CountProperty, TabBadgeCountBindings[arrayIndex]);
            }

            // Make the first tab active
            if (arrayIndex == 0) { cuTab.IsActive = true; }

            // Add it to the grid using the index as our column
            this.AddChild(cuTab, 0, arrayIndex, 1, 1);
        }

        /// <summary>
        /// Create the column definitions based on the number of tabs needed
        /// </summary>
        public virtual void BuildColums()
        {
            // Replacing the collection drops any earlier columns, so a second call does not pile
            // up extra columns.
            ColumnDefinitions = new ColumnDefinitionCollection();

            for (var i = 0; i < NumberOfTabs; i++)
            {
                // Star widths split the width evenly; with the default two tabs, each gets half.
                ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            }
        }

        /// <summary>
        /// Construct the tab view
        /// </summary>
        public void Construct()
        {
            // Build the columns
            BuildColums();

            // Create the number of tabs required
            for (var i = 0; i < NumberOfTabs; i++)
            {
                // Children are not cleared here, so calling Construct again stacks a second set of
                // tabs in the same cells.
                AddTab(i);
            }
        }
    }
}
