/*
 * Base class for the field views. It holds an Entry that the text and number fields fill in, and
 * the label style that most subclasses share.
 */
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.Tims.Views.EIS
{
    public abstract class EisFieldGenericView : ContentView
    {
        public Entry Entry { get; set; }

        public Style GetLabelStyle()
        {
            return AppStyles.Size16BoldTextStyle;
        }
    }
}
