/*
 * Code-behind for a view derived from BindingContextView. The constructor only loads its
 * XAML-defined layout, and the view is marked visible at design time.
 */
using Xamarin.Forms;
using System.ComponentModel;

namespace IxreVio.Tims.Views
{
    // ReSharper disable once HierarchicalPolicy
    [DesignTimeVisible(true)]
    public partial class ApplicationModesList : BindingContextView
    {
        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public ApplicationModesList()
        {
            this.InitializeComponent();
        }

        #endregion
    }
}
