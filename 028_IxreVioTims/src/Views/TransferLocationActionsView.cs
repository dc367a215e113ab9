/*
 * A stack with a "LOCATION ACTIONS" header and one arrow row. The row names
 * InitiateTransferCommand as a string, so renaming that command is not caught by the compiler.
 */
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class TransferLocationActionsView : StackLayout
    {
        public TransferLocationActionsView()
        {
            Children.Add(new Label
            {
                Style = AppStyles.Size16TextStyle,
                TextColor = AppColors.BlueTims,
                Text = "LOCATION ACTIONS",
                Margin = new Thickness(5, 5, 0, 5)
            });

            Children.Add(new RightArrowClickableView("Initiate transfer",
                "InitiateTransferCommand"));
        }
    }
}
