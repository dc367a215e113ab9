/*
 * Code-behind for a CUListView subclass whose layout is declared in paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml.Diagnostics;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Views;

namespace IxreVio.Tims.Views
{
  public partial class InventoryListView : CUListView
  {
    public InventoryListView()
    {
      // Loads the XAML markup, creating the declared child controls.
      InitializeComponent();
    }
  }
}
