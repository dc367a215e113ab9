using IxreVio.Tims.Models;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    /// <summary>
    /// Price contract details view.
    /// </summary>
    public partial class PriceContractDetailsView : Grid
    {
        #region Construction.

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PriceContractDetailsView() => InitializeComponent();

        #endregion
    }
}
