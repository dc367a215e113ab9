/*
 * Adds an arrow icon to the customer criteria bar and makes the whole bar tappable; the icon's
 * visibility and rotation follow the view model's ShowToggle and ShowHide values, and a tap runs
 * the view model's TappedCommand.
 */
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Helpers;
using System;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class InteractiveCustomerCriteriaInformationBar : CustomerCriteriaInformationBar
    {
        public InteractiveCustomerCriteriaInformationBar()
        {
            // The same size is used for width and height, so the arrow stays square on every
            // device.
            double iconSize = DeviceIconSize;

            SvgImageAdvanced toggleControl = new SvgImageAdvanced
            {
                SvgFileName = "ArrowRightWhiteThin.svg",
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = iconSize,
                HeightRequest = iconSize,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(2, 0, 2, 0)
            };

            // Neither binding names a source, so both resolve against the bar's inherited
            // BindingContext; the converter turns the ShowHide value into a rotation angle.
            toggleControl.SetBinding(IsVisibleProperty, "ShowToggle");
            toggleControl.SetBinding(RotationProperty, "ShowHide", BindingMode.Default,
                new IxreVio.MobileCore.UserInterface.Converters.ShowHideToRotationConverter());
                
            MainCriteriaGrid.AddChild(toggleControl, 0, 0, 1, 1);

            var tapGestureRecognizer = new TapGestureRecognizer();
            // The recognizer is attached to the bar, not the icon, so a tap anywhere on the bar
            // runs the command.
            tapGestureRecognizer.Tapped += _GestureRecognizerTapped;
            GestureRecognizers.Add(tapGestureRecognizer);
        }

        private void _GestureRecognizerTapped(object sender, EventArgs eventArgs)
        {
            // When no command is set, a tap does nothing.
            if (mViewModel.TappedCommand != null)
            {
                ((GalaSoft.MvvmLight.Command.RelayCommand)mViewModel.TappedCommand).Execute(null);
            }
        }
    }
}
