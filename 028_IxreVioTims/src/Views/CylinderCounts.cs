/*
 * Builds a light-gray padded grid with two counts side by side, each a label centred over a
 * rounded white box, optionally under a heading bound to GenericInformation. Both constructors
 * first call _Initialize for the shared padding, colour, auto row and two equal columns. The
 * parameterless one then drops the columns and shows only the heading. No binding sets a source,
 * so each resolves against the BindingContext the grid inherits.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class CylinderCounts : Grid
    {
        public CylinderCounts()
        {
            _Initialize();
            // Replacing the two star columns leaves one implicit column, so the heading alone
            // fills the width.
            ColumnDefinitions = new ColumnDefinitionCollection();
            this.AddChild(_CreateGenericInfoLabel(), 0, 0);
        }

        public CylinderCounts(bool hasGenericInformation, string successCountBinding)
        {
            _Initialize();

            if (hasGenericInformation)
            {
                // A second auto row lets the heading sit above the counts, which move down to row
                // index 1.
                RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                this.AddChild(_CreateGenericInfoLabel(), 0, 0, 1, 2);
            }

            var aRow = hasGenericInformation ? 1 : 0;

            // Each box is added before its label, so the later label is drawn on top of it.
            this.AddChild(_BuildWhiteBoxView(), aRow, 0);
            // The left count binds to the caller's path, while the right count always binds to
            // ScanCount.
            this.AddChild(_BuildLabel(successCountBinding), aRow, 0);

            this.AddChild(_BuildWhiteBoxView(), aRow, 1);
            this.AddChild(_BuildLabel("ScanCount"), aRow, 1);

        }


        private Label _BuildLabel(string binding)
        {
            var aLabel = new Label {
                Style = AppStyles.Size15TextStyle,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.NoWrap
        };

             aLabel.SetBinding(Label.TextProperty, new Binding(binding));

            return aLabel;
        }

        private BoxView _BuildWhiteBoxView()
        {

            var aWhiteBoxView = new BoxView
            {
                CornerRadius = 30,
                Color = AppColors.White,
                Margin = new Thickness(5)
            };

            return aWhiteBoxView;

        }

        private Label _CreateGenericInfoLabel()
        {
            var aGenericInformationLabel = new Label
            {
                Style = AppStyles.Size15TextStyle,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            aGenericInformationLabel.SetBinding(Label.TextProperty, new Binding("GenericInformation"));

            return aGenericInformationLabel;
        }

        private void _Initialize()
        {
            Padding = new Thickness(3);
            BackgroundColor = AppColors.GrayLight;

            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition
                {
                    Height = new GridLength(1, GridUnitType.Auto)
                }
            };

            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition
                {
                    // Both columns are 1 star, so they split the width left after padding; e.g.
                    // 300 wide minus 3 on each side gives 147 each.
                    Width = new GridLength(1, GridUnitType.Star)
                },
                new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                }
            };
        }
    }
}
