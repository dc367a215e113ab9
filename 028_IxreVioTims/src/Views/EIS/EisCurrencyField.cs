/*
 * Money field built on a three-row grid. The first row holds the bound label and an advice button,
 * the second a "$" prefix beside a numeric entry, and the third a validation message. The entry is
 * kept in the inherited Entry property so code that holds only the base type can reach it. Its
 * text is read from and written back to FieldData on the binding context.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;

namespace IxreVio.Tims.Views.EIS
{
    public class EisCurrencyField : EisFieldGenericView
    {

        /// <summary>
        /// decimalDigits goes straight to the entry's DecimalPlaces, and a null value is passed
        /// through unchanged.
        /// </summary>
        public EisCurrencyField(int? decimalDigits)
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

            // Entry text binds two-way by default and uses no converter, so typed text flows back
            // to FieldData as is. The "$" is a separate label and is never part of the bound
            // value.
            Entry.SetBinding(Entry.TextProperty, path: "FieldData");

            // The header and input rows size to their content, and the star row holding the
            // message takes any leftover height. The trailing 0, 1 and 2 passed to AddChild match
            // these three rows.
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
                .AddChild(
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            new Label {Text = "$", VerticalTextAlignment = TextAlignment.Center},
                            Entry
                        }
                    },
                    1)
                .AddChild(new EisValidationMessage(), 2);

            Content = layout;
        }
    }
}
