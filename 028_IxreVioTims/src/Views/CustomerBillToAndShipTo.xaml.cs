/*
 * Defines a Xamarin.Forms list cell whose content is declared in XAML, compiled at build time; the
 * code-behind only builds that layout.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.ViewModels;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerBillToAndShipTo : ViewCell
    {
        #region Methods

        public CustomerBillToAndShipTo()
        {
            // Without this call the cell shows no content.
            InitializeComponent();
        }

        #endregion
    }
}
