/*
 * Single-line text field. The label and advice button sit on top, a text entry bound to FieldData
 * in the middle, and the validation message at the bottom. The entry is stored in the inherited
 * Entry property.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;

namespace IxreVio.Tims.Views.EIS
{
    public class EisSingleLineTextField : EisFieldGenericView
    {
        /// <summary>
        /// maxLength sets the entry's MaxCharacters, and a null value is passed through unchanged.
        /// Unlike the numeric fields, no behavior type or decimal places are set here.
        /// </summary>
        public EisSingleLineTextField(int? maxLength)
        {
            var fieldLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Style = GetLabelStyle()
            };

            fieldLabel.SetBinding(Label.TextProperty, path: "Label");

            Entry = new CUEntry
            {
                MaxCharacters = maxLength
            };

            // The text binds two-way by default with no converter, so FieldData gets the entry's
            // text as typed.
            Entry.SetBinding(Entry.TextProperty, path: "FieldData");

            // The header and entry rows size to their content, and the star row holds the
            // validation message.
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
                .AddChild(Entry, 1)
                .AddChild(new EisValidationMessage(), 2);

            Content = layout;
        }
    }
}
