/*
 * Picker with a fixed font size, black text and white background set in the constructor, plus a
 * bindable ValidationAction property holding an Action. Nothing in this class invokes that action;
 * it only stores whatever value is assigned or bound, defaulting to null.
 */
using IxreVio.MobileCore.UserInterface.Common;
using System;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public class PlainBindablePicker : Picker
    {
        public PlainBindablePicker()
        {
            FontSize = AppStyles.Size17TextSize;
            TextColor = AppColors.Black;
            BackgroundColor = AppColors.White;
        }

        public Action ValidationAction
        {
            get
            {
                return (Action)GetValue(ValidationActionProperty);
            }
            set
            {
                SetValue(ValidationActionProperty, value);
            }
        }

        public static readonly BindableProperty ValidationActionProperty = BindableProperty.Create(
            "ValidationAction", 
            typeof(Action), 
            typeof(PlainBindablePicker),
            default(Action), 
            BindingMode.OneWay);
    }
}
