/*
 * Builds a tappable row that shows a prompt label on the left and a thin right-arrow icon on the
 * right, for use as a navigation entry. The constructor configures the inherited clickable
 * behaviour, binds its command by path name, assembles a two-column grid and hands it to the base
 * view as content.
 */
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class RightArrowClickableView : ClickableView<Grid>
    {
        #region Constructors

        public RightArrowClickableView(string prompt, string command)
        {
            InnerViewColumn = 0;
            InnerViewColumnSpan = 3;
            AnimateColor = AppColors.GrayVeryLight;
            // The command argument is a binding path resolved against the BindingContext, not a
            // command object, so taps run whatever command that property holds.
            SetBinding(CommandProperty, new Binding(command));

            // The star column gives the prompt all leftover width while the auto column stays just
            // wide enough for the icon.
            var grid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };

            PromptLabel = new Label
            {
                Text = prompt,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5, 0, 0, 5)
            };

            grid.AddChild(PromptLabel, 0, 0, 1, 1);

            grid.AddChild(new SvgImageAdvanced
            {
                SvgFileName = "ArrowRightBlackThin.svg",
                ImageHeightWidth = AppStyles.DeviceIconSize15,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0, 0, 5, 5)
            }, 0, 1, 1, 1);

            ViewContent = grid;
        }

        #endregion

        #region Peroperties

        /// <summary>
        /// Public so callers can restyle or change the prompt after construction.
        /// </summary>
        public Label PromptLabel { get; set; }

        #endregion
    }
}
