/*
 * Turns an SVG image into a tappable button that flashes a gray overlay and then runs a bound
 * command. The constructor builds a one-cell grid holding a transparent BoxView beneath a centered
 * SvgImageAdvanced, and attaches a single tap recognizer to the grid itself. The bindable property
 * callbacks push later size and file-name changes into those two children. While a tap is being
 * handled, a busy flag makes further taps do nothing, and the disabled state both blocks taps and
 * dims the view.
 */
using System.Runtime.CompilerServices;
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

// ReSharper disable once CheckNamespace
namespace IxreVio.MobileCore.UserInterface.Views
{
    public class ClickableSvgImageView : Grid
    {
        public ClickableSvgImageView()
        {
            // The single Auto row and column make the grid as big as its largest child, and the
            // overlay and the image share that one cell.
            RowDefinitions.Add(
                new RowDefinition
                {
                    Height = new GridLength(1.0, GridUnitType.Auto)
                });
            ColumnDefinitions.Add(
                new ColumnDefinition
                {
                    Width = new GridLength(1.0, GridUnitType.Auto)
                });

            RowSpacing = 0;
            ColumnSpacing = 0;

            // This is a plain property rather than a bindable one, so it can only be switched off
            // from code or a XAML attribute, never through a binding.
            AnimateOnTap = true;

            var tapGestureRecognizer = new TapGestureRecognizer();

            // Both children are InputTransparent, so every tap on the image or the overlay reaches
            // this recognizer on the grid.
            tapGestureRecognizer.Tapped += async (sender, args) =>
            { 
                // The flag is set before the first await, so a second tap during the fade finds it
                // true and is ignored until the first tap has finished.
                if (mIsBusy == false && IsEnabled)
                {
                    mIsBusy = true;

                    if (AnimateOnTap)
                    {
                        // Two 50 ms fades give a flash of about 100 ms, and the command only runs
                        // after it has ended.
                        await BoxView.FadeTo(1.0, 50, Easing.CubicInOut);
                        await BoxView.FadeTo(0.0, 50, Easing.CubicInOut);
                    }

                    // ExtendedCommand wins only if it and CommandParameter are both set and it can
                    // execute; otherwise the plain Command runs with a null argument. For example,
                    // an ExtendedCommand whose CanExecute returns false falls back to Command if
                    // one is bound.
                    if (ExtendedCommand != null && CommandParameter != null && ExtendedCommand.CanExecute(CommandParameter))
                    {
                        ExtendedCommand.Execute(CommandParameter);
                    }
                    else if (Command != null && Command.CanExecute(null))
                    {
                        Command.Execute(null);
                    }

                    mIsBusy = false;
                }
            };
            
            GestureRecognizers.Add(tapGestureRecognizer);

            // The size is read once, from the property values current at construction, and only
            // the AnimationPadding callback recomputes it later. For example, an ImageHeight of 24
            // with an AnimationPadding of 8 gives a 32-high box.
            BoxView = new BoxView
            {
                HeightRequest = ImageHeight + AnimationPadding,
                WidthRequest = ImageWidth + AnimationPadding,
                BackgroundColor = AppColors.GrayVeryLight,
                Opacity = 0,
                InputTransparent = true
            };

            // The image and the overlay start from the same ImageHeight and ImageWidth, so the
            // padding is the only difference between their sizes.
            SvgImage = new SvgImageAdvanced
            {
                HeightRequest = ImageHeight,
                WidthRequest = ImageWidth,
                InputTransparent = true
            };

            // The stack centers the image inside the cell, so the larger overlay extends by half
            // the padding on each side.
            var stackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children =
                {
                    SvgImage
                }
            };

            // The overlay is added first, so it is drawn beneath the image and its flash shows
            // around the icon's edges.
            this.AddChild(BoxView, 0, 0, 1, 1);
            this.AddChild(stackLayout, 0, 0, 1, 1);
        }

