/*
 * Grid-derived view whose content comes entirely from its compiled XAML, loaded at construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhysicalInventoryRecountDrawer : Grid {
        public PhysicalInventoryRecountDrawer() {
            // Builds the XAML-declared children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
