/*
 * A stack layout that runs a command when tapped anywhere inside it. A recognizer added in the
 * constructor calls the tap handler. The handler prefers ExtendedCommand with CommandParameter and
 * otherwise falls back to Command. Unlike the clickable label, it plays no animation and runs
 * synchronously.
 */
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    // Stack layout that can be clicked on and a command can be run by clicking anywhere within the stack layout
    public class ClickableStackLayout : StackLayout
    {
        /// <summary>
        /// Defaults to null, and only the ExtendedCommand path reads it; a null parameter sends
        /// taps to Command.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(propertyName: nameof(CommandParameter), returnType: typeof(object), declaringType: typeof(ClickableStackLayout), default(object));

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(propertyName: nameof(Command), returnType: typeof(RelayCommand), declaringType: typeof(ClickableStackLayout), default(object), propertyChanged: _CommandChanged);

        public static readonly BindableProperty ExtendedCommandProperty = BindableProperty.Create(propertyName: nameof(ExtendedCommand), returnType: typeof(RelayCommand<object>), declaringType: typeof(ClickableStackLayout), default(object), propertyChanged: _ExtendedCommandChanged);

        public ClickableStackLayout()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += _OnItemTapped;
            GestureRecognizers.Add(tapGestureRecognizer);
        }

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
        /// Both callbacks write the incoming command back through the setter; the property already
        /// holds that value, so the set changes nothing and no further callback is raised.
        /// </summary>
        private static void _CommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var clickable = bindable as ClickableStackLayout;
            var command = newValue as RelayCommand;

            if (clickable != null)
                clickable.Command = command;
        }

        private static void _ExtendedCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var clickable = bindable as ClickableStackLayout;
            var command = newValue as RelayCommand<object>;

            if (clickable != null)
                clickable.ExtendedCommand = command;
        }

        /// <summary>
        /// Sender is this layout, since the recognizer is attached only in the constructor.
        /// </summary>
        private void _OnItemTapped(object sender, System.EventArgs eventArgs)
        {
            if (sender is ClickableStackLayout clickable)
            {
                // ExtendedCommand runs when it and CommandParameter are set and CanExecute accepts
                // the parameter; otherwise Command is tried, with null passed to both CanExecute
                // and Execute.
                if (clickable.ExtendedCommand != null && clickable.CommandParameter != null && clickable.ExtendedCommand.CanExecute(clickable.CommandParameter))
                    clickable.ExtendedCommand.Execute(clickable.CommandParameter);
                else if (clickable.Command != null && clickable.Command.CanExecute(null))
                    clickable.Command.Execute(null);
            }
        }
    }
}
