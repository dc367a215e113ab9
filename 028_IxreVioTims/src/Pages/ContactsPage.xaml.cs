/*
 * Builds the contacts page from XAML, creates its view model, initializes it with the navigation
 * data and binds the page to it.
 */
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.UserInterface.Common;

namespace IxreVio.Tims.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactsPage : BaseContentPage
    {
        #region Constructors

        /// <summary>
        /// Passes null as the data, so Initialize receives a null model.
        /// </summary>
        public ContactsPage() : this(null)
        {
        }

        public ContactsPage(object data)
        {
            InitializeComponent();

            // Create a view model for the page.
            mViewModel = new ContactsPageViewModel();
            // The cast throws InvalidCastException when data is neither null nor a
            // ContactsPageModel.
            mViewModel.Initialize((ContactsPageModel)data);
            BindingContext = mViewModel;
        }

        #endregion //Constructors

        #region Properties

        public override IPageViewModel ViewModel => mViewModel;

        #endregion //Properties

        #region Fields

        private readonly ContactsPageViewModel mViewModel;

        #endregion //Fields
    }
}
