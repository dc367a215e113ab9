/*
 * Shows a small rounded color swatch for an application mode. Setting or binding
 * ApplicationModeType runs _ModeChanged, which recolors the box through
 * MenuUserInterface.ResolveApplicationModeColor.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.Tims.Models;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
    public class ApplicationModeListImageBox : BoxView
    {
        public ApplicationModeListImageBox()
        {
            CornerRadius = 5;
            HeightRequest = AppStyles.DeviceIconSize30;
            WidthRequest = AppStyles.DeviceIconSize30;
            VerticalOptions = LayoutOptions.Center;
            HorizontalOptions = LayoutOptions.Center;
        }

        /// <summary>
        /// The change callback is the only place BackgroundColor is set, so a property left at its
        /// default value never triggers a mode color.
        /// </summary>
        public static readonly BindableProperty ApplicationModeTypeProperty = BindableProperty.Create(
            nameof(ApplicationModeType), typeof (ApplicationModeType), typeof(ApplicationModeListImageBox),
            propertyChanged: _ModeChanged);

        public ApplicationModeType ApplicationModeType
        {
            get => (ApplicationModeType) GetValue(ApplicationModeTypeProperty);
            set => SetValue(ApplicationModeTypeProperty, value);
        }

        private static void _ModeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The as-cast would yield null for other types, but the callback is registered only on
            // this class's property.
            var boxView = bindable as ApplicationModeListImageBox;
            var mode = (ApplicationModeType) newValue;
            boxView.BackgroundColor = MenuUserInterface.ResolveApplicationModeColor(mode);
        }
    }
}
