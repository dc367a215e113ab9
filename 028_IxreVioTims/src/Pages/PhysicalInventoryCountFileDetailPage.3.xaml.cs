/*
 * Builds this page's content at runtime by loading the XAML markup tied to the page's type into
 * the current instance.
 */
using Xamarin.Forms;

namespace IxreVio.Tims.Pages
{
    [Xamarin.Forms.Xaml.XamlFilePath("Pages/PhysicalInventoryCountFileDetailPage.xaml")]
    public partial class PhysicalInventoryCountFileDetailPage : IxreVio.MobileCore.UserInterface.Pages.BaseContentPage
    {
        void __InitComponentRuntime()
        {
            // The type argument tells LoadFromXaml which page's XAML to read and apply to this
            // object.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(IxreVio.Tims.Pages.PhysicalInventoryCountFileDetailPage));
        }
    }
}
