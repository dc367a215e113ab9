/*
 * Red, size-12 label whose text and visibility come from ValidationLabel and HasValidationMessage
 * on the binding context of the field it sits in.
 */
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.Tims.Views.EIS
{
    public class EisValidationMessage : Label
    {
        public EisValidationMessage()
        {
            this.SetBinding(TextProperty, path: "ValidationLabel");
            this.SetBinding(IsVisibleProperty, path: "HasValidationMessage");

            FontSize = 12;
            VerticalTextAlignment = TextAlignment.Center;
            TextColor = AppColors.Red;
        }
    }
}
