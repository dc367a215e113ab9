/*
 * Makes a BoxView respond to taps by running one of two bindable commands. A tap recognizer added
 * in the constructor calls _OnItemTapped, which prefers ExtendedCommand with CommandParameter and
 * otherwise falls back to the parameterless Command.
 */
using System;
using IxreVio.MobileCore.ViewModels;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public class ClickableBoxView : BoxView
    {
        /// <summary>
        /// ExtendedCommand needs this parameter: while it is null, the extended command is skipped
        /// entirely.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(
                nameof(CommandParameter),
                typeof(object),
                typeof(ClickableBoxView),
                default(object),
                BindingMode.TwoWay,
                null,
                null,
                null,
                null,
                null);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(
                nameof(Command),
                typeof(TimsRelayCommand),
                typeof(ClickableBoxView),
                default(TimsRelayCommand),
                BindingMode.TwoWay,
                null,
                _OnCommandChanged);

        public static readonly BindableProperty ExtendedCommandProperty =
            BindableProperty.Create(
                nameof(ExtendedCommand),
                typeof(TimsRelayCommand<object>),
                typeof(ClickableBoxView),
                default(TimsRelayCommand<object>),
                BindingMode.TwoWay,
                null,
                _OnExtendedCommandChanged);

        public ClickableBoxView()
        {
            // Each instance gets one recognizer, subscribed for the life of the control.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += _OnItemTapped;
            GestureRecognizers.Add(tapGestureRecognizer);
        }

        public TimsRelayCommand Command
        {
            get => (TimsRelayCommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public TimsRelayCommand<object> ExtendedCommand
        {
            get => (TimsRelayCommand<object>)GetValue(ExtendedCommandProperty);
            set => SetValue(ExtendedCommandProperty, value);
        }

        /// <summary>
        /// Writes the new value back through the typed setter. The value equals the stored one, so
        /// BindableObject raises no further change and the callback does not recurse.
        /// </summary>
        private static void _OnCommandChanged(
            BindableObject bindable,
            object oldValue,
            object newValue)
        {
            var clickableBoxView = bindable as ClickableBoxView;
            var timsRelayCommand = newValue as TimsRelayCommand;
            if (clickableBoxView != null)
            {
                clickableBoxView.Command = timsRelayCommand;
            }
        }

        /// <summary>
        /// Does the same write-back as the Command callback, for the extended command.
        /// </summary>
        private static void _OnExtendedCommandChanged(
            BindableObject bindable,
            object oldValue,
            object newValue)
        {
            var clickableBoxView = bindable as ClickableBoxView;
            var timsRelayCommand = newValue as TimsRelayCommand<object>;
            if (clickableBoxView != null)
            {
                clickableBoxView.ExtendedCommand = timsRelayCommand;
            }
        }

        /// <summary>
        /// For example, with ExtendedCommand and CommandParameter set but CanExecute false, the
        /// handler falls through and runs Command with null if that command can execute. At most
        /// one command runs per tap.
        /// </summary>
        private void _OnItemTapped(object sender, EventArgs eventArgs)
        {
            // The sender is the tapped view, which here is this control.
            var control = sender as ClickableBoxView;
            if (control != null && control?.ExtendedCommand != null &&
                control?.CommandParameter != null && control.ExtendedCommand.CanExecute(control.CommandParameter))

            {
                control.ExtendedCommand.Execute(control.CommandParameter);
            }
            else
            {
                // Command always receives null, for both CanExecute and Execute, whatever
                // CommandParameter holds.
                if (control != null && control?.Command != null && control.Command.CanExecute(null))
                {
                    control.Command.Execute(null);
                }
            }
            
        }
    }
}
