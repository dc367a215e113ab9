/*
 * Declares one static binding to the view model's cancel command, shared by every instance of this
 * page.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
	[XamlFilePath("Pages/VerifyChangeDisplayPage.xaml")]
	public partial class VerifyChangeDisplayPage : BaseDetailPage
	{
        /// <summary>
        /// The path comes from nameof, so renaming CancelCommand updates it, and it resolves
        /// against the target's BindingContext when applied.
        /// </summary>
        private static readonly BindingBase CancelCommandBinding =
            new Binding(nameof(VerifyChangeDisplayPageViewModel.CancelCommand));
    }

}
