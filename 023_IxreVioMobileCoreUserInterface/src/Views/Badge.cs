/*
 * Draws a count badge: a rounded colored box with a centered bold number, plus an SVG error icon,
 * all stacked in one Grid cell. The constructor fixes the base size and builds the three children
 * once, and the change callback of each bindable property then edits those children directly.
 * Count and ErrorState both go through _UpdateCountLabelAndErrorImage, which decides what is
 * visible, recolors the box and widens it for multi-digit counts. The other callbacks each copy
 * one value onto one child.
 */
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public class Badge : Grid
    {
        public static readonly BindableProperty BadgeColorProperty = BindableProperty.Create(
            nameof(BadgeColor),
            typeof(Color),
            typeof(Badge),
            defaultValue: AppColors.OrangeTims,
            BindingMode.TwoWay,
            propertyChanged: _BadgeColorChanged);

        public static readonly BindableProperty BadgeTextColorProperty = BindableProperty.Create(
            nameof(BadgeTextColor),
            typeof(Color),
            typeof(Badge),
            defaultValue: AppColors.White,
            BindingMode.TwoWay,
            propertyChanged: _BadgeTextColorChanged);

        public static readonly BindableProperty CountProperty = BindableProperty.Create(
            nameof(Count),
            typeof(int),
            typeof(Badge),
            defaultValue: 0,
            BindingMode.TwoWay,
            propertyChanged: _CountChanged);

        /// <summary>
        /// This default icon name is copied to the image at creation and again on each change.
        /// </summary>
        public static readonly BindableProperty ErrorImageSvgFileNameProperty = BindableProperty.Create(
            nameof(ErrorImageSvgFileName),
            typeof(string),
            typeof(Badge),
            defaultValue: "ErrorCircle.svg",
            BindingMode.TwoWay,
            propertyChanged: _ErrorImageSvgFileNameChanged);

        public static readonly BindableProperty ErrorStateProperty = BindableProperty.Create(
            nameof(ErrorState),
            typeof(BadgeErrorState),
            typeof(Badge),
            defaultValue: default(BadgeErrorState),
            BindingMode.TwoWay,
            propertyChanged: _OnErrorStateChanged);

        /// <summary>
        /// These children are built once in _CreateBadge, and the callbacks dereference them, which
        /// works because the constructor builds them before any outside change can arrive.
        /// </summary>
        private Xamarin.Forms.BoxView mCountBox;
        /// <summary>
        /// The font size is 70% of the base size, so a base of 20 gives 14.
        /// </summary>
        private readonly double mBadgeFontSize;
        /// <summary>
        /// This is the base height and width. The height never changes afterward; only the width
        /// grows with the number of digits.
        /// </summary>
        private readonly double mInitialHeightWidthRequest;
        private Xamarin.Forms.Label mCountLabel;
        private SvgImageAdvanced mErrorImage;

        public Badge(double initialHeightWidthRequest)
        {
            // The size fields and HeightRequest must be set before _CreateBadge, which reads them
            // for the font, the corner radius and the image size.
            mInitialHeightWidthRequest = initialHeightWidthRequest;
            mBadgeFontSize = 0.7 * initialHeightWidthRequest;
            HeightRequest = initialHeightWidthRequest;
            WidthRequest = initialHeightWidthRequest;
            _CreateBadge();
        }

        public Color BadgeColor
        {
            get => (Color)GetValue(BadgeColorProperty);
            set => SetValue(BadgeColorProperty, value);
        }
        public Color BadgeTextColor
        {
            get => (Color)GetValue(BadgeTextColorProperty);
            set => SetValue(BadgeTextColorProperty, value);
        }
        public int Count
        {
            get => (int)GetValue(CountProperty);
            set => SetValue(CountProperty, value);
        }
        public string ErrorImageSvgFileName
        {
            get => GetValue(ErrorImageSvgFileNameProperty)?.ToString();
            set => SetValue(ErrorImageSvgFileNameProperty, value);
        }
        public BadgeErrorState ErrorState
        {
            get => (BadgeErrorState)GetValue(ErrorStateProperty);
            set => SetValue(ErrorStateProperty, value);
        }

        private static void _BadgeColorChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is Badge badge)
            {
                badge.mCountBox.Color = badge.BadgeColor;
            }
        }


        private static void _BadgeTextColorChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is Badge badge)
            {
                badge.mCountLabel.TextColor = badge.BadgeTextColor;
            }
        }

        private static void _CountChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is Badge badge)
            {
                // The badge passes itself as both the target and the argument, so this and badge
                // are the same object inside the update.
                badge._UpdateCountLabelAndErrorImage(badge);
            }
        }

        private void _CreateBadge()
        {
            // CornerRadius is half the height, so a square badge renders as a circle and a widened
            // one as a pill.
            mCountBox = new BoxView
            {
                CornerRadius = HeightRequest / 2,
                Color = BadgeColor,
                InputTransparent=true,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };

            // The add order sets the z-order in the shared cell: the label draws above the box,
            // and the error image draws above both.
            Children.Add(mCountBox);

            mCountLabel = new Label
            {
                TextColor = BadgeTextColor,
                FontSize = mBadgeFontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                InputTransparent=true
            };

            Children.Add(mCountLabel);

            mErrorImage = new SvgImageAdvanced {
                SvgFileName = ErrorImageSvgFileName,
                HeightRequest = mInitialHeightWidthRequest,
                WidthRequest = mInitialHeightWidthRequest,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                InputTransparent=true
            };

            Children.Add(mErrorImage);

            // Applies the initial Count and ErrorState. With the default count of 0, the box and
            // the label start hidden.
            _UpdateCountLabelAndErrorImage(this);
        }

        private static void _ErrorImageSvgFileNameChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is Badge badge)
            {
                badge.mErrorImage.SvgFileName = badge.ErrorImageSvgFileName;
            }
        }

        /// <summary>
        /// Adds a third of the base width for each digit beyond the first. For example, base 20
        /// with Count 123 (3 digits) gives 20 × 1.66 = 33.2, while a single digit keeps 20.
        /// </summary>
        private double _GetWidthRequest()
        {
            int count = Count;
            int digits = count.ToString().Length;

            var width = this.mInitialHeightWidthRequest;
            if (digits > 1)
            {
                width = mInitialHeightWidthRequest * (1 + (.33 * (digits - 1)));
                if (width < mInitialHeightWidthRequest)
                {
                    width = mInitialHeightWidthRequest;
                }
            }
            return width;
        }

        private static void _OnErrorStateChanged(
            BindableObject bindable,
            object oldvalue,
            object newvalue)
        {
            if (bindable is Badge badge)
            {
                badge._UpdateCountLabelAndErrorImage(badge);
            }
        }

        /// <summary>
        /// Each call recomputes visibility, color, text and width from the current Count and
        /// ErrorState alone, so callers can run it after a change to either one.
        /// </summary>
        private void _UpdateCountLabelAndErrorImage(Badge badge)
        {
            var showCount = badge.ShowCount();
            badge.mCountBox.IsVisible = showCount;
            // ErrorWithCount keeps the count but turns the box red. Every other state uses
            // orange. This replaces any BadgeColor value whenever Count or ErrorState changes.
            badge.mCountBox.Color = (this.ErrorState == BadgeErrorState.ErrorWithCount)
                ? AppColors.Red
                : AppColors.OrangeTims;
            badge.mCountLabel.IsVisible = showCount;
            // The text is set even while hidden, so it is already current when the count shows
            // again.
            badge.mCountLabel.Text = badge.Count.ToString();
            badge.mErrorImage.IsVisible = badge.ShowErrorImage();
            // The width is only recomputed while the count is shown. While the count is hidden,
            // WidthRequest keeps its last value.
            if (showCount)
            {
                WidthRequest = _GetWidthRequest();
            }
        }

        /// <summary>
        /// The count shows only in NoError or ErrorWithCount, and only when positive. A zero or
        /// negative count hides both the box and the label.
        /// </summary>
        private bool ShowCount() => (this.ErrorState == BadgeErrorState.NoError || this.ErrorState == BadgeErrorState.ErrorWithCount) && this.Count > 0;

        /// <summary>
        /// The count and the error image never show together, because ShowCount excludes the ErrorWithNoCount
        /// state.
        /// </summary>
        private bool ShowErrorImage() => this.ErrorState == BadgeErrorState.ErrorWithNoCount;
    }
}
