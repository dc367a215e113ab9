using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.MobileCore.ViewModels;
using IxreVio.MobileCore.ViewModels.Contracts;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Pages
{
    public partial class ShipViaListPage : BaseContentPage
    {
        #region Fields

        // The view model.
        private readonly ShipViaListPageViewModel mViewModel;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ShipViaListPage"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        public ShipViaListPage(object data)
        {
            // Make the initialize component call.
            InitializeComponent();

            // Create the view model.
            mViewModel = new ShipViaListPageViewModel((System.Tuple<Models.ShipVia[], Models.ShipVia>)data);

            // Set the binding context.
            BindingContext = mViewModel;
        }

        #region Properties

        // The view model.
        public override IPageViewModel ViewModel => mViewModel;

        #endregion
    }
}
