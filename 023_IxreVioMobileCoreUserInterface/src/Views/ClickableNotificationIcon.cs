/*
 * Shows an SVG icon with a count badge over its top-right corner, as the content of a clickable
 * view. The constructor builds an absolute layout holding the image and the badge, and stores both
 * in fields. Three bindable properties, Count, ErrorState and ImageName, each have a change
 * callback. Each callback reads the property back and pushes it into the badge or the image. This
 * works only because the constructor has already created both children.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    //https://stackoverflow.com/questions/47215326/notification-badge-in-xamarin-forms
    public class ClickableNotificationIcon : ClickableView<AbsoluteLayout>
    {
        /// <summary>
        /// Created in _CreateNotificationIcon, which the constructor calls; the change callbacks
        /// write into this field and the image field without null checks.
        /// </summary>
        private Badge mBadge;

        private SvgImageAdvanced mImage;

        /// <summary>
        /// Count defaults to 0 and ErrorState to NoError; the badge is not given these defaults at
        /// construction and receives a value only when a property changes.
        /// </summary>
        public static readonly BindableProperty CountProperty = BindableProperty.Create(propertyName: nameof(Count), typeof(int), typeof(ClickableNotificationIcon), 0, propertyChanged: _CountChanged);
        public static readonly BindableProperty ErrorStateProperty = BindableProperty.Create(propertyName: nameof(ErrorState), typeof(BadgeErrorState), typeof(ClickableNotificationIcon), BadgeErrorState.NoError, propertyChanged: _OnErrorStateChanged);
        /// <summary>
        /// Defaults to null, which is also the file name the image gets in the constructor.
        /// </summary>
        public static readonly BindableProperty ImageNameProperty = BindableProperty.Create(propertyName: nameof(ImageName), typeof(string), typeof(ClickableNotificationIcon), null, propertyChanged: _ImageNameChanged);

        public ClickableNotificationIcon() => _CreateNotificationIcon();

        public int Count
        {
            get => (int) GetValue(CountProperty);
            set => SetValue(CountProperty, value);
        }

        public BadgeErrorState ErrorState
        {
            get => (BadgeErrorState) GetValue(ErrorStateProperty);
            set => SetValue(ErrorStateProperty, value);
        }

        public string ImageName
        {
            get => GetValue(ImageNameProperty)?.ToString();
            set => SetValue(ImageNameProperty, value);
        }

        /// <summary>
        /// Reads the value back through the property instead of using newvalue; after a change both
        /// hold the same value.
        /// </summary>
        private static void _CountChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is ClickableNotificationIcon clickableIcon)
                clickableIcon.mBadge.Count = clickableIcon.Count;
        }

        private void _CreateNotificationIcon()
        {
            var absoluteLayout = new AbsoluteLayout();

            // Image
            mImage = new SvgImageAdvanced
            {
                SvgFileName = ImageName,
                HeightRequest = AppStyles.DeviceIconSize30,
                WidthRequest = AppStyles.DeviceIconSize30
            };
            // With every flag proportional, the bounds (0, 0, 1, 1) make the image fill the whole
            // layout.
            AbsoluteLayout.SetLayoutBounds(mImage, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mImage, AbsoluteLayoutFlags.All);

            // Badge
            mBadge = new Badge(AppStyles.DeviceIconSize20);
            // The position is proportional, so x = 1 pins the badge to the right edge and y = 0 to
            // the top; a size of -1 is AbsoluteLayout's auto size, so the badge sizes itself.
            AbsoluteLayout.SetLayoutBounds(mBadge, new Rectangle(1, 0, -1, -1));
            AbsoluteLayout.SetLayoutFlags(mBadge, AbsoluteLayoutFlags.PositionProportional);

            // Later children draw on top, so adding the badge after the image keeps it visible
            // over the icon.
            absoluteLayout.Children.Add(mImage);
            absoluteLayout.Children.Add(mBadge);

            // Content
            ViewContent = absoluteLayout;
        }

        private static void _ImageNameChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is ClickableNotificationIcon clickableIcon)
                clickableIcon.mImage.SvgFileName = clickableIcon.ImageName;
        }

        private static void _OnErrorStateChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is ClickableNotificationIcon clickableIcon)
                clickableIcon.mBadge.ErrorState = clickableIcon.ErrorState;
        }
    }
}
