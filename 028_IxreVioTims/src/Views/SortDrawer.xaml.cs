/*
 * A XAML-defined grid that owns a sort view model but binds to it only when SetBindingContext is
 * called, so until then it inherits whatever binding context its parent provides.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.Tims.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SortDrawer : Grid
    {
        //===========================================================================================================
        //   Constructors
        //===========================================================================================================
        public SortDrawer()
        {
            // Builds the child views declared in the XAML, so they exist before any binding
            // context is assigned.
            InitializeComponent();
            // Only creates the view model; bindings do not see it until SetBindingContext runs.
            ViewModel = new SortDrawerViewModel();
        }

        //===========================================================================================================
        //   Properties
        //===========================================================================================================
        public SortDrawerViewModel ViewModel { get; set; }

        //===========================================================================================================
        //   Methods
        //===========================================================================================================
        public void SetBindingContext()
        {
            // ViewModel has a public setter, so a replacement assigned after this call reaches
            // bindings only if this method is called again.
            BindingContext = ViewModel;
        }
    }
}
