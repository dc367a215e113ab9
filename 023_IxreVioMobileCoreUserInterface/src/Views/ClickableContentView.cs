/*
 * Turns any content into a tap target that runs one of two MVVM Light commands. The constructor
 * attaches a tap gesture recognizer, and its handler reads the bindable properties only at tap
 * time, so the commands and the parameter can be bound or replaced at any point after
 * construction. A tap runs the parameterised ExtendedCommand when it can, and otherwise falls back
 * to the parameterless Command. At most one of them executes per tap.
 */
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.UserInterface.Helpers;
using System;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// A content view that executes a command when tapped
    /// </summary>
    public class ClickableContentView : ContentView
    {
        #region Properties

        /// <summary>
        /// Stored as a plain object with no changed callback. The tap handler treats null as "no
        /// parameter", which sends the tap to Command instead of ExtendedCommand.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter),
                            typeof(object),
                            typeof(ClickableContentView),
                            null,
                            BindingMode.TwoWay);

        /// <summary>
        /// Command that doesn't take a parameter
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command),
                                    typeof(RelayCommand),
                                    typeof(ClickableContentView),
                                    null,
                                    BindingMode.TwoWay, propertyChanged: _CommandChanged);

        /// <summary>
        /// Command that takes a parameter
        /// </summary>
        public static readonly BindableProperty ExtendedCommandProperty =
            BindableProperty.Create(nameof(ExtendedCommand),
                                    typeof(RelayCommand<object>),
                                    typeof(ClickableContentView),
                                    null,
                                    BindingMode.TwoWay, propertyChanged: _ExtendedCommandChanged);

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

        /// <summary>
        /// The command to execute when the button is clicked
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
        /// Extended command to execute
        /// </summary>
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

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public ClickableContentView()
            : base()
        {
            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += _OnItemTapped;
            GestureRecognizers.Add(tapGesture);
        }

        #endregion Constructor

        #region Instance Methods

        /// <summary>
        /// Runs after the new value is already stored and writes newValue back through the typed
        /// setter. It does nothing when the bindable is not a ClickableContentView.
        /// </summary>
        private static void _CommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ClickableContentView view = bindable as ClickableContentView;
            if (view != null)
            {
                view.Command = newValue as RelayCommand;
            }
        }

        /// <summary>
        /// Same pattern as _CommandChanged, with the value cast to RelayCommand&lt;object&gt;.
        /// </summary>
        private static void _ExtendedCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ClickableContentView view = bindable as ClickableContentView;
            if (view != null)
            {
                view.ExtendedCommand = newValue as RelayCommand<object>;
            }
        }

        /// <summary>
        /// All state is read from the sender cast to ClickableContentView. When that cast yields
        /// null, neither command runs.
        /// </summary>
        private void _OnItemTapped(object sender, EventArgs eventArgs)
        {
            ClickableContentView contentView = sender as ClickableContentView;

            // ExtendedCommand wins only when three things hold: it is set, CommandParameter is
            // non-null, and CanExecute(parameter) returns true. For example, with both commands
            // bound and CommandParameter null, this test fails and Command runs instead.
            if (contentView?.ExtendedCommand != null && contentView.CommandParameter != null && contentView.ExtendedCommand.CanExecute(contentView.CommandParameter))
            {
                contentView.ExtendedCommand.Execute(contentView.CommandParameter);
            }
            else
            {
                // This branch is also reached when ExtendedCommand exists but refuses the
                // parameter, so a disabled ExtendedCommand hands the tap to Command. Command is
                // always given null, for both CanExecute and Execute.
                if (contentView?.Command != null && contentView.Command.CanExecute(null))
                {
                    contentView.Command.Execute(null);
                }
            }
        }

        #endregion Instance Methods
    }
}
