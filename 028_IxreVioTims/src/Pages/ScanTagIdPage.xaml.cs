/*
 * Abstract base page that hands its XAML search bar and box view to subclasses, clears focus from
 * search bar children each time it appears, and consumes the back button.
 */
using IxreVio.MobileCore.UserInterface.Pages;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public abstract partial class ScanTagIdPage : BaseDetailPage
    {
        protected Xamarin.Forms.BoxView ScanViewBox { get; private set; }
        protected IxreVio.MobileCore.UserInterface.Views.StandardSearchableNavigationBar SearchBar { get; set; }

        protected ScanTagIdPage() :
            base()
        {
            this.InitializeComponent();
            // Assigned after InitializeComponent, because the XAML-named fields are only set once
            // it has run.
            SearchBar = StdSearchBar;
            ScanViewBox = ScanningViewBox;
        }

        protected override void OnAppearing()
        {
            foreach (var child in StdSearchBar.Children.Where(child => child.IsFocused))
            {
                child.Unfocus();
            }
            base.OnAppearing();
        }

        /// <summary>
        /// Returning true marks the back press as handled, so the page is not popped.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // Disable the back button.
            return true;
        }
    }
}
