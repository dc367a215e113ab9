/*
 * Abstract page base whose subclasses always report as detail pages and carry an
 * extended-action-sheet flag.
 */
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Pages
{
    public abstract class BaseDetailPage : BaseContentPage
    {
        public override bool IsDetailPage => true;

        public bool UseExtendedActionSheet { get; set; }
    }
}
