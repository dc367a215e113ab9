/*
 * Read-only heading row that shows only the bound Label, in the Size14 bold style rather than the
 * shared label style. It has no input, advice button or validation message, and leaves Entry
 * unset.
 */
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.Tims.Views.EIS
{
    public class EisDisplayTextField : EisFieldGenericView
    {
        public EisDisplayTextField()
        {
            var fieldLabel = new Label
            {
                Style = AppStyles.Size14BoldTextStyle
            };
            fieldLabel.SetBinding(Label.TextProperty, path: "Label");

            Padding = new Thickness(0, 0, 0, 5);
            Content = fieldLabel;
        }
    }
}
