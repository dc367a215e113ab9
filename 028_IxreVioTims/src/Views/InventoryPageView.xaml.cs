/*
 * Code-behind for a ContentView whose whole layout comes from its paired XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml.Diagnostics;
using Xamarin.Forms.Xaml;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.ViewModels;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.Tims.Views
{
  public partial class InventoryPageView : ContentView
  {
    public InventoryPageView()
    {
      // Builds the XAML-declared controls, so any constructor code that uses them must come after
      // this call.
      InitializeComponent();
    }
  }
}
