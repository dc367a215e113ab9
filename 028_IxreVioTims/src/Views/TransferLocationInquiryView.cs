/*
 * A stack with a "LOCATION INQUIRY" header and one arrow row. The row names OpenTransfersCommand
 * as a plain string rather than a checked reference.
 */
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class TransferLocationInquiryView : StackLayout
    {
        public TransferLocationInquiryView()
        {
            Children.Add(new Label
            {
                Style = AppStyles.Size16TextStyle,
                TextColor = AppColors.BlueTims,
                Text = "LOCATION INQUIRY",
                Margin = new Thickness(5, 5, 0, 5)
            });

            Children.Add(new RightArrowClickableView("Open transfers",
                "OpenTransfersCommand"));
        }
    }
}
