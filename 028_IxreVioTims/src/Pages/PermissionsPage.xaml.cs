using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    /// <summary>
    /// Class representing the entire Permissions page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PermissionsPage : BaseContentPage
    {
        #region Private Fields

        /// <summary>
        /// Kept as the concrete type so one instance serves as both the binding context and the
        /// ViewModel override.
        /// </summary>
        private readonly PermissionsPageViewModel mViewModel;

        #endregion

        #region Construction

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PermissionsPage()
        {
            // initialize all XAML GUI elements
            InitializeComponent();
            
            // create and assign the view-model for this view
            mViewModel = new PermissionsPageViewModel();
            // The XAML is compiled with x:DataType PermissionsPageViewModel, so its bindings to
            // PermissionsList, PermissionSelected and the commands expect this type.
            BindingContext = mViewModel;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Public view-model property used for binding.
        /// </summary>
        public override IPageViewModel ViewModel => mViewModel;

        #endregion
    }
}
