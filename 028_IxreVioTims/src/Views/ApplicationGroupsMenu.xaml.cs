/*
 * Code-behind for a Grid-based view whose content is defined in its XAML. The constructor only
 * loads that layout, and the attribute keeps the view visible to designers.
 */
using System.ComponentModel;
using Xamarin.Forms;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.Tims.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.Views
{
    // ReSharper disable once HierarchicalPolicy
    [DesignTimeVisible(true)]
    public partial class ApplicationGroupsMenu : Grid
    {
        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public ApplicationGroupsMenu()
        {
            this.InitializeComponent();
        }

        #endregion
    }
}
