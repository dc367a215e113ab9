/*
 * Shows a text label inside a Grid and runs commands on tap, each wrapped in a background-colour
 * press animation. The visible Label is never kept: Rebuild discards all children and all row and
 * column definitions, then creates a new Label from the current Text, TextColor, LabelStyle and
 * CenterLabel. Every change to those four goes through Rebuild. Because Rebuild runs only on a
 * change, an instance whose values all stay at their defaults has no child until Rebuild is
 * called. One tap can run both Command and ExtendedCommand.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// A button that shows up as a flat button with text
    /// </summary>
    public class ClickableLabel : Grid
    {
        /// <summary>
        /// A plain field, not a bindable property. It is written only through CenterLabel, which
        /// rebuilds when the value changes.
        /// </summary>
        private bool mCenterLabel;
        /// <summary>
        /// Like mCenterLabel, a plain field whose setter rebuilds on change. It is applied as the
        /// new Label's Style.
        /// </summary>
        private Style mLabelStyle;

        #region Properties

        /// <summary>
        /// Passed only to ExtendedCommand; Command always executes with null.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter),
                            typeof(object),
                            typeof(ClickableLabel),
                            null,
                            BindingMode.TwoWay);

        /// <summary>
        /// The default is a RelayCommand whose action does nothing, so Command is non-null unless
        /// explicitly set to null. With nothing bound, a tap still passes CanExecute and plays the
        /// animation around the empty action.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command),
                typeof(RelayCommand),
                typeof(ClickableLabel),
                new RelayCommand(
                    delegate { }, false),
                BindingMode.TwoWay);

        /// <summary>
        /// Same kind of default as Command: an action that ignores its argument.
        /// </summary>
        public static readonly BindableProperty ExtendedCommandProperty =
            BindableProperty.Create(nameof(ExtendedCommand),
                typeof(RelayCommand<object>),
                typeof(ClickableLabel),
                new RelayCommand<object>(x => { }, false),
                BindingMode.TwoWay);

        /// <summary>
        /// Defaults to AppColors.Black. Any change rebuilds the label so the new colour is copied
        /// into it.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor),
                                    typeof(Color),
                                    typeof(ClickableLabel),
                                    AppColors.Black,
                                    BindingMode.TwoWay, propertyChanged: _TextColorChanged);

        /// <summary>
        /// Text of the label
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text),
                                    typeof(string),
                                    typeof(ClickableLabel),
                                    string.Empty,
                                    BindingMode.TwoWay, propertyChanged: _TextChanged);

        /// <summary>
        /// Assigning the current value again skips Rebuild.
        /// </summary>
        public bool CenterLabel
        {
            get
            {
                return mCenterLabel;
            }
            set
            {
                if (mCenterLabel != value)
                {
                    mCenterLabel = value;
                    Rebuild();
                }
            }
        }

        public RelayCommand Command
        {
            get
            {
                return (RelayCommand)GetValue(CommandProperty);
            }

            set
            {
                SetValue(CommandProperty, value);
            }
        }

        /// <summary>
        /// Parameter used with ExtendedCommand
        /// </summary>
        public object CommandParameter
        {
            get
            {
                return GetValue(CommandParameterProperty);
            }

            set
            {
                SetValue(CommandParameterProperty, value);
            }
        }

        public RelayCommand<object> ExtendedCommand
        {
            get
            {
                return (RelayCommand<object>)GetValue(ExtendedCommandProperty);
            }

            set
            {
                SetValue(ExtendedCommandProperty, value);
            }
        }

        public Style LabelStyle
        {
            get
            {
                return mLabelStyle;
            }

            set
            {
                if (mLabelStyle != value)
                {
                    mLabelStyle = value;
                    Rebuild();
                }
            }
        }

        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }

            set
            {
                SetValue(TextProperty, value);
            }
        }

        public Color TextColor
        {
            get
            {
                return (Color)GetValue(TextColorProperty);
            }

            set
            {
                SetValue(TextColorProperty, value);
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public ClickableLabel()
            : base()
        {
            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += _OnItemTapped;
            GestureRecognizers.Add(tapGesture);
            Padding = new Thickness(2);
        }

        #endregion Constructor

        #region Instance Methods

        /// <summary>
        /// Clearing the children and both definition collections first means each call leaves
        /// exactly one Label in the grid. Without this, labels would stack up across calls.
        /// </summary>
        public void Rebuild()
        {
            Children.Clear();
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();

            // Centring uses three rows sized star, auto, star. The two equal star rows split the
            // leftover height, which keeps the auto row holding the label in the vertical middle.
            // The single auto column sizes to the label.
            if (CenterLabel)
            {
                RowDefinitionCollection rowDefinitionCollection = new RowDefinitionCollection();
                rowDefinitionCollection.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                rowDefinitionCollection.Add(new RowDefinition { Height = GridLength.Auto });
                rowDefinitionCollection.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                RowDefinitions = rowDefinitionCollection;

                ColumnDefinitionCollection columnDefinitionCollection = new ColumnDefinitionCollection();
                columnDefinitionCollection.Add(new ColumnDefinition { Width = GridLength.Auto });
                ColumnDefinitions = columnDefinitionCollection;
            }

            // TextColor is set directly alongside Style. In Xamarin.Forms, a value set directly on
            // the Label takes precedence over a setter for the same property in LabelStyle.
            Label textLabel = new Label { Text = Text, HorizontalOptions = LayoutOptions.Center, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.Center, TextColor = TextColor, Style = LabelStyle };
            // Column 0 and the row from _GetLabelRow match the definitions built above.
            this.AddChild(textLabel, _GetLabelRow(), 0);
        }

        /// <summary>
        /// Returns 1, the middle auto row, when CenterLabel is set. Otherwise it returns 0, since
        /// no row definitions exist.
        /// </summary>
        private int _GetLabelRow()
        {
            if (!CenterLabel)
                return 0;
            else
                return 1;
        }

        /// <summary>
        /// The two blocks are checked independently. When Command and ExtendedCommand can both
        /// execute, one tap starts two animations and runs both commands. Command's CanExecute
        /// receives the EventArgs, while its Execute gets null.
        /// </summary>
        private void _OnItemTapped(object sender, System.EventArgs eventArgs)
        {
            ClickableLabel clickableLabel = sender as ClickableLabel;

            if (Command != null && Command.CanExecute(eventArgs) && clickableLabel != null)
            {
                // Execute is deferred into the action handed to AnimateBackgroundColorOnPress, so
                // the command runs when that helper invokes the action rather than at this point.
                clickableLabel.AnimateBackgroundColorOnPress(new System.Action(() => { Command.Execute(null); }));
            }

            if (ExtendedCommand != null && ExtendedCommand.CanExecute(CommandParameter) && clickableLabel != null)
            {
                clickableLabel.AnimateBackgroundColorOnPress(new System.Action(() => { ExtendedCommand.Execute(CommandParameter); }));
            }
        }

        /// <summary>
        /// Writes the new text back through Text and then rebuilds. The Label created by Rebuild
        /// only copies Text at creation and is not bound to it.
        /// </summary>
        private static void _TextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ClickableLabel label = bindable as ClickableLabel;

            if (label != null)
            {
                label.Text = (string)newValue;
                label.Rebuild();
            }
        }

        /// <summary>
        /// Same steps as _TextChanged, applied to the colour. The cast to Color relies on the
        /// property being declared with type Color.
        /// </summary>
        private static void _TextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ClickableLabel label = bindable as ClickableLabel;

            if (label != null)
            {
                label.TextColor = (Color)newValue;
                label.Rebuild();
            }
        }

        #endregion Instance Methods
    }
}
