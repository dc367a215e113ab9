/*
 * Yes/no field row. A switch, the bound label and an advice button sit side by side in a single
 * auto-height grid row. Unlike the other input fields, it has no validation message and leaves the
 * inherited Entry unset.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;

namespace IxreVio.Tims.Views.EIS
{
    public class EisCheckboxField : EisFieldGenericView
    {
        public EisCheckboxField()
        {
            var fieldLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Style = GetLabelStyle()
            };
            fieldLabel.SetBinding(Label.TextProperty, path: "Label");

            var yesNoSwitch = new YesNoSwitch
            {
                VerticalOptions = LayoutOptions.Center
            };
            // IsToggled binds two-way by default in Xamarin.Forms, so flipping the switch writes
            // the new value back to FieldDataBoolean on the binding context.
            yesNoSwitch.SetBinding(Switch.IsToggledProperty, path: "FieldDataBoolean");

            // A bottom padding of 5 is set both here and on the inner stack, so the row gets 10 of
            // space below it in total.
            var layout = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = GridLength.Auto}
                },
                Padding = new Thickness(0, 0, 0, 5)
            }.AddChild(new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 0, 0, 5),
                Children =
                {
                    yesNoSwitch,
                    fieldLabel,
                    new EisAdviceButton()
                }
            }, 0);

            Content = layout;
        }
    }
}
