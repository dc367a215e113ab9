/*
 * A Xamarin.Forms grid that creates its own view model when built, but only binds to it once
 * SetBindingContext is called.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    public partial class FilterDrawer : Grid
    {
        public FilterDrawer()
        {
            InitializeComponent();
            ViewModel = new FilterDrawerViewModel();
        }
        
        public FilterDrawerViewModel ViewModel { get; set; }

        /// <summary>
        /// Binds whatever ViewModel holds at call time, so a replacement assigned beforehand is
        /// what the bindings see.
        /// </summary>
        public void SetBindingContext()
        {
            BindingContext = ViewModel;
        }
    }
}
