/*
 * A label that runs a command when tapped. It optionally plays a background-colour animation
 * first. A tap recognizer added in the constructor calls the tap handler. The handler prefers
 * ExtendedCommand with CommandParameter and otherwise falls back to Command. Whichever command
 * runs, the handler awaits the animation before executing it.
 */
using System.Threading.Tasks;
using IxreVio.MobileCore.UserInterface.Common;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    // Label that can be clicked on
    // https://stackoverflow.com/questions/28942632/using-tapgesturerecognizer-in-or-from-xaml-and-passing-parameters
    public class ClickableLabelSimple : Label
    {
        /// <summary>
        /// Defaults to None, so taps run their command without animation until a value is set.
        /// </summary>
        public static readonly BindableProperty AnimationTypeProperty = BindableProperty.Create(propertyName: nameof(AnimationType), returnType: typeof(AnimationType), declaringType: typeof(ClickableLabelSimple), AnimationType.None);

        public AnimationType AnimationType
        {
            get => (AnimationType) GetValue(AnimationTypeProperty);
            set => SetValue(AnimationTypeProperty, value);
        }

        /// <summary>
        /// Only the ExtendedCommand branch of the tap handler reads this; leaving it null routes
        /// taps to Command.
        /// </summary>
        public static BindableProperty CommandParameterProperty = BindableProperty.Create(propertyName: nameof(CommandParameter), returnType: typeof(object), declaringType: typeof(ClickableLabelSimple), default(object));

        public static readonly BindableProperty CommandProperty = BindableProperty.Create(propertyName: nameof(Command), returnType: typeof(RelayCommand), declaringType: typeof(ClickableLabelSimple));

        public static BindableProperty ExtendedCommandProperty = BindableProperty.Create(propertyName: nameof(ExtendedCommand), returnType: typeof(RelayCommand<object>), declaringType: typeof(ClickableLabelSimple));

        /// <summary>
        /// Each label gets its own recognizer, and its Tapped event drives the command dispatch in
        /// _OnItemTapped.
        /// </summary>
        public ClickableLabelSimple()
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
        /// Only BackgroundColor starts an animation; for None or any other value the method returns
        /// at once, so the caller's await finishes straight away.
        /// </summary>
        private async Task _Animate(ClickableLabelSimple label)
        {
            if (label.AnimationType !=AnimationType.None)
            {
                if (label.AnimationType == AnimationType.BackgroundColor)
                    await label.AnimateBackgroundColor();
            }
        }

        private async void _OnItemTapped(object sender, System.EventArgs eventArgs)
        {
            if (sender is ClickableLabelSimple label)
            {
               // Example: with both commands set and CommandParameter null, this test fails and
               // the tap falls through to Command; a parameter for which CanExecute returns false
               // falls through too.
               if (ExtendedCommand != null && CommandParameter != null && ExtendedCommand.CanExecute(CommandParameter))
                {
                    await _Animate(label);
                    ExtendedCommand.Execute(CommandParameter);
                }
                else if (Command != null && Command.CanExecute(eventArgs))
                {
                    // Command's CanExecute receives the tap's event arguments, while Execute
                    // receives null; the animation is awaited first, so the command runs after it
                    // ends.
                    await _Animate(label);
                    Command.Execute(null);
                }
            }
            
        }
    }
}
