/*
 * Percentage field with the same layout as the other numeric fields, plus a "%" suffix after the
 * entry on the second row and a validation message on the third. Unlike the number field, its text
 * passes through DecimalFractionToPercentConverter in both directions between FieldData and the
 * entry.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.Converters;
using Xamarin.Forms;

namespace IxreVio.Tims.Views.EIS
{
    public class EisPercentageField : EisFieldGenericView
    {
        /// <summary>
        /// The same decimalDigits value sets both the entry's DecimalPlaces and the converter's
        /// DecimalDigits, so the two work to one precision. A null value is passed to both.
        /// </summary>
        public EisPercentageField(int? decimalDigits)
        {
            var fieldLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Style = GetLabelStyle()
            };

            fieldLabel.SetBinding(Label.TextProperty, path: "Label");

            Entry = new CUEntry
            {
                CUEntryBehaviorType = MobileCore.Models.Enums.CUEntryBehaviorType.Numeric,
                DecimalPlaces = decimalDigits
            };

            // TwoWay is stated explicitly so that edits return to FieldData through the
            // converter's ConvertBack, and not only from FieldData to the entry.
            Entry.SetBinding(Entry.TextProperty, path: "FieldData", mode: BindingMode.TwoWay,
                converter: new DecimalFractionToPercentConverter { DecimalDigits = decimalDigits });

            // The "%" sign is its own label placed after the entry, so it never enters the bound
            // text.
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
                            Entry,
                            new Label {Text = "%", VerticalTextAlignment = TextAlignment.Center},
                        }
                    },
                    1)
                .AddChild(new EisValidationMessage(), 2);

            Content = layout;
        }
    }
}
