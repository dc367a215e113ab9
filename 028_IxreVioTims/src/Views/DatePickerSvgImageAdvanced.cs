using System;
using Acr.UserDialogs;
using IxreVio.MobileCore.SvgImageService;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.Tims.Views
{
    /// <summary>
    /// This class presents an SVG image that can be associated with a command.
    /// </summary>
    public class DatePickerSvgImageAdvanced : SvgImageAdvanced
    {
        /// <summary>
        /// Bindable property for the command's parameter.
        /// </summary>
        public static BindableProperty CommandParameterProperty = BindableProperty.Create("CommandParameter",
            typeof(object), typeof(DatePickerSvgImageAdvanced), default(object), BindingMode.OneWay);

        /// <summary>
        /// Bindable property for the View Model view command.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command",
                            typeof(RelayCommand),
                            typeof(DatePickerSvgImageAdvanced),
                            default(RelayCommand));

        /// <summary>
        /// Bindable property for the date picked from this control.
        /// </summary>
        public static readonly BindableProperty DateProperty = BindableProperty.Create("Date",
            typeof(DateTime), typeof(DatePickerSvgImageAdvanced), default(DateTime), BindingMode.TwoWay);

        /// <summary>
        /// Bindable property for the relay command to be executed (an example here is to
        /// redisplay the control for another date).
        /// </summary>
        public static BindableProperty ExtendedCommandProperty = BindableProperty.Create("ExtendedCommand",
            typeof(RelayCommand<object>), typeof(DatePickerSvgImageAdvanced), default(RelayCommand));

        /// <summary>
        /// Bindable property for the calculation of the date based on min, max, and value settings.
        /// </summary>
        public static readonly BindableProperty PickerDateCalculatorProperty =
            BindableProperty.Create("PickerDateCalculator",
                                    typeof(Func<DateTime>),
                                    typeof(DatePickerSvgImageAdvanced),
                                    default(Func<DateTime>));

        #region Public

        /// <summary>
        /// Constructor.
        /// </summary>
        public DatePickerSvgImageAdvanced()
        {
            // PickerDate stays at MinValue until a tap runs ExtendedCommand while a calculator is
            // set.
            PickerDate = DateTime.MinValue;

            // Attach the event to to pick up user taps on the object.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += _OnItemTapped;
            // Without this recognizer the image receives no taps and neither command ever runs.
            GestureRecognizers.Add(tapGestureRecognizer);
        }

        /// <summary>
        /// The command to run on this.
        /// </summary>
        public RelayCommand Command
        {
            get => (RelayCommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty,value);
        }

        /// <summary>
        /// The command parameter.
        /// </summary>
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        /// The date picked with this control (passed to a bound property).
        /// </summary>
        public DateTime Date
        {
            // DateProperty defaults to two-way binding, so setting Date writes back to the bound
            // property even when the binding names no mode.
            get => (DateTime)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        /// <summary>
        /// The command to run on this.
        /// </summary>
        public RelayCommand<object> ExtendedCommand
        {
            get => (RelayCommand<object>)GetValue(ExtendedCommandProperty);
            set => SetValue(ExtendedCommandProperty, value);
        }

        /// <summary>
        /// A date that can be associated with the picker (if the calendar date is not the date
        /// that this control should represent).
        /// </summary>
        public DateTime PickerDate { get; set; }

        /// <summary>
        /// A function that can calculate the date based on min, max, and value settings.
        /// </summary>
        public Func<DateTime> PickerDateCalculator
        {
            // The calculator takes no arguments, so any min, max or value it relies on must be
            // captured by the bound delegate itself.
            get => (Func<DateTime>)GetValue(PickerDateCalculatorProperty);
            set => SetValue(PickerDateCalculatorProperty, value);
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Exposed event to notify calling objects when
        /// the has been tapped.
        /// </summary>
        public event EventHandler<EventArgs> HasBeenTapped;

        /// <summary>
        /// Event handler that is fired when this item has
        /// been tapped.
        /// </summary>
        /// <param name="eventArgs">The event params.</param>
        void _OnHasBeenTapped(EventArgs eventArgs)
        {
            // With no subscribers this does nothing.
            HasBeenTapped?.Invoke(this, eventArgs);
        }

        #endregion

        #region Implementation (event handlers)

        /// <summary>
        /// Event handler that gets invoked when a user taps - launches the date picker
        /// and then optionally also a command.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="eventArgs">Parameters associated with the event.</param>
        void _OnItemTapped(object sender, EventArgs eventArgs)
        {
            // Taps come from the recognizer attached in the constructor, so the sender is this
            // control. Any other sender skips both commands.
            var o = sender as DatePickerSvgImageAdvanced;
            if (o != null)
            {
                if (o.Command != null)
                {
                    if (o.Command.CanExecute(o.CommandParameter))
                    {
                        o.Command.Execute(o.CommandParameter);
                        // The event fires only after Command actually executes. A null or refusing
                        // Command raises nothing here.
                        _OnHasBeenTapped(new EventArgs());
                    }
                }
            }

            // ExtendedCommand is checked even when Command is null or refuses to run, so a single
            // tap can raise HasBeenTapped twice, once for each command that executes.
            if (o != null && ExtendedCommand != null)
            {
                if (ExtendedCommand.CanExecute(o.CommandParameter))
                {
                    ExtendedCommand.Execute(CommandParameter);
                    // PickerDate is recalculated only after ExtendedCommand has run, so the
                    // calculator sees any state that command changed. Without a calculator,
                    // PickerDate keeps its previous value.
                    if (PickerDateCalculator != null) PickerDate = PickerDateCalculator();
                    _OnHasBeenTapped(new EventArgs());
                }
            }
        }

        #endregion
    }
}
