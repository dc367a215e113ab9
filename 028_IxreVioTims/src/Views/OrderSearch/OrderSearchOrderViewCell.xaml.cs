/*
 * Code-behind for a Xamarin.Forms ViewCell whose content is declared in its paired XAML.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;

namespace IxreVio.Tims.Views.OrderSearch
{
  [SuppressMessage(
      "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
      Justification = "Code behind.")]
  public partial class OrderSearchOrderViewCell : ViewCell
  {
    public OrderSearchOrderViewCell()
    {
      // Loads the XAML layout; without this call the cell shows nothing.
      InitializeComponent();
    }
  }
}
