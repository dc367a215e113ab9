/*
 * Date field built on the same three-row layout as the other fields. The label and advice button
 * sit on the first row, a date picker bound to FieldDataDateTime on the second, and the validation
 * message on the third. No text entry is created, so the inherited Entry property stays null for
 * this view.
 */
using IxreVio.MobileCore.UserInterface.Behaviors;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;

namespace IxreVio.Tims.Views.EIS
{
    public class EisDateField : EisFieldGenericView
    {
        public EisDateField()
        {
            var fieldLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Style = GetLabelStyle()
            };

            fieldLabel.SetBinding(Label.TextProperty, path: "Label");

            var datePicker = new CustomDatePicker();
            // DatePicker.Date binds two-way by default, so a picked date is written back to
            // FieldDataDateTime on the binding context.
            datePicker.SetBinding(DatePicker.DateProperty, path: "FieldDataDateTime");
            datePicker.Behaviors.Add(new UnfocusOnPageDisappearing());

            // Two auto rows hold the header and the picker, and the star row with the message
            // takes the remaining height. The trailing 0, 1 and 2 passed to AddChild line up with
            // these rows.
            var layout = new Grid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = GridLength.Auto},
                    new RowDefinition {Height = GridLength.Auto},
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
                },
                Padding = new Thickness(0, 0, 0, 5)
            }
                .AddChild(
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            fieldLabel,
                            new EisAdviceButton()
                        }
                    },
                    0)
                .AddChild(datePicker, 1)
                .AddChild(new EisValidationMessage(), 2);

            Content = layout;
        }
    }
}
