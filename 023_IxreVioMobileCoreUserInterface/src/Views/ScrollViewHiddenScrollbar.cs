using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// A scroll view that never shows its scroll bars.
    /// </summary>
    public class ScrollViewHiddenScrollbar : ScrollView
    {
        public ScrollViewHiddenScrollbar()
        {
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
            VerticalScrollBarVisibility = ScrollBarVisibility.Never;
        }
    }
}
