/*
 * Builds a printer list view model from the navigation argument, binds it as the page's binding
 * context, and returns that same instance through the ViewModel override.
 */
using IxreVio.MobileCore.Models.PickingTicket;
using IxreVio.MobileCore.UserInterface.Pages;
using IxreVio.MobileCore.ViewModels.Contracts;
using IxreVio.MobileCore.ViewModels.PickingTicket;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Pages
{
    public partial class PrinterListPage : BaseContentPage
    {
        #region private fields

        private readonly PrinterListPageViewModel mViewModel;

        #endregion

        #region constructors

        public PrinterListPage(object data)
        {
            InitializeComponent();

            // The cast throws InvalidCastException when data is any other type, while null passes
            // through to the view model.
            mViewModel = new PrinterListPageViewModel((PickingTicketPrinterInfo)data);

            // XAML bindings declared in InitializeComponent resolve against this object.
            this.BindingContext = mViewModel;
        }

        #endregion

        #region overridden methods

        public override IPageViewModel ViewModel => mViewModel;

        #endregion
    }
}
