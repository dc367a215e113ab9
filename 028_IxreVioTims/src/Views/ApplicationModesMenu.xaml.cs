/*
 * Code-behind for a Grid-based view whose content comes from its XAML. The constructor only loads
 * that layout, and the attribute keeps the view visible in designer tools.
 */
using System.ComponentModel;
using Xamarin.Forms;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Views
{
    // ReSharper disable once HierarchicalPolicy
    [DesignTimeVisible(true)]
    public partial class ApplicationModesMenu : Grid
    {
        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public ApplicationModesMenu()
        {
            this.InitializeComponent();
        }

        #endregion
    }
}