        /// <summary>
        /// Extra size added to both dimensions of the flash overlay; it defaults to 0, which makes
        /// the overlay exactly the image size.
        /// </summary>
        public static readonly BindableProperty AnimationPaddingProperty = BindableProperty.Create(
            "AnimationPadding",
            typeof(double),
            typeof(ClickableSvgImageView),
            default(double),
            BindingMode.TwoWay,
            propertyChanged: _AnimationPaddingChanged);

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
            "CommandParameter",
            typeof(object),
            typeof(ClickableSvgImageView),
            default(object),
            BindingMode.TwoWay);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            "Command",
            typeof(RelayCommand),
            typeof(ClickableSvgImageView),
            default(RelayCommand),
            BindingMode.TwoWay,
            propertyChanged: _CommandChanged);

        public static readonly BindableProperty ExtendedCommandProperty = BindableProperty.Create(
            "ExtendedCommand",
            typeof(RelayCommand<object>),
            typeof(ClickableSvgImageView),
            default(RelayCommand<object>),
            BindingMode.TwoWay,
            propertyChanged: _ExtendedCommandChanged);

        /// <summary>
        /// All three size properties default to AppStyles.DeviceIconSize15.
        /// </summary>
        public static readonly BindableProperty ImageHeightProperty = BindableProperty.Create(
            "ImageHeight",
            typeof(double),
            typeof(ClickableSvgImageView),
            AppStyles.DeviceIconSize15,
            BindingMode.TwoWay,
            propertyChanged: _ImageHeightChanged);

        /// <summary>
        /// A shortcut that sets the image's height and width to the same value; it writes to
        /// SvgImage directly and leaves ImageHeight and ImageWidth unchanged.
        /// </summary>
        public static readonly BindableProperty ImageHeightWidthProperty = BindableProperty.Create(
            "ImageHeightWidth",
            typeof(double),
            typeof(ClickableSvgImageView),
            AppStyles.DeviceIconSize15,
            BindingMode.TwoWay,
            propertyChanged: _OnImageHeightWidthPropertyChanged);

        public static readonly BindableProperty ImageWidthProperty = BindableProperty.Create(
            "ImageWidth",
            typeof(double),
            typeof(ClickableSvgImageView),
            AppStyles.DeviceIconSize15,
            BindingMode.TwoWay,
            propertyChanged: _ImageWidthChanged);

        /// <summary>
        /// The file name is passed to SvgImage, which does the actual loading and drawing.
        /// </summary>
        public static readonly BindableProperty SvgFileNameProperty = BindableProperty.Create(
            "SvgFileName",
            typeof(string),
            typeof(ClickableSvgImageView),
            null,
            BindingMode.TwoWay,
            propertyChanged: _SvgFileNameChanged);

        /// <summary>
        /// True while a tap's animation and command are in progress.
        /// </summary>
        private bool mIsBusy;

        public bool AnimateOnTap { get; set; }

        public double AnimationPadding
        {
            get => (double) GetValue(AnimationPaddingProperty);
            set => SetValue(AnimationPaddingProperty, value);
        }

        public BoxView BoxView { get; set; }

        public RelayCommand Command
        {
            get => (RelayCommand) GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public RelayCommand<object> ExtendedCommand
        {
            get => (RelayCommand<object>) GetValue(ExtendedCommandProperty);
            set => SetValue(ExtendedCommandProperty, value);
        }

        public double ImageHeight
        {
            get => (double) GetValue(ImageHeightProperty);
            set => SetValue(ImageHeightProperty, value);
        }

        public double ImageHeightWidth
        {
            get => (double) GetValue(ImageHeightWidthProperty);
            set => SetValue(ImageHeightWidthProperty, value);
        }

        public double ImageWidth
        {
            get => (double) GetValue(ImageWidthProperty);
            set => SetValue(ImageWidthProperty, value);
        }

        public string SvgFileName
        {
            // Returns null when no value has been set, because of the null-conditional.
            get => GetValue(SvgFileNameProperty)?.ToString();
            set => SetValue(SvgFileNameProperty, value);
        }

        public SvgImageAdvanced SvgImage { get; set; }

        /// <summary>
        /// The overlay's size is rebuilt from the current image size. For example, changing the
        /// padding to 6 with a 20-wide image makes the overlay 26 wide.
        /// </summary>
        private static void _AnimationPaddingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ClickableSvgImageView clickableSvgImageView)
            {
                var boxView = clickableSvgImageView.BoxView;
                var value = (double) newValue;

                boxView.HeightRequest = clickableSvgImageView.ImageHeight + value;
                boxView.WidthRequest = clickableSvgImageView.ImageWidth + value;
            }
        }

        private static void _CommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ClickableSvgImageView clickableSvgImageView)
            {
                clickableSvgImageView.Command = newValue as RelayCommand;
            }
        }

        private static void _ExtendedCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ClickableSvgImageView clickableSvgImageView)
            {
                clickableSvgImageView.ExtendedCommand = newValue as RelayCommand<object>;
            }
        }

        /// <summary>
        /// This resizes only the image; the overlay keeps its earlier size until AnimationPadding
        /// changes again.
        /// </summary>
        private static void _ImageHeightChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is ClickableSvgImageView clickableSvgImageView)
            {
                clickableSvgImageView.SvgImage.HeightRequest = (double) newvalue;
            }
        }

        private static void _ImageWidthChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is ClickableSvgImageView clickableSvgImageView)
            {
                clickableSvgImageView.SvgImage.WidthRequest = (double) newvalue;
            }
        }

        private static void _OnImageHeightWidthPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            if (bindable is ClickableSvgImageView clickableSvgImageView)
            {
                clickableSvgImageView.SvgImage.HeightRequest = (double) newvalue;
                clickableSvgImageView.SvgImage.WidthRequest = (double) newvalue;
            }
        }

        /// <summary>
        /// A null value is passed through as null, clearing the image's file name.
        /// </summary>
        private static void _SvgFileNameChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ClickableSvgImageView clickableSvgImageView)
            {
                clickableSvgImageView.SvgImage.SvgFileName = newValue?.ToString();
            }
        }

        /// <summary>
        /// When IsEnabled changes, the view is dimmed to half opacity or restored. This works
        /// alongside the IsEnabled check in the tap handler.
        /// </summary>
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if (propertyName == nameof(IsEnabled))
            {
                Opacity = IsEnabled ? 1.0 : 0.5;
            }
        }
    }
}
