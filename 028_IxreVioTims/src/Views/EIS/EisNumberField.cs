/*
 * Plain numeric field with the same three-row layout as the currency field, but with no unit
 * label, so the entry sits directly on the second row. The entry is kept in the inherited Entry
 * property and exchanges its text with FieldData.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;

namespace IxreVio.Tims.Views.EIS
{
    public class EisNumberField : EisFieldGenericView
    {
        /// <summary>
        /// decimalDigits is forwarded as the entry's DecimalPlaces, and a null value is passed
        /// through as is.
        /// </summary>
        public EisNumberField(int? decimalDigits)
        {
            var fieldLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Style = GetLabelStyle()
            };

            fieldLabel.SetBinding(Label.TextProperty, path: "Label");

            Entry = new CUEntry
            {
                CUEntryBehaviorType = CUEntryBehaviorType.Numeric,
                DecimalPlaces = decimalDigits
            };

            // No converter is used: the text binds two-way by default, so FieldData receives
            // exactly what the entry holds.
            Entry.SetBinding(Entry.TextProperty, path: "FieldData");

            // Rows, in order: the header, the entry, then the validation message in the star row
            // that takes the leftover height.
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
