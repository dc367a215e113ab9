/*
 * Small square "?" button that each input field view places beside its label. Its command and its
 * visibility come from the field's binding context, not from the view that hosts it.
 */
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.Tims.Views.EIS
{
    public class EisAdviceButton : Button
    {
        public EisAdviceButton()
        {
            Text = "?";
            HeightRequest = 20;
            WidthRequest = 20;
            VerticalOptions = LayoutOptions.Center;
            BackgroundColor = AppColors.GrayVeryLight;
            FontSize = 12;
            FontAttributes = FontAttributes.Bold;

            this.SetBinding(CommandProperty, path: "AdviceButtonCommand");
            this.SetBinding(IsVisibleProperty, path: "HasAdvice");
        }
    }
}
