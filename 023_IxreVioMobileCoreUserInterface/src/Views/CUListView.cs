using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// The app's list: rows draw their own separator (CUListViewSeparator) and size to their
    /// content, and taps are handled by the row's ListViewGrid, so the list keeps no selection.
    /// </summary>
    public class CUListView : ListView
    {
        public CUListView() : this(ListViewCachingStrategy.RetainElement)
        {
        }

        /// <summary>
        /// XAML passes its CachingStrategy attribute here.
        /// </summary>
        public CUListView(ListViewCachingStrategy cachingStrategy) : base(cachingStrategy)
        {
            SeparatorVisibility = SeparatorVisibility.None;
            HasUnevenRows = true;
            ItemSelected += (sender, args) =>
            {
                if (args.SelectedItem != null)
                {
                    SelectedItem = null;
                }
            };
        }
    }
}
