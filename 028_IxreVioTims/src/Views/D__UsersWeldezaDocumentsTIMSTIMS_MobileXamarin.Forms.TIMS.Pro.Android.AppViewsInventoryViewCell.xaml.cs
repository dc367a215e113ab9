/*
 * A Xamarin.Forms list cell whose layout comes from its paired XAML, compiled at build time.
 */
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace IxreVio.Tims.Views
{
    // ReSharper disable once RedundantExtendsListEntry
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InventoryViewCell : ViewCell
    {
        public InventoryViewCell()
        {
            // Builds the cell's views from the XAML; without it the cell stays empty.
            InitializeComponent();
        }
    }
}
