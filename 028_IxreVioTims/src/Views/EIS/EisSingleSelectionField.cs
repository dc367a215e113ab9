/*
 * Drop-down field. The picker lists FieldValueList from the binding context, shows each item's
 * Description, and writes the chosen item to FieldDataListItem. The label and advice button sit
 * above it and a validation message below. No Entry is created.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;

namespace IxreVio.Tims.Views.EIS
{
    public class EisSingleSelectionField : EisFieldGenericView
    {
        public EisSingleSelectionField()
        {
            var fieldLabel = new Label
            {
                Style = GetLabelStyle()
            };
            fieldLabel.SetBinding(Label.TextProperty, path: "Label");

            var picker = new PlainBindablePicker();

            // The picker's title reuses the same Label text that is shown above it.
            picker.SetBinding(Picker.TitleProperty, path: "Label");
            picker.SetBinding(Picker.ItemsSourceProperty, path: "FieldValueList");
            // SelectedItem binds two-way by default, so the selected item object itself, not its
            // description, goes back to FieldDataListItem.
            picker.SetBinding(Picker.SelectedItemProperty, path: "FieldDataListItem");
            // This binding resolves against each list item, not against the field's binding
            // context.
            picker.ItemDisplayBinding = new Binding("Description");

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
               .AddChild(picker, 1)
               .AddChild(new EisValidationMessage(), 2);

            Content = layout;
        }
    }
}
