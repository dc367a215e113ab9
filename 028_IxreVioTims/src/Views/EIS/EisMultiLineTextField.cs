/*
 * Multi-line text field. The label and advice button sit on top, an editor bound to FieldData in
 * the middle, and the validation message at the bottom. It uses an Editor instead of an Entry, so
 * the inherited Entry property is left null.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.Tims.Behaviors.EIS;
using Xamarin.Forms;

namespace IxreVio.Tims.Views.EIS
{
    public class EisMultiLineTextField : EisFieldGenericView
    {
        public EisMultiLineTextField(int? maxLength)
        {
            var fieldLabel = new Label
            {
                VerticalTextAlignment = TextAlignment.Center,
                Style = GetLabelStyle()
            };

            fieldLabel.SetBinding(Label.TextProperty, path: "Label");

            // Phones get a font size of 12, and every other idiom gets 16.
            var fieldEditor = new Editor
            {
                FontSize = Device.Idiom == TargetIdiom.Phone ? 12 : 16
            };
            // Editor text binds two-way by default, so edits flow back to FieldData.
            fieldEditor.SetBinding(Editor.TextProperty, path: "FieldData");
            // The validator is inserted at index 0 so that it comes ahead of any behaviors already
            // in the list. A null maxLength is handed to it unchanged.
            fieldEditor.Behaviors.Insert(0, new EisTextFieldEditorValidator
            {
                MaxLength = maxLength
            });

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
                .AddChild(fieldEditor, 1)
                .AddChild(new EisValidationMessage(), 2);

            Content = layout;
        }
    }
}
