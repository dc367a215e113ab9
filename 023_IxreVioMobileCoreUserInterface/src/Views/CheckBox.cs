/*
 * Builds a tappable check box from two SVG images and a label laid out horizontally. Both images
 * are children, and their visibility is bound to Checked, one through an inverting converter, so
 * one image shows at a time. Tapping flips Checked when CanToggle allows it. The image size and
 * label style follow their properties through change callbacks that edit the children directly.
 */
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Converters;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public class CheckBox : StackLayout
    {
        /// <summary>
        /// When this is false, taps leave Checked unchanged, but code and bindings can still set
        /// it.
        /// </summary>
        public static readonly BindableProperty CanToggleProperty = BindableProperty.Create(
            nameof(CanToggle),
            typeof(bool),
            typeof(CheckBox),
            defaultValue: true);

        /// <summary>
        /// Declared without a binding mode, so it uses the default one-way mode.
        /// </summary>
        public static readonly BindableProperty CheckedProperty = BindableProperty.Create(
            nameof(Checked),
            typeof(bool),
            typeof(CheckBox),
            defaultValue: false);

        /// <summary>
        /// Width and height are applied to both images at construction and, through callbacks, on
        /// each later change.
        /// </summary>
        public static readonly BindableProperty ImageHeightProperty = BindableProperty.Create(
            nameof(ImageHeight),
            typeof(double),
            typeof(CheckBox),
            defaultValue: AppStyles.DeviceIconSize15,
            BindingMode.TwoWay,
            propertyChanged: _ImageHeightPropertyChanged);

        public static readonly BindableProperty ImageWidthProperty = BindableProperty.Create(
            nameof(ImageWidth),
            typeof(double),
            typeof(CheckBox),
            defaultValue: AppStyles.DeviceIconSize15,
            BindingMode.TwoWay,
            propertyChanged: _ImageWidthPropertyChanged);

        /// <summary>
        /// The label takes this style at construction and again whenever it changes.
        /// </summary>
        public static readonly BindableProperty LabelStyleProperty = BindableProperty.Create(
            nameof(LabelStyle),
            typeof(Style),
            typeof(CheckBox),
            defaultValue: AppStyles.Size12TextStyle,
            BindingMode.TwoWay,
            propertyChanged: _LabelStylePropertyChanged);

        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text),
            typeof(string),
            typeof(CheckBox),
            defaultValue: "Radio Button",
            BindingMode.TwoWay);

        private readonly Label mLabel;
        private readonly SvgImageAdvanced mCheckedImage;
        private readonly SvgImageAdvanced mUncheckedImage;

        public CheckBox()
        {
            // The style is read inside the constructor, so the label starts with the default style
            // until LabelStyle changes.
            mLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Style = LabelStyle
            };

            // The binding source is this control rather than the inherited BindingContext, so the
            // label text follows Text even when the page sets another context.
            mLabel.SetBinding(Label.TextProperty, new Binding(nameof(Text), source: this));

            mUncheckedImage = new SvgImageAdvanced
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = ImageHeight,
                WidthRequest = ImageWidth,
                SvgFileName = "CheckBoxOutline.svg",
                Margin = new Thickness(
                    0, 1,
                    0, 0)
            };

            // The inverted binding makes this image visible exactly when Checked is false.
            mUncheckedImage.SetBinding(
                IsVisibleProperty,
                new Binding(nameof(Checked),
                    source: this,
                    converter: new InvertedBooleanConverter()));

            mCheckedImage = new SvgImageAdvanced
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = ImageHeight,
                WidthRequest = ImageWidth,
                SvgFileName = "CheckBox.svg",
                Margin = new Thickness(
                    0, 1,
                    0, 0)
            };

            // The direct binding makes this image visible when Checked is true. Because a
            // StackLayout gives no space to a hidden child, the two images swap in the same spot.
            mCheckedImage.SetBinding(IsVisibleProperty, new Binding(nameof(Checked), source: this));

            Spacing = 5;
            Orientation = StackOrientation.Horizontal;
            VerticalOptions = LayoutOptions.Center;
            HorizontalOptions = LayoutOptions.Start;
            // The child order places the image to the left of the label.
            Children.Add(mUncheckedImage);
            Children.Add(mCheckedImage);
            Children.Add(mLabel);
            // A tap recognized on the layout flips Checked, and CanToggle is checked at the moment
            // of the tap.
            GestureRecognizers.Add(
                new TapGestureRecognizer
                {
                    Command = new Command(() =>
                        {
                            if (this.CanToggle)
                            {
                                Checked = !Checked;
                            }
                        })
                });            
        }

        public bool CanToggle
        {
            get => (bool)GetValue(CanToggleProperty);
            set => SetValue(CanToggleProperty, value);
        }
        public bool Checked
        {
            get => (bool)GetValue(CheckedProperty);
            set => SetValue(CheckedProperty, value);
        }
        public double ImageHeight
        {
            get => (double)GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }
        public double ImageWidth
        {
            get => (double)GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }
        public Style LabelStyle
        {
            get => (Style)GetValue(LabelStyleProperty);
            set => SetValue(LabelStyleProperty, value);
        }
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// The null checks skip the update when the images do not exist yet. Otherwise both images
        /// get the same value, so switching state keeps the size.
        /// </summary>
        private static void _ImageHeightPropertyChanged(
            BindableObject bindable,
            object oldValue,
            object newValue)
        {
            if (bindable is CheckBox checkBox && checkBox?.mUncheckedImage != null && checkBox.mCheckedImage != null)
            {
                var value = (double)newValue;
                checkBox.mCheckedImage.HeightRequest = value;
                checkBox.mUncheckedImage.HeightRequest = value;
            }
        }

        /// <summary>
        /// Does for WidthRequest what the height callback does for HeightRequest, on both images.
        /// </summary>
        private static void _ImageWidthPropertyChanged(
            BindableObject bindable,
            object oldValue,
            object newValue)
        {
            if (bindable is CheckBox checkBox && checkBox?.mUncheckedImage != null && checkBox.mCheckedImage != null)
            {
                var value = (double)newValue;
                checkBox.mCheckedImage.WidthRequest = value;
                checkBox.mUncheckedImage.WidthRequest = value;
            }
        }

        /// <summary>
        /// Replaces the label style, and a null value is passed straight through to the label.
        /// </summary>
        private static void _LabelStylePropertyChanged(
            BindableObject bindable,
            object oldValue,
            object newValue)
        {
            if (bindable is CheckBox checkBox && checkBox?.mLabel != null)
            {
                checkBox.mLabel.Style = (Style)newValue;
            }
        }
    }
}
