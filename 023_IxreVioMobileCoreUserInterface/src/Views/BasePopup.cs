/*
 * Abstract grid base for popups that sets the background color, zero row spacing and one-unit
 * padding; subclasses must implement UnfocusFields and may override FocusField, which does nothing
 * here.
 */
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public abstract class BasePopup : Grid
    {
        public abstract void UnfocusFields();

        protected BasePopup()
        {
            BackgroundColor = AppColors.BlueTims;
            RowSpacing = 0;
            Padding = new Thickness(1);
        }

        public virtual void FocusField(string fieldName)
        {
        }
    }
}
