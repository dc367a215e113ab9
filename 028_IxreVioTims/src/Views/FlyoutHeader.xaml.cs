using Xamarin.Forms;

using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;

namespace IxreVio.Tims.Views
{
    public partial class FlyoutHeader : Grid
    {
        /// <summary>
        /// The labels bind to Username and Salesperson on whatever BindingContext this header receives.
        /// </summary>
        public FlyoutHeader ()
        {
            InitializeComponent ();
        }
    }
}
