/*
 * Wraps any inner view of type TInnerView in a centered 3x3 grid that shows a colored flash when
 * tapped and then runs a bound command. Assigning ViewContent, directly or as XAML content,
 * rebuilds the whole layout: it clears the children, makes a full-size overlay BoxView and a new
 * tap recognizer, and places the inner view in the cell given by the InnerView* properties. While
 * a tap is being handled, the handler is detached, which blocks further taps through the
 * animation, the command and a 500 ms cool-down.
 */
using System.Threading.Tasks;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// Because of ContentProperty, content nested inside the element in XAML is assigned to
    /// ViewContent, and that assignment triggers the build.
    /// </summary>
    [ContentProperty(nameof(ViewContent))]
    public class ClickableView<TInnerView> : Grid where TInnerView : View
    {
        /// <summary>
        /// The color is read only when the view is built, so a change made afterwards affects only
        /// the next rebuild.
        /// </summary>
        public static readonly BindableProperty AnimateColorProperty = BindableProperty.Create(
            "AnimateColor",
            typeof(Color),
            typeof(ClickableView<TInnerView>),
            AppColors.GrayVeryLight,
            BindingMode.TwoWay);

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(
            "CommandParameter",
            typeof(object),
            typeof(ClickableView<TInnerView>),
            default(object),
            BindingMode.TwoWay);

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(
            "Command",
            typeof(RelayCommand),
            typeof(ClickableView<TInnerView>),
            default(RelayCommand),
            BindingMode.TwoWay,
            propertyChanged: _CommandChanged);

        public static readonly BindableProperty ExtendedCommandProperty = BindableProperty.Create(
            "ExtendedCommand",
            typeof(RelayCommand<object>),
            typeof(ClickableView<TInnerView>),
            default(RelayCommand<object>),
            BindingMode.TwoWay,
            propertyChanged: _ExtendedCommandChanged);

        /// <summary>
        /// A row or column of -1 and a span of 0 mean "not set", and the getters turn these into 1.
        /// </summary>
        private int mInnerViewColumn;
        private int mInnerViewColumnSpan;
        private int mInnerViewRow;
        private int mInnerViewRowSpan;
        private TInnerView mViewContent;
        private BoxView mBoxView;
        private TapGestureRecognizer mTapGestureRecognizer;

        public ClickableView()
        {
            mInnerViewRow = -1;
            mInnerViewColumn = -1;
        }

        public Color AnimateColor
        {
            get => (Color) GetValue(AnimateColorProperty);
            set => SetValue(AnimateColorProperty, value);
        }

        /// <summary>
        /// These two plain properties size the overlay only if both are nonzero when the view is
        /// built; otherwise the overlay fills the whole grid.
        /// </summary>
        public int AnimateHeight { get; set; }

        public int AnimateWidth { get; set; }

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

        /// <summary>
        /// Any value that is -1 or greater than 3 reads as 1, the middle Auto column. For example,
        /// an unset column (-1) gives 1, and 5 also gives 1.
        /// </summary>
        public int InnerViewColumn
        {
            get => mInnerViewColumn != -1 && mInnerViewColumn <= 3 ? mInnerViewColumn : 1;
            set => mInnerViewColumn = value;
        }

        /// <summary>
        /// A span that is 0 or greater than 3 reads as 1, so by default the inner view occupies a
        /// single cell.
        /// </summary>
        public int InnerViewColumnSpan
        {
            get => mInnerViewColumnSpan != 0 && mInnerViewColumnSpan <= 3 ? mInnerViewColumnSpan : 1;
            set => mInnerViewColumnSpan = value;
        }

        public int InnerViewRow
        {
            get => mInnerViewRow != -1 && mInnerViewRow <= 3 ? mInnerViewRow : 1;
            set => mInnerViewRow = value;
        }

        public int InnerViewRowSpan
        {
            get => mInnerViewRowSpan != 0 && mInnerViewRowSpan <= 3 ? mInnerViewRowSpan : 1;
            set => mInnerViewRowSpan = value;
        }

        /// <summary>
        /// Set the Animate* and InnerView* properties before this one, because the setter builds
        /// the layout right away using their current values.
        /// </summary>
        public TInnerView ViewContent
        {
            get => mViewContent;

            set
            {
                mViewContent = value;
                // Making the content input-transparent lets taps on it reach the grid's
                // recognizer.
                mViewContent.InputTransparent = true;
                _BuildView();
            }
        }

        /// <summary>
        /// Rebuilds the layout from scratch, so the previous overlay and content are removed on
        /// every ViewContent assignment.
        /// </summary>
        private void _BuildView()
        {
            Children.Clear();

            // Star rows and columns around an Auto middle center the inner view when it sits in
            // cell (1,1), its default.
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                new RowDefinition {Height = GridLength.Auto},
                new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
            };

            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition {Width = GridLength.Auto},
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
            };

            mBoxView = new BoxView
            {
                BackgroundColor = AnimateColor,
                Opacity = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                InputTransparent = true
            };

            if (AnimateHeight != 0 && AnimateWidth != 0)
            {
                mBoxView.WidthRequest = System.Convert.ToDouble(AnimateWidth);
                mBoxView.HeightRequest = System.Convert.ToDouble(AnimateHeight);
            }

            // The old recognizer is detached from the handler first, so a repeated build does not
            // make one tap run the handler twice.
            if (mTapGestureRecognizer != null)
            {
                mTapGestureRecognizer.Tapped -= _HandleTapGesture;
            }

            mTapGestureRecognizer = new TapGestureRecognizer();
            mTapGestureRecognizer.Tapped += _HandleTapGesture;

            GestureRecognizers.Add(mTapGestureRecognizer);

            // The overlay spans all nine cells and is added first, so it is drawn beneath the
            // content.
            this.AddChild(mBoxView, 0, 0, 3, 3);
            this.AddChild(mViewContent, InnerViewRow, InnerViewColumn, InnerViewRowSpan, InnerViewColumnSpan);
        }

        private static void _CommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var clickableView = bindable as ClickableView<TInnerView>;
            var command = newValue as RelayCommand;

            if (clickableView != null)
            {
                clickableView.Command = command;
            }
        }

        private static void _ExtendedCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var clickableView = bindable as ClickableView<TInnerView>;
            var extendedCommand = newValue as RelayCommand<object>;

            if (clickableView != null)
            {
                clickableView.ExtendedCommand = extendedCommand;
            }
        }

        /// <summary>
        /// The handler must run only after _BuildView has created mBoxView and
        /// mTapGestureRecognizer; it is attached only inside _BuildView, which guarantees this.
        /// </summary>
        private async void _HandleTapGesture(object sender, System.EventArgs args)
        {
            // Detaching the handler makes further taps do nothing until the finally block
            // reattaches it.
            mTapGestureRecognizer.Tapped -= _HandleTapGesture;

            try
            {
                await mBoxView.FadeTo(1.0, 50, Easing.Linear);
                await mBoxView.FadeTo(0.0, 50, Easing.Linear);

                // ExtendedCommand runs only with a non-null CommandParameter and a true
                // CanExecute; otherwise Command runs with a null argument if it can execute.
                if (ExtendedCommand != null && CommandParameter != null && ExtendedCommand.CanExecute(CommandParameter))
                {
                    ExtendedCommand.Execute(CommandParameter);
                }
                else if (Command != null && Command.CanExecute(null))
                {
                    Command.Execute(null);
                }

                // After the command, taps stay blocked for another 500 ms, so a quick double tap
                // cannot run the command twice.
                await Task.Delay(500);
            }
            finally
            {
                // The reattach sits in finally, so the view becomes tappable again even if an
                // animation or the command throws.
                mTapGestureRecognizer.Tapped += _HandleTapGesture;
            }
        }
    }
}
