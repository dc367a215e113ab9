using System;
using System.Threading.Tasks;
using IxreVio.MobileCore.UserInterface.Common;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// A Grid that is clickable.
    /// </summary>
    /// <seealso cref="Xamarin.Forms.Grid" />
    public class ClickableGrid : Grid
    {
        #region Properties

        /// <summary>
        /// The animation type
        /// </summary>
        public static readonly BindableProperty AnimationTypeProperty =
            BindableProperty.Create(nameof(AnimationType),
                                    typeof(AnimationType),
                                    typeof(ClickableGrid),
                                    AnimationType.None,
                                    BindingMode.TwoWay);

        /// <summary>
        /// The command parameter property
        /// </summary>
        public static BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter),
                                    typeof(object),
                                    typeof(ClickableGrid),
                                    null,
                                    BindingMode.TwoWay);

        /// <summary>
        /// The command property
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command),
                                    typeof(RelayCommand),
                                    typeof(ClickableGrid),
                                    null,
                                    BindingMode.TwoWay, propertyChanged: _CommandChanged);

        
        /// <summary>
        /// The extended command property
        /// </summary>
        public static BindableProperty ExtendedCommandProperty =
            BindableProperty.Create(nameof(ExtendedCommand),
                                    typeof(RelayCommand<object>),
                                    typeof(ClickableGrid),
                                    null,
                                    BindingMode.TwoWay);

        /// <summary>
        /// Gets or sets the type of the animation.
        /// </summary>
        /// <value>
        /// The type of the animation.
        /// </value>
        public AnimationType AnimationType
        {
            get
            {
                return (AnimationType)GetValue(AnimationTypeProperty);
            }

            set
            {
                SetValue(AnimationTypeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the box view.
        /// </summary>
        /// <value>
        /// The box view.
        /// </value>
        public BoxView BoxView
        {
            // Target of the BoxviewOpacity animation. While it is null, that animation is skipped
            // but the command still runs. This is a plain property, so it can't be the target of a
            // binding.
            get; set;
        }

        /// <summary>
        /// Gets or sets the command to be executed.
        /// </summary>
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
        /// Gets or sets the command parameter.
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

        /// <summary>
        /// Gets or sets the extended command (supports CommandParameter).
        /// </summary>
        /// <value>
        /// The extended command.
        /// </value>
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

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            // Plain CLR property, not bindable, so it can't be the target of a binding.
            get; set;
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ClickableGrid" /> class.
        /// </summary>
        public ClickableGrid()
            : base()
        {
            // This is the only gesture hooked here. Subclasses change tap behaviour by overriding
            // OnItemTapped.
            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += OnItemTapped;
            GestureRecognizers.Add(tapGesture);
        }

        #endregion Constructor

        #region Instance Methods

        /// <summary>
        /// Animates the specified grid.
        /// </summary>
        /// <param name="grid">The grid.</param>
        private async Task _Animate(ClickableGrid grid)
        {
            // Awaited before the command runs, so the command starts only after the animation
            // finishes. None, the default, and any type not listed below return at once.
            if (grid.AnimationType != AnimationType.None)
            {
                switch (grid.AnimationType)
                {
                    case AnimationType.BackgroundColor:
                        await grid.AnimateBackgroundColor();
                        break;

                    // Animates the BoxView property rather than the grid, and only if one was
                    // assigned.
                    case AnimationType.BoxviewOpacity:
                        if (BoxView != null)
                        {
                            await BoxView.AnimateOpacity();
                        }
                        break;

                    // The box grows from its top edge, or from its right edge, and shrinks back.
                    case AnimationType.ScaleUpDownwards:
                    case AnimationType.ScaleUpLeftwards:
                        if (BoxView != null)
                        {
                            await BoxView.AnimateScaleUp(grid.AnimationType == AnimationType.ScaleUpDownwards);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Commands the changed.
        /// </summary>
        /// <param name="bindable">The bindable.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        private static void _CommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            RelayCommand command = newValue as RelayCommand;

            ClickableGrid clickableGrid = bindable as ClickableGrid;

            if (clickableGrid != null)
            {
                clickableGrid.Command = command;
            }
        }

        /// <summary>
        /// Both commands are checked on every tap. If each can execute, both run, each after its
        /// own animation, so the animation can play twice. Because the method is async void, an
        /// exception from an awaited step or a command is not returned to the gesture that raised
        /// the tap.
        /// </summary>
        protected virtual async void OnItemTapped(object sender, EventArgs eventArgs)
        {
            ClickableGrid clickableGrid = sender as ClickableGrid;

            // CommandParameter goes to both CanExecute and Execute. A null parameter is passed
            // through unchanged.
            if (clickableGrid?.Command?.CanExecute(clickableGrid.CommandParameter) == true)
            {
                await _Animate(clickableGrid);
                clickableGrid.Command.Execute(clickableGrid.CommandParameter);
            }

            // Independent of the Command block above. This is not an else branch.
            if (clickableGrid != null && ExtendedCommand?.CanExecute(CommandParameter) == true)
            {
                await _Animate(clickableGrid);
                ExtendedCommand.Execute(CommandParameter);
            }
        }

        #endregion Instance Methods
    }
}
